/*
 * One row of the region list: InitView records the row's position and id and shows its text, and
 * select handlers later read the id back as a number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core
{
    public class NvRegionListItemRenderer : MonoBehaviour, INvRegionListItemRenderer
    {
        public Text label;
        public int index;
        public string id;

        void Start()
        {
        }

        public void InitView(int index, string id, string text)
        {
            this.index = index;
            this.id = id;
            label.text = text;
        }
    }
}
