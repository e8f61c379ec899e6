using System;
using System.Collections.Generic;
using App.Core;
using App.Dm;
using Assets.Scripts.Mdl.PrayerTimes.CyvirioCalc;
using Assets.Scripts.Mdl.PrayerTimes.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.PrayerTimes
{
    /// <summary>
    /// Prayer-time service, started in the startup queue. It loads the regions of the country saved
    /// in the user's NvCookie, calculates thirty days of times for the saved district and keeps
    /// today's times; it is active once today's times exist. AlcPrayerTimeChecker then ticks the
    /// listeners every second. Choosing another district saves the cookie and calculates again.
    /// </summary>
    public class RallarexPrayerTime : ISingletion
    {
        public static RallarexPrayerTime ins;

        public bool active;
        public NamazVakti currPrayerTimeDm;
        public MounthlyTimeDm mounthlyTimeDm;
        public NvRegionService regionService;

        private readonly List<IPrayerTimeListener> listeners = new List<IPrayerTimeListener>();
        private AlcPrayerTimeChecker checker;
        private NvIlce currentIlce;

        public void Initialize()
        {
            ins = this;
            regionService = new NvRegionService();
            regionService.InitData(CookieHelper.nvCookie.selectedUlkeId, OnRegionReady, OnRegionFail);
        }

        public void Destroy()
        {
            active = false;
            if (checker)
                checker.StopChecking();
            checker = null;
            listeners.Clear();
            ins = null;
        }

        private void OnRegionReady()
        {
            var ilce = regionService.GetIlceDm();
            if (ilce == null)
            {
                Debug.LogWarning("RallarexPrayerTime: selected district not found " +
                                 CookieHelper.nvCookie.selectedIlceId);
                return;
            }

            CalculateTimes(ilce);
        }

        private void OnRegionFail()
        {
            Debug.LogWarning("RallarexPrayerTime: region data of country " + CookieHelper.nvCookie.selectedUlkeId +
                             " could not be loaded");
        }

        /// <summary>
        /// Thirty days from today for the district, then today's entry.
        /// </summary>
        private void CalculateTimes(NvIlce ilce)
        {
            currentIlce = ilce;
            new CyvirioNvService().CalculateMonthlyPrayerTimes(ilce);
            mounthlyTimeDm = CyvirioNvService.currentMonthlyTimeDm;
            SetToday();
        }

        private void SetToday()
        {
            currPrayerTimeDm = mounthlyTimeDm != null ? mounthlyTimeDm.GetNamazVakti(DateTime.Now) : null;
            active = currPrayerTimeDm != null;
            if (active)
            {
                checker = Singleton<AlcPrayerTimeChecker>.Instance;
                checker.StartChecking(this);
            }
        }

        /// <summary>
        /// Called by the checker after midnight. When the thirty days have run out the times are
        /// calculated again from the new day.
        /// </summary>
        internal void OnDayChanged()
        {
            var today = mounthlyTimeDm != null ? mounthlyTimeDm.GetNamazVakti(DateTime.Now) : null;
            if (today == null && currentIlce != null)
            {
                CalculateTimes(currentIlce);
            }
            else
            {
                currPrayerTimeDm = today;
                active = today != null;
            }

            NotifyListeners(x => x.OnDayChanged());
        }

        /// <summary>
        /// The region pages have already written the new ids into the cookie; they are saved here.
        /// When the country changed, its regions are loaded again for the names.
        /// </summary>
        public void ChangeRegion(NvIlce ilce)
        {
            var cookie = CookieHelper.nvCookie;
            RallarexCookies.ins.SaveData(cookie);

            var ulke = regionService.getUlkeDm();
            if (ulke == null || ulke.UlkeID != cookie.selectedUlkeId.ToString())
            {
                regionService = new NvRegionService();
                regionService.InitData(cookie.selectedUlkeId, null, null);
            }

            CalculateTimes(ilce);
        }

        public string GetSelectedRegionName()
        {
            return regionService.GetCurrentLocName();
        }

        public void AddListener(IPrayerTimeListener listener)
        {
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void RemoveListener(IPrayerTimeListener listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>
        /// Works on a copy, so a listener may remove itself while being notified.
        /// </summary>
        internal void NotifyListeners(Action<IPrayerTimeListener> action)
        {
            foreach (var listener in listeners.ToArray())
            {
                action(listener);
            }
        }
    }
}
