/*
 * Holds one page of level tiles and switches their active state as a group. InitPage clones a tile
 * for each item model, names it by page and item index and leaves it inactive; WillPageVisible and
 * HidePageSprites activate or deactivate all the tiles and keep pageVisible in step.
 */
using System.Collections.Generic;
using Assets.Scripts.Games.Common.GameMenu;
using UnityEngine;

namespace Assets.Scripts.Games.Common.LevelSelectWindow
{
    public class LswPageView : MonoBehaviour
    {
        public int index;
        private List<LswMenuItemView> menuItemList;
        public bool pageVisible { get; private set; }

        public void InitPage(GameLevelMenuPageVM gameLevelMenuPageVM, LswMenuItemView itemPrefab)
        {
            menuItemList = new List<LswMenuItemView>();
            // index must be set before InitPage, since it names the page and its tiles, for
            // example page_1_item_3.
            name="page_"+this.index;
            for ( int i=0; i < gameLevelMenuPageVM.items.Count; i++) {
                var itemModel = gameLevelMenuPageVM.items[i];

                var menuItem = Instantiate(itemPrefab, transform, false);
                menuItem.name = "page_" + index + "_item_" + i;
                menuItem.InitView(itemModel);
                menuItemList.Add(menuItem);
                menuItem.gameObject.SetActive(false);
            }
        }

        public void WillPageVisible()
        {

            pageVisible = true;
            int len = menuItemList.Count;
            for ( int i=0; i < len; i++) {
                menuItemList[i].gameObject.SetActive(true);
            }
        }

        public void HidePageSprites()
        {
            pageVisible = false;
            int len = menuItemList.Count;
            for (int i = 0; i < len; i++)
            {
                menuItemList[i].gameObject.SetActive(false);
            }
        }
    }

}
