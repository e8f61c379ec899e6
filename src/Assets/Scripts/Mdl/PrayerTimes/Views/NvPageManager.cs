using Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core;
using UnityEngine;

namespace Assets.Scripts.Mdl.PrayerTimes.Views
{
    /// <summary>
    /// Switches the pages of the prayer-time window. Each page is a direct child named after the
    /// page ("uzRegions", "regionStartMenu", "ulkeSelect", "sehirSelect", "ilceSelect"); showing one
    /// hides the page shown before. Pages with an INvPageContent get their show and hide calls, and
    /// BackPage goes to the page the current one names as its back target.
    /// </summary>
    public class NvPageManager : MonoBehaviour
    {
        private GameObject currentPage;

        public void ShowPage(string pageName)
        {
            var target = transform.Find(pageName);
            if (target == null)
            {
                Debug.LogError("NvPageManager page not found: " + pageName);
                return;
            }

            if (currentPage != null && currentPage != target.gameObject)
            {
                HidePage(currentPage);
            }

            currentPage = target.gameObject;
            currentPage.SetActive(true);
            var content = currentPage.GetComponent<INvPageContent>();
            if (content != null)
            {
                content.showTweenStart();
            }
        }

        /// <summary>
        /// A page without a back target is simply closed.
        /// </summary>
        public void BackPage()
        {
            if (currentPage == null)
                return;

            var content = currentPage.GetComponent<NvBasePageContent>();
            var backName = content != null ? content.GetBackPageName() : null;
            if (backName != null)
            {
                ShowPage(backName);
            }
            else
            {
                HidePage(currentPage);
                currentPage = null;
            }
        }

        private static void HidePage(GameObject page)
        {
            var content = page.GetComponent<INvPageContent>();
            if (content != null)
            {
                content.hideTweenStart();
            }

            page.SetActive(false);
        }
    }
}
