/*
 * Lists the ilce entries of one sehir and, when one is picked, writes the choice to the cookie and
 * switches the app's region. The static openByStartMenu flag picks the data source. When it is
 * false, the page reads the sehir and ulke that NvSehirSelectPage left in its static fields during
 * the drill-down from the ulke page. When it is true, it reads the app's current region service.
 * Whichever page opens this one sets the flag, so it must be set before showTweenStart runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Mdl.PrayerTimes.Dm;
using Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core;

namespace Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews
{
    public class NvIlceSelectPage : NvBasePageContent
    {
        public static bool openByStartMenu = false;
        public NvRegionListView listView;

        void Start()
        {
            listView.onSelect.AddListener(OnIlceSelect);
        }

        /// <summary>
        /// Convert.ToInt32 requires a numeric id, and FindIlce then gets the normalized form, e.g.
        /// "042" becomes 42 and is looked up as "42".
        /// </summary>
        private void OnIlceSelect(NvRegionListItemRenderer item)
        {
            int ilceId = Convert.ToInt32(item.id);
            // Drill-down path: all three cookie ids come from the sehir page's static state,
            // because the user may have picked an ulke and sehir other than the stored ones.
            if (!openByStartMenu)
            {
                var ulkeDm = NvSehirSelectPage.ulkeDm;
                var selectedIlce = ulkeDm.FindIlce(ilceId.ToString());
                global::App.Dm.CookieHelper.nvCookie.selectedSehirId = GetSelectedSehirId();
                global::App.Dm.CookieHelper.nvCookie.selectedUlkeId = Convert.ToInt32(ulkeDm.UlkeID);
                global::App.Dm.CookieHelper.nvCookie.selectedIlceId = ilceId;
                AlcPrayerTime.ins.ChangeRegion(selectedIlce);
            }
            else
            {
                // Start-menu path keeps the stored ulke and sehir, so only the ilce id changes in
                // the cookie.
                var ulkeDm = AlcPrayerTime.ins.regionService.getUlkeDm();
                global::App.Dm.CookieHelper.nvCookie.selectedIlceId = ilceId;
                var selectedIlce = ulkeDm.FindIlce(ilceId.ToString());
                AlcPrayerTime.ins.ChangeRegion(selectedIlce);
            }
        }


        private int GetSelectedSehirId()
        {
            return NvSehirSelectPage.selectedSehirId;
        }


        public override void showTweenStart()
        {
            var sehirId = 0;

            if (!openByStartMenu)
            {
                // Looks up the chosen sehir by string id in the ulkeDm that the sehir page cached;
                // SingleOrDefault expects at most one matching SehirID.
                sehirId = NvSehirSelectPage.selectedSehirId;
                var sehirDm =
                    NvSehirSelectPage.ulkeDm.SehirList.SingleOrDefault(x => x.SehirID == sehirId.ToString());
                SetListElements(sehirDm);
            }
            else
            {
                SetListElements(AlcPrayerTime.ins.regionService.GetSehirDm());
            }
        }


        /// <summary>
        /// Skips ilce entries that lack lat or lng, takes the Turkish or English name by language,
        /// then sorts by the shown name. Row indexes therefore follow name order, not IlceList
        /// order.
        /// </summary>
        private void SetListElements(NvSehir sehirDm)
        {
            var list = sehirDm.IlceList;
            var list1 = new List<KeyValuePair<string, string>>();
            bool isTr = global::App.Dm.LangDm.IsTr;

            foreach (var chData in list)
            {
                if (!string.IsNullOrEmpty(chData.lat) && !string.IsNullOrEmpty(chData.lng))
                {
                    KeyValuePair<string, string> keyVal;
                    if (isTr)
                        keyVal = new KeyValuePair<string, string>(chData.IlceID, chData.IlceAdi);
                    else
                        keyVal = new KeyValuePair<string, string>(chData.IlceID, chData.IlceAdiEn);
                    list1.Add(keyVal);
                }
            }

            list1 = list1.OrderBy(pair => pair.Value).ToList();
            listView.SetDataSource(list1);
        }


    
        /// <summary>
        /// On the drill-down path this reads the sehir page's static ulkeDm, so that field must
        /// already be set.
        /// </summary>
        public override string GetBackPageName()
        {
            if (openByStartMenu)
                return "regionStartMenu";
            // A country with a single city skipped the city page on the way here, so back skips it too.
            if (NvSehirSelectPage.ulkeDm.SehirList.Count == 1)
                return NvSehirSelectPage.openByStartMenu ? "regionStartMenu" : "ulkeSelect";

            return "sehirSelect";
        }
    }
}
