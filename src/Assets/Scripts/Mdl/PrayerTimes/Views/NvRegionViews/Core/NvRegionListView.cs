/*
 * Builds a clickable list from key/value pairs by cloning a hidden template row under
 * contentHolder, and passes each row click on through onSelect with the clicked renderer. Every
 * SetDataSource call after the first destroys the previous rows before cloning new ones, so rows
 * from earlier calls do not pile up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core
{
    public class NvRegionListView : MonoBehaviour
    {
        public NvRegionListItemRenderer itemPrefab;
        public List<KeyValuePair<string, string>> dataSource;
        public List<NvRegionListItemRenderer> viewList;
        public UnityEvent<NvRegionListItemRenderer> onSelect = new UnityEvent<NvRegionListItemRenderer>();

        public RectTransform contentHolder;

        void Awake()
        {
        }

        void Start()
        {
        }

        public void SetDataSource(List<KeyValuePair<string, string>> dataSource)
        {
            if (viewList != null)
            {
                ClearView();
            }

            viewList = new List<NvRegionListItemRenderer>();


            this.dataSource = dataSource;
            var i = 0;
            // The template stays in the hierarchy but hidden, so clones made from it start
            // inactive and are switched on one by one right after creation.
            itemPrefab.gameObject.SetActive(false); //deactive template

            foreach (var ch in dataSource)
            {
                var view = Object.Instantiate(itemPrefab, contentHolder, false);
                view.gameObject.SetActive(true);
                viewList.Add(view);

                view.InitView(i, ch.Key, ch.Value);
                // The lambda captures this iteration's view, so each button reports its own row;
                // the template must carry a Button. Index i follows dataSource order, e.g. the
                // third pair gets index 2.
                view.GetComponent<Button>().onClick.AddListener(() => { ItemClickHandler(view); });
                i++;
            }
        }

        private void ItemClickHandler(NvRegionListItemRenderer vw)
        {
            onSelect.Invoke(vw);
        }

        /// <summary>
        /// Only the clones are in viewList, so the hidden template is never destroyed here.
        /// </summary>
        void ClearView()
        {
            foreach (var vw in viewList)
            {
                UnityEngine.Object.Destroy(vw.gameObject);
            }

            viewList.Clear();
        }
    }
}
