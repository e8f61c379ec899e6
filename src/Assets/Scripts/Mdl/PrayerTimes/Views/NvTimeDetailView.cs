/*
 * Shows today's prayer times, the current vakit with a live countdown, the Miladi and Hicri dates,
 * and a seven-day table for the selected region. InitWindow defers setup until the
 * StartAsObservable sequence emits. If AlcPrayerTime is then active and has current data, the view
 * registers as its listener, fills itself once and wires the settings button, and TickRemaining
 * keeps the clock and countdown up to date. Without that data it just shows the panel around
 * lockText. The registration is removed when the view is destroyed.
 */
using System;
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Mdl.PrayerTimes.Dm;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.PrayerTimes.Views
{
    public class NvTimeDetailView : SmObservableTriggerBase, IPrayerTimeListener
    {
        public Text currVakitNameLabel;
        public Text currVakitTimeLabel;
        public Text currTimeLabel;

        public Text currMiladiDateLabel;
        public Text currHicriDateLabel;

        public Text lockText; // SEHIR SECILMEMIS TEXT
        public Text locationText; // SECILI SEHIR

        public Button settingsButton;


        //WEEKLY
        public Text weeklyCityTimeNameLabel;
        public NvTimeDayRowView dayRowPrefab;
        public RectTransform dayRowParent;

        public Text[] todayVakitLabels;

        public RectTransform scrollContent;

        public NvPageManager pageManager;

        protected override void RaiseOnStart()
        {
        }

        protected override void RaiseOnAwake()
        {
        }


        protected override void RaiseOnCompletedOnDestroy()
        {
            // Removes the listener registration made in InitWindowAction.
            AlcPrayerTime.ins.RemoveListener(this);
        }


        public void InitWindow()
        {
            StartAsObservable().Subscribe(x => { InitWindowAction(); });
        }

        public void InitWindowAction()
        {
            // SetTodayInfo dereferences currPrayerTimeDm, so listener, content and button are
            // wired only when that data exists.
            if (AlcPrayerTime.ins.active && AlcPrayerTime.ins.currPrayerTimeDm != null)
            {
                lockText.gameObject.transform.parent.gameObject.SetActive(false);
                AlcPrayerTime.ins.AddListener(this);
                SetTodayInfo();
                settingsButton.onClick.AddListener(OpenNvSettingsPanel);
            }
            else
            {
                lockText.gameObject.transform.parent.gameObject.SetActive(true);
            }
        }

        private void OpenNvSettingsPanel()
        {
            pageManager.ShowPage("uzRegions");
        }


        private void SetTodayInfo()
        {
            locationText.text = AlcPrayerTime.ins.GetSelectedRegionName();

            var dateTime = DateTime.Now;
            var vaktiDm = AlcPrayerTime.ins.currPrayerTimeDm;

            var currHicriDate = HijriDateHelper.SolarToLunar();
            currHicriDateLabel.text = currHicriDate.GetLabelString();


            currMiladiDateLabel.text = vaktiDm.miladiTarihUzun;

            var currVakitHolder = Singleton<AlcPrayerTimeChecker>.Instance.currentVakitDm;
            var currVakitName = currVakitHolder.vakitType.GetVakitName();
            // Imsak and Sabah have their own localized keys; every other vakit uses the generic
            // key with its name filling the _VAKIT_ placeholder.
            if (currVakitHolder.vakitType == VakitType.Imsak)
                currVakitNameLabel.text = global::App.Dm.LangDm.ins.Lcl("imsak_vakit_kalan_sure");
            else if (currVakitHolder.vakitType == VakitType.Sabah)
                currVakitNameLabel.text = global::App.Dm.LangDm.ins.Lcl("gunesin_dogmasina_kalan_sure");
            else
                currVakitNameLabel.text =
                    global::App.Dm.LangDm.ins.Lcl("remaining_time_for_x", "_VAKIT_", currVakitName);


            // todayVakitLabels must hold at least six labels, in the order imsak, gunes, ogle,
            // ikindi, aksam, yatsi.
            todayVakitLabels[0].text = vaktiDm.imsak;
            todayVakitLabels[1].text = vaktiDm.gunes;
            todayVakitLabels[2].text = vaktiDm.ogle;
            todayVakitLabels[3].text = vaktiDm.ikindi;
            todayVakitLabels[4].text = vaktiDm.aksam;
            todayVakitLabels[5].text = vaktiDm.yatsi;

            // Rows cover today through six days ahead and are inserted at the template's sibling
            // index plus i. With the template at index 3, the first row takes 3 and pushes the
            // template to 4, and the next row takes 4, so rows end up in date order ahead of it.
            // Days with no data are skipped.
            var currRow = dayRowPrefab.transform.GetSiblingIndex();
            for (var i = 0; i < 7; i++)
            {
                var nvDm = AlcPrayerTime.ins.mounthlyTimeDm.GetNamazVakti(dateTime.AddDays(i));
                if (nvDm != null)
                {
                    var view = UnityEngine.Object.Instantiate(dayRowPrefab, dayRowParent);
                    view.transform.SetSiblingIndex(currRow + i);

                    view.InitView(nvDm);
                }
            }

            weeklyCityTimeNameLabel.text =
                global::App.Dm.LangDm.ins.Lcl("weekly_time_for_x", "_REGION_", AlcPrayerTime.ins.GetSelectedRegionName());

            // The template is hidden only after cloning, so the clones made from it while it was
            // active start active.
            dayRowPrefab.gameObject.SetActive(false);
        }


        void IPrayerTimeListener.TickRemaining(VakitType vakitType, TimeSpan deltaTime)
        {
            var now = DateTime.Now;
            // Shows the wall clock and the remaining time. hh is only the hours component, so
            // whole days are dropped, e.g. 1 day 2:05 shows as 02:05.
            currTimeLabel.text = now.ToString("HH:mm:ss");
            var res = deltaTime.ToString(@"hh\:mm");
            currVakitTimeLabel.text = res;
        }

        void IPrayerTimeListener.NotifyForTimeNear(VakitType vakitType, TimeSpan deltaTime)
        {
        }

        void IPrayerTimeListener.NotfyForTimeCome(VakitType vakitType)
        {
        }

        void IPrayerTimeListener.OnVakitTypeChange(VakitType oldVakit, VakitType newVakit)
        {
        }

        void IPrayerTimeListener.OnDayChanged()
        {
        }
    }
}
