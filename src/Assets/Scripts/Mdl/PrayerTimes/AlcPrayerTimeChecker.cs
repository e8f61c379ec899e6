using System;
using System.Collections.Generic;
using System.Globalization;
using App.Dm;
using Assets.Scripts.Mdl.PrayerTimes.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.PrayerTimes
{
    /// <summary>
    /// Once a second compares the clock with today's times of the prayer-time service and tells its
    /// listeners how long is left. currentVakitDm is the next time to come (Sabah stands for
    /// sunrise); after yatsi it is the next day's imsak. When that time comes the listeners get
    /// NotfyForTimeCome and OnVakitTypeChange, once in the reminder span set for the prayer in
    /// the user's NvCookie (in seconds) they get NotifyForTimeNear, and after midnight the service
    /// moves on to the new day.
    /// </summary>
    public class AlcPrayerTimeChecker : MonoBehaviour
    {
        public VakitDm currentVakitDm;

        private readonly List<VakitDm> vakitList = new List<VakitDm>();
        private RallarexPrayerTime prayerTime;
        private DateTime checkDay;
        private long lastTickSecond;
        private bool nearNotified;

        /// <summary>
        /// Builds the list for the service's current day and sets currentVakitDm at once, without
        /// notifying, so a window opened right after sees the countdown target.
        /// </summary>
        public void StartChecking(RallarexPrayerTime prayerTime)
        {
            this.prayerTime = prayerTime;
            currentVakitDm = null;
            nearNotified = false;
            var now = DateTime.Now;
            SetDay(now);
            Check(now, false);
        }

        public void StopChecking()
        {
            prayerTime = null;
            currentVakitDm = null;
            vakitList.Clear();
        }

        void Update()
        {
            if (prayerTime == null || !prayerTime.active)
                return;

            var now = DateTime.Now;
            var second = now.Ticks / TimeSpan.TicksPerSecond;
            if (second == lastTickSecond)
                return;
            lastTickSecond = second;

            if (now.Date != checkDay)
            {
                prayerTime.OnDayChanged();
                if (prayerTime == null || !prayerTime.active)
                    return;
                SetDay(now);
            }

            Check(now, true);
        }

        /// <summary>
        /// Today's six times in order, then the next day's imsak (taken from the monthly data, or
        /// today's imsak a day later when the data ends).
        /// </summary>
        private void SetDay(DateTime day)
        {
            checkDay = day.Date;
            vakitList.Clear();

            var today = prayerTime.currPrayerTimeDm;
            if (today == null)
                return;

            AddVakit(VakitType.Imsak, today.imsak, checkDay);
            AddVakit(VakitType.Sabah, today.gunes, checkDay);
            AddVakit(VakitType.Ogle, today.ogle, checkDay);
            AddVakit(VakitType.Ikindi, today.ikindi, checkDay);
            AddVakit(VakitType.Aksam, today.aksam, checkDay);
            AddVakit(VakitType.Yatsi, today.yatsi, checkDay);

            var nextDay = checkDay.AddDays(1);
            var tomorrow = prayerTime.mounthlyTimeDm != null ? prayerTime.mounthlyTimeDm.GetNamazVakti(nextDay) : null;
            AddVakit(VakitType.Imsak, tomorrow != null ? tomorrow.imsak : today.imsak, nextDay);
        }

        private void AddVakit(VakitType vakitType, string timeText, DateTime day)
        {
            // Times are "HH:mm"; a time the calculation could not give ("-----") is left out.
            DateTime parsed;
            if (!DateTime.TryParseExact(timeText, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None,
                    out parsed))
                return;

            vakitList.Add(new VakitDm
            {
                vakitType = vakitType,
                time = day.Date + parsed.TimeOfDay,
                state = VakitState.Waiting
            });
        }

        private void Check(DateTime now, bool notify)
        {
            VakitDm next = null;
            foreach (var vakit in vakitList)
            {
                if (vakit.time <= now)
                {
                    vakit.state = VakitState.Passed;
                }
                else if (next == null)
                {
                    vakit.state = VakitState.Current;
                    next = vakit;
                }
                else
                {
                    vakit.state = VakitState.Waiting;
                }
            }

            if (next == null)
                return;

            var old = currentVakitDm;
            if (old != null && old.time != next.time)
            {
                nearNotified = false;
                if (notify)
                {
                    if (now >= old.time)
                        prayerTime.NotifyListeners(x => x.NotfyForTimeCome(old.vakitType));
                    prayerTime.NotifyListeners(x => x.OnVakitTypeChange(old.vakitType, next.vakitType));
                }
            }

            currentVakitDm = next;
            if (!notify)
                return;

            var remaining = next.time - now;
            prayerTime.NotifyListeners(x => x.TickRemaining(next.vakitType, remaining));

            VakitCookieEntity info;
            var cookie = CookieHelper.nvCookie;
            if (!nearNotified && cookie != null && cookie.vakitInfo != null &&
                cookie.vakitInfo.TryGetValue(next.vakitType, out info) && info.notifyBeforeEzan &&
                remaining <= TimeSpan.FromSeconds(info.notifyBeforeEzanTime))
            {
                nearNotified = true;
                prayerTime.NotifyListeners(x => x.NotifyForTimeNear(next.vakitType, remaining));
            }
        }
    }
}
