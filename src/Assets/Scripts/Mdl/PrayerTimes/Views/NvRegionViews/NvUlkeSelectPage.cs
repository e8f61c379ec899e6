/*
 * Loads the ulke list from a JSON resource each time the page appears and shows it sorted by
 * localized name, with the targeted ulke pinned first. When an ulke is picked, its id goes to the
 * sehir page. Picking also clears the sehir page's start-menu flag, so that page loads data for
 * the chosen ulke instead of the stored one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.EvneMex.Helpers;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Mdl.PrayerTimes.Dm;
using Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core;
using UnityEngine;

namespace Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews
{
    public class NvUlkeSelectPage : NvBasePageContent
    {
        public static bool openByStartMenu = false;

        public NvRegionListView listView;

        void Start()
        {
            listView.onSelect.AddListener(OnUlkeSelect);
        }

        private void OnUlkeSelect(NvRegionListItemRenderer ulke)
        {
            // Convert.ToInt32 requires a numeric id string; the value becomes the sehir page's
            // static selectedUlkeId.
            NvSehirSelectPage.selectedUlkeId = Convert.ToInt32(ulke.id);
            NvSehirSelectPage.openByStartMenu = false;
            gameObject.FindInParents<NvPageManager>().ShowPage("sehirSelect");
        }


        public override void showTweenStart()
        {
            base.showTweenStart();

            var text = PerResIO.GetText("ulkeler", Path.Combine("Json", "nv"));
            // A missing resource or failed parse logs an error and returns without touching the
            // list, so any earlier rows stay shown.
            if (text == null)
            {
                Debug.LogError("FAILED PerResIO.GetText(ulkeler.json)");
                return;
            }

            var dm = JsonUtility.FromJson<NvRegionHolder>(text);
            if (dm is null)
            {
                Debug.LogError("NvRegionHolder _dm == null");
                return;
            }

            var nameValueList = new List<KeyValuePair<string, string>>();
            bool isTr = global::App.Dm.LangDm.IsTr;
            bool isUz = global::App.Dm.LangDm.IsUz;

            // Name choice checks Turkish first, then Uzbek, else English, so Turkish wins if both
            // flags are set.
            foreach (var nod in dm.list)
            {
                KeyValuePair<string, string> keyVal;
                if (isTr)
                    keyVal = new KeyValuePair<string, string>(nod.UlkeID, nod.UlkeAdi);
                else if (isUz)
                    keyVal = new KeyValuePair<string, string>(nod.UlkeID, nod.UlkeAdiUz);
                else
                    keyVal = new KeyValuePair<string, string>(nod.UlkeID, nod.UlkeAdiEn);
                nameValueList.Add(keyVal);
            }

            nameValueList = nameValueList.OrderBy(pair => pair.Value).ToList();

            // The pinned ulke depends on AlcPreInitializer.UzTargetted, not on the display
            // language.
            int targetId = AlcPreInitializer.UzTargetted
                ? NvConstants.ULKE_ID_UZBEKISTAN
                : NvConstants.ULKE_ID_TURKEY;

            // istenen ülkeyi bul
            var found = nameValueList.FirstOrDefault(p => p.Key == targetId.ToString());

            // eğer varsa: sırasını değiştir (önce sil, sonra listenin en başına ekle)
            if (!found.Equals(default(KeyValuePair<string, string>)))
            {
                // FirstOrDefault yields a default pair with a null key when the id is absent, and
                // the check above then leaves the list alone. Otherwise the pair moves to index 0
                // while the rest keep their sorted order, e.g. [A:5, B:2, C:9] with target 9
                // becomes [C:9, A:5, B:2].
                nameValueList.Remove(found);
                nameValueList.Insert(0, found);
            }

            listView.SetDataSource(nameValueList);
        }
    }
}
