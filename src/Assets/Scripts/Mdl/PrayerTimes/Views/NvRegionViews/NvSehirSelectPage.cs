/*
 * Lists the sehirs of one ulke and passes the chosen sehir on to the ilce page. The static fields
 * carry state between pages: NvUlkeSelectPage writes selectedUlkeId and openByStartMenu, and this
 * page writes selectedSehirId and caches the loaded ulke in ulkeDm. NvIlceSelectPage then reads
 * them back. An ulke with a single sehir is picked automatically, so the user goes straight to the
 * ilce list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex.Helpers;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Mdl.PrayerTimes.Dm;
using Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core;
using UnityEngine;

namespace Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews
{
    public class NvSehirSelectPage : NvBasePageContent
    {
        public static int selectedUlkeId = -1;
        public static int selectedSehirId = -1;
        public static bool openByStartMenu = false;
        public NvRegionListView listView;
        /// <summary>
        /// Set by SetSehirList each time the list is filled; the ilce page reads it for its list
        /// and its back target.
        /// </summary>
        public static NvUlke ulkeDm;

        void Start()
        {
            listView.onSelect.AddListener(OnSehirSelect);
        }

        private void OnSehirSelect(NvRegionListItemRenderer sehir)
        {
            OnSehirSelectByID(sehir.id);
        }

        private void OnSehirSelectByID(string sehirID)
        {
            NvSehirSelectPage.selectedSehirId = Convert.ToInt32(sehirID);
            // Clears the ilce page's start-menu flag so it reads this page's static selection
            // instead of the app's current region.
            NvIlceSelectPage.openByStartMenu = false;
            gameObject.FindInParents<NvPageManager>().ShowPage("ilceSelect");
        }

        public override void showTweenStart()
        {
            var sehirId = 0;
            if (!NvSehirSelectPage.openByStartMenu)
            {
                sehirId = NvSehirSelectPage.selectedUlkeId;

                // If the picked ulke is the stored one, the app's region service already holds its
                // data. Otherwise a separate NvRegionService loads it, with sehirId carrying the
                // ulke id, and the list is filled only in the success callback, so the old rows
                // stay until then.
                if (NvSehirSelectPage.selectedUlkeId != global::App.Dm.CookieHelper.nvCookie.selectedUlkeId)
                {
                    var nvs = new NvRegionService();
                    nvs.InitData(sehirId, () => { SetSehirList(nvs.getUlkeDm()); }, () => { });
                }
                else
                {
                    SetSehirList(AlcPrayerTime.ins.regionService.getUlkeDm());
                }
            }
            else
            {
                // Start-menu path always lists the sehirs of the app's current ulke.
                sehirId = global::App.Dm.CookieHelper.nvCookie.selectedUlkeId;
                SetSehirList(AlcPrayerTime.ins.regionService.getUlkeDm());
            }
        }

        private void SetSehirList(NvUlke nvUlke)
        {
            NvSehirSelectPage.ulkeDm = nvUlke;
            var list = nvUlke.SehirList;
            var list1 = new List<KeyValuePair<string, string>>();
            bool isTr = global::App.Dm.LangDm.IsTr;

            foreach (var chData in list)
            {
                KeyValuePair<string, string> keyVal;
                if (isTr)
                    keyVal = new KeyValuePair<string, string>(chData.SehirID, chData.SehirAdi);
                else
                    keyVal = new KeyValuePair<string, string>(chData.SehirID, chData.SehirAdiEn);
                list1.Add(keyVal);
            }

            list1 = list1.OrderBy(pair => pair.Value).ToList();

            listView.SetDataSource(list1);
            // With exactly one row the selection happens at once, e.g. an ulke with one sehir
            // jumps straight to ilceSelect; the rows are still built before the jump.
            if (list1.Count == 1)
            {
                OnSehirSelectByID(list1[0].Key);
            }
        }


        public override string GetBackPageName()
        {
            // Back goes to the start menu when opened from it, otherwise to the ulke list.
            if (openByStartMenu)
                return "regionStartMenu";
            return "ulkeSelect";
        }
    }
}
