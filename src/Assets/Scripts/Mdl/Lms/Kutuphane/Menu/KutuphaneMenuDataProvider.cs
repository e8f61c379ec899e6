/*
 * Builds the library menu's view models. The chapters of the first chapter set under the group
 * become item models, grouped into pages of at most PAGE_ITEM_COUNT items. KutuphaneMenuItemVM
 * reports itself locked whenever PaymentDm has no receipt.
 */
using System.Collections.Generic;
using App.EvneMex;
using UnityEngine;

namespace Assets.Scripts.Mdl.Lms.Kutuphane.Menu
{
    public class KutuphaneMenuDataProvider
    {
        public const int PAGE_ITEM_COUNT = 3;
        internal List<KutuphaneMenuPageVM> Prepare(SceneResDm sceneDm , SceneGroupDm data)
        {

           List<KutuphaneMenuPageVM> result = new List<KutuphaneMenuPageVM>();
            List<KutuphaneMenuItemVM>  items = new List<KutuphaneMenuItemVM>();
            SceneParams param = sceneDm.sceneParams;
            // Indexing [0] requires the group to contain at least one chapter set.
            var chapterSet = data.GetAllChildGroupsDm(GroupType.ChapterSet)[0];
            var chapterList = chapterSet.GetAllChildGroupsDm(GroupType.Chapter);
            KutuphaneMenuPageVM menuPage1 = new KutuphaneMenuPageVM();
            // The first page is added before the loop, so the result always has at least one page,
            // which is empty when there are no chapters.
            result.Add(menuPage1);
            for (int i = 0; i < chapterList.Count; i++)
            {
                // A new page starts only when the current one is full. Example: seven chapters
                // give pages of 3, 3 and 1 items.
                if (menuPage1.items.Count == PAGE_ITEM_COUNT)
                {
                    menuPage1 = new KutuphaneMenuPageVM();
                    result.Add(menuPage1);
                }
                var chapterDm = chapterList[i];
                KutuphaneMenuItemVM menuItemVM = new KutuphaneMenuItemVM();
                menuItemVM.name = chapterDm.name;
                items.Add(menuItemVM);
                menuPage1.items.Add(menuItemVM);
            }
             
            return result;
        }
    }






    public class KutuphaneMenuItemVM
    {
        public bool IsLocked()
        {
            return !Assets.Scripts.Mdl.IAP.PaymentDm.hasReceip;
        }

        public string name;

        public Sprite sprite;

        public string bundleName;
    }




    public class KutuphaneMenuPageVM
    {
        public KutuphaneMenuPageVM()
        {
            items = new List<KutuphaneMenuItemVM>();
        }

        public List<KutuphaneMenuItemVM> items;
    }
}
