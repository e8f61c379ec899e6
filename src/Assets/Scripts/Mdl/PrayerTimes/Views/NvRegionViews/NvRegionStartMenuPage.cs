/*
 * Shows the currently selected ulke, sehir and ilce as three buttons. Each button sets the static
 * openByStartMenu flag on its target page before opening it, so that page reads the app's current
 * region and its back target returns here. showTweenStart refreshes the labels and header
 * visibility every time the page appears.
 */
using Assets.Scripts.Mdl.PrayerTimes.Dm;
using Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews
{
    public class NvRegionStartMenuPage : NvBasePageContent
    {
        public Button ulkeBtn;
        public Button sehirBtn;
        public Button ilceBtn;
        public NvPageManager pageManager;

        void Start()
        {
            ulkeBtn.onClick.AddListener(OnUlkeBtnClick);
            sehirBtn.onClick.AddListener(OnSehirBtnClick);
            ilceBtn.onClick.AddListener(OnIlceBtnClick);
        }

        private void OnIlceBtnClick()
        {
            NvIlceSelectPage.openByStartMenu = true;
            pageManager.ShowPage("ilceSelect");
        }

        private void OnSehirBtnClick()
        {
            NvSehirSelectPage.openByStartMenu = true;
            pageManager.ShowPage("sehirSelect");
        }

        private void OnUlkeBtnClick()
        {
            NvUlkeSelectPage.openByStartMenu = true;
            pageManager.ShowPage("ulkeSelect");
        }

        public override void hideTweenStart()
        {
        }

        public override void showTweenStart()
        {
            var rs = AlcPrayerTime.ins.regionService;
            var ur = rs.getUlkeDm();
            if (global::App.Dm.LangDm.IsTr)
            {
                // The three locHeader children are shown only for Turkish; Find returns null for a
                // missing child and ?. skips it.
                transform.Find("locHeader_0")?.gameObject.SetActive(true);
                transform.Find("locHeader_1")?.gameObject.SetActive(true);
                transform.Find("locHeader_2")?.gameObject.SetActive(true);
            }
            else
            {
                transform.Find("locHeader_0")?.gameObject.SetActive(false);
                transform.Find("locHeader_1")?.gameObject.SetActive(false);
                transform.Find("locHeader_2")?.gameObject.SetActive(false);
            }

            // Button labels come from the region service's current names; GetComponentInChildren
            // takes the first Text it finds under each button.
            ulkeBtn.GetComponentInChildren<Text>().text = rs.GetCountryName();
            sehirBtn.GetComponentInChildren<Text>().text = rs.GetSehirName();
            ilceBtn.GetComponentInChildren<Text>().text = rs.GetIlceDm().GetName();

            // Runs after the language toggle so it can override locHeader_2. With fewer than two
            // sehirs, the sehir button and its header are hidden, matching the sehir page, which
            // picks a lone entry by itself.
            if (ur.SehirList.Count < 2)
            {
                transform.Find("locHeader_2")?.gameObject.SetActive(false);
                sehirBtn.gameObject.SetActive(false);
            }
            else
            {
                sehirBtn.gameObject.SetActive(true);
            }
        }
    }
}
