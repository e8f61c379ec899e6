/*
 * Builds one pagination toggle per menu page by reusing firstItem and cloning it count - 1 times.
 * Clicking a toggle that ends up on moves the scroll snap to that page's index.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI.Extensions;



namespace Assets.Scripts.Mdl.Lms.Kutuphane.Menu
{
    public class KutuphaneMenuPaginationView : MonoBehaviour
    {
        public KutuphanePaginationToggle firstItem;
        private List<KutuphanePaginationToggle>  viewList;
        public ScrollSnapBase snapView;

        public void InitView(int count)
        {
            viewList = new List<KutuphanePaginationToggle>();

            viewList.Add(firstItem);
            // A count of 0 or 1 still leaves firstItem as the single toggle.
            for (int i = 0; i < count - 1; i++)
            {
                var item = Instantiate(firstItem, this.transform, false);
                viewList.Add(item);
            }
            int j = 0;
            foreach (var item1 in viewList)
            {
                // The index is copied into tmp so that each listener keeps its own value instead
                // of sharing j.
                var tmp = j;
                item1.onClick.AddListener((val) => { OnToggleClick(val, tmp); });
                j++;
            };
          

        }

        private void OnToggleClick(bool val,int index)
        {
            if (val)
            {
                snapView.GoToScreen(index);
            }
        }

    }
}
