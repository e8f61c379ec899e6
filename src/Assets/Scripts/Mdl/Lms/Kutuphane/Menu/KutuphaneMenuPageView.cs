/*
 * One page of the library menu. InitPage instantiates one item view under this page for each item
 * model. WillPageVisible loads each item's sprite from the common bundle and marks the page
 * visible, and HidePageSprites clears those sprites again, so pages hold images only while shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using App.EvneMex;

namespace Assets.Scripts.Mdl.Lms.Kutuphane.Menu
{
    public class KutuphaneMenuPageView : MonoBehaviour
    {

        internal int index;
        List<KutuphaneMenuItemView> menuItemList;
        BundleResDm commonBundleRef;

        // Start is called before the first frame update
        void Start()
        {

        }

        internal void InitPage(KutuphaneMenuPageVM gameLevelMenuPageVM, KutuphaneMenuItemView itemPrefab,BundleResDm commonBundle)
        {
            commonBundleRef = commonBundle;
            menuItemList = new List<KutuphaneMenuItemView>();
            // index must be assigned before InitPage, because the page and item object names are
            // built from it.
            this.name = "page_" + index;
            for (int i = 0; i < gameLevelMenuPageVM.items.Count; i++)
            {
                KutuphaneMenuItemVM itemVM = gameLevelMenuPageVM.items[i];
                KutuphaneMenuItemView itemView = Instantiate(itemPrefab, this.transform, false);
                itemView.name = "page_" + index + "_item_" + i;
                itemView.InitView(itemVM);
                menuItemList.Add(itemView);
            }
        }


        public bool pageVisible { private set; get; }
        
        public void WillPageVisible()
        {
            this.pageVisible = true;
            int childCount = menuItemList.Count;
            for (int index = 0; index < childCount; index++)
            {
                KutuphaneMenuItemView itemView = menuItemList[index];
                // Each sprite is looked up by the item name plus the suffix "Resim". Example: an
                // item named "Hac" loads the sprite "HacResim".
                itemView.SetImageSprite(commonBundleRef.LoadAsset<Sprite>(itemView.model.name+ "Resim"));
            }
        }

        public void HidePageSprites()
        {
            pageVisible = false;
            int childCount = menuItemList.Count;
            for (int index = 0; index < childCount; index++)
            {
                KutuphaneMenuItemView itemView = menuItemList[index];
                // Only the sprite is cleared. The size set by SetImageSprite stays.
                itemView.image.sprite = null;
            }
        }
    }
}
