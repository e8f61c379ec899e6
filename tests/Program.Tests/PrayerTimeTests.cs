/*
 * Tests the prayer-time service three ways: its month of times against a solar calculation done
 * here, the countdown checker once all of today's prayers are past, and the map's prayer-time
 * window. Reference yields minutes after local midnight in the same seven-field order the tests
 * read from NamazVakti. Minutes turns the service's "hh:mm" strings into that unit, so the two
 * compare within two minutes. The tests share the app's RallarexPrayerTime instance and the
 * AlcPrayerTimeChecker singleton, so a test that swaps the zone or the service restores it in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Mdl.PrayerTimes;
using Assets.Scripts.Mdl.PrayerTimes.Dm;
using Assets.Scripts.Mdl.PrayerTimes.Views;
using UnityEngine;
using Xunit;

public class PrayerTimeTests
{
    // Independent reference: NOAA's solar position equations (fractional year series) for the
    // sun's declination and the equation of time; ISNA twilight at 15 degrees, Hanafi asr.
    static double[] Reference(DateTime day, double lat, double lng, double tz)
    {
        double Rad(double d) => d * Math.PI / 180;
        double Deg(double r) => r * 180 / Math.PI;
        // Fractional year in radians, counted from the start of the day: 1 January gives 0, and
        // day 183 gives about pi.
        double g = 2 * Math.PI / 365 * (day.DayOfYear - 1);
        // Equation of time, in minutes.
        double eqt = 229.18 * (0.000075 + 0.001868 * Math.Cos(g) - 0.032077 * Math.Sin(g) - 0.014615 * Math.Cos(2 * g) - 0.040849 * Math.Sin(2 * g));
        // Declination stays in radians; HourAngle and the asr altitude use it without Rad.
        double decl = 0.006918 - 0.399912 * Math.Cos(g) + 0.070257 * Math.Sin(g) - 0.006758 * Math.Cos(2 * g) + 0.000907 * Math.Sin(2 * g) - 0.002697 * Math.Cos(3 * g) + 0.00148 * Math.Sin(3 * g);
        // Solar noon in local minutes: 4 minutes per degree of longitude east, then the equation
        // of time, then the zone offset. For example, longitude 30, zone +3 and an equation of
        // time near zero give 720 - 120 + 180 = 780, which is 13:00.
        double noon = 720 - 4 * lng - eqt + tz * 60;
        // Minutes between noon and the sun standing at the given altitude: the hour angle in
        // degrees times 4. Negative altitudes are below the horizon.
        double HourAngle(double altitude) => Deg(Math.Acos((Math.Sin(Rad(altitude)) - Math.Sin(Rad(lat)) * Math.Sin(decl)) / (Math.Cos(Rad(lat)) * Math.Cos(decl)))) * 4;
        // Hanafi asr comes when a shadow is twice the object plus its noon shadow, so the
        // altitude's cotangent is 2 plus the tangent of the noon zenith angle.
        double asrAltitude = Deg(Math.Atan(1 / (2 + Math.Tan(Math.Abs(Rad(lat) - decl)))));
        // Sunset appears twice because the service's gunesBatis and aksam are both checked against
        // it.
        return new[] { noon - HourAngle(-15), noon - HourAngle(-0.833), noon, noon + HourAngle(asrAltitude), noon + HourAngle(-0.833), noon + HourAngle(-0.833), noon + HourAngle(-15) };
    }

    /// <summary>
    /// "05:30" gives 330.
    /// </summary>
    static double Minutes(string hhmm) => TimeSpan.ParseExact(hhmm, @"hh\:mm", CultureInfo.InvariantCulture).TotalMinutes;

    [Fact]
    public void TheMonthOfTimesForTheSelectedDistrictMatchesTheReference()
    {
        MapMenuTests.OpenMap();
        Assert.True(EngineHost.RunUntil(() => RallarexPrayerTime.ins.active, 300));
        var service = RallarexPrayerTime.ins;
        // The list holds 30 days; the offsets 0 and 29 below check its first and last.
        Assert.Equal(30, service.mounthlyTimeDm.list.Length);
        var ilce = service.regionService.GetIlceDm();
        double lat = double.Parse(ilce.lat, CultureInfo.InvariantCulture), lng = double.Parse(ilce.lng, CultureInfo.InvariantCulture);

        foreach (var offset in new[] { 0, 29 })
        {
            var day = DateTime.Now.Date.AddDays(offset);
            var vakti = service.mounthlyTimeDm.GetNamazVakti(day);
            var got = new[] { vakti.imsak, vakti.gunes, vakti.ogle, vakti.ikindi, vakti.gunesBatis, vakti.aksam, vakti.yatsi }.Select(Minutes).ToArray();
            // The offset is taken for that very day, so a daylight-saving change within the month
            // is counted.
            var expected = Reference(day, lat, lng, TimeZoneInfo.Local.GetUtcOffset(day).TotalHours);
            for (var i = 0; i < 7; i++)
                Assert.InRange(got[i], expected[i] - 2, expected[i] + 2);
        }

        // A device in a time zone of a half-hour offset gets its times shifted by the whole offset. The runtime keeps
        // the zone it first read, so it is told to read it again.
        var tz = Environment.GetEnvironmentVariable("TZ");
        void SetZone(string zone)
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
            // Both TimeZoneInfo's cache and System.TimeZone's cached field are cleared, so either
            // API reads TZ again.
            Type.GetType("System.TimeZone").GetField("currentTimeZone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }
        try
        {
            SetZone("Asia/Kolkata");
            service.ChangeRegion(ilce);
            // Index 2 is noon, and the zone offset is five and a half hours.
            var noon = Reference(DateTime.Now.Date, lat, lng, 5.5)[2];
            Assert.InRange(Minutes(service.mounthlyTimeDm.GetNamazVakti(DateTime.Now.Date).ogle), noon - 2, noon + 2);
        }
        finally
        {
            // When TZ was unset before, passing null removes the variable again.
            SetZone(tz);
        }
    }

    /// <summary>
    /// Only the per-second ticks are recorded; the other notifications are ignored.
    /// </summary>
    class Listener : IPrayerTimeListener
    {
        public readonly List<(VakitType, TimeSpan)> ticks = new List<(VakitType, TimeSpan)>();
        public void TickRemaining(VakitType vakitType, TimeSpan deltaTime) => ticks.Add((vakitType, deltaTime));
        public void NotifyForTimeNear(VakitType vakitType, TimeSpan deltaTime) { }
        public void NotfyForTimeCome(VakitType vakitType) { }
        public void OnVakitTypeChange(VakitType oldVakit, VakitType newVakit) { }
        public void OnDayChanged() { }
    }

    [Fact]
    public void AfterTheNightPrayerTheCountdownGoesToTomorrowsDawn()
    {
        MapMenuTests.OpenMap();
        var today = DateTime.Now.Date;
        // Every prayer of today is at 00:00 and so already past, which leaves tomorrow's 05:30
        // imsak as the next one.
        var times = new MounthlyTimeDm
        {
            list = new[]
            {
                new NamazVakti(today, Enumerable.Repeat("00:00", 7).ToArray()),
                new NamazVakti(today.AddDays(1), new[] { "05:30", "07:00", "12:30", "15:40", "18:00", "18:00", "19:30" })
            }
        };
        // A separate service instance, so the app's own times stay untouched.
        var service = new RallarexPrayerTime { mounthlyTimeDm = times, currPrayerTimeDm = times.list[0], active = true };
        var listener = new Listener();
        service.AddListener(listener);
        var checker = Singleton<AlcPrayerTimeChecker>.Instance;
        try
        {
            checker.StartChecking(service);
            Assert.Equal(VakitType.Imsak, checker.currentVakitDm.vakitType);
            Assert.Equal(today.AddDays(1).AddHours(5.5), checker.currentVakitDm.time);

            // The checker ticks once a second of the clock.
            Assert.True(EngineHost.RunUntil(() => { System.Threading.Thread.Sleep(10); return listener.ticks.Count > 0; }, 300));
            var (type, remaining) = listener.ticks.Last();
            Assert.Equal(VakitType.Imsak, type);
            // Now plus the remaining time should land on tomorrow's 05:30 within two seconds.
            Assert.InRange((today.AddDays(1).AddHours(5.5) - DateTime.Now - remaining).TotalSeconds, -2, 2);
        }
        finally
        {
            // The checker is a singleton, so it is pointed back at the app's service for later
            // tests.
            checker.StartChecking(RallarexPrayerTime.ins);
        }
    }

    [Fact]
    public void TheMapsPrayerTimeWindowShowsTodayTheCountdownAndEachDayOfTheWeek()
    {
        var menu = MapMenuTests.OpenMap();
        EngineHost.RunUntil(() => Time.time > 1, 100);
        menu.OpenPrayerTimeWindow();
        System.Threading.Thread.Sleep(1000);
        EngineHost.RunFrames(3);
        // The prefab is also a NvTimeDetailView, so it is left out to find the opened copy.
        var open = UnityEngine.Object.FindObjectsOfType<NvTimeDetailView>().Single(v => v != menu.prayerTimeWindowPrefab);

        Assert.False(open.lockText.transform.parent.gameObject.activeSelf);
        var vakti = RallarexPrayerTime.ins.currPrayerTimeDm;
        // Today's row has six labels, with no gunesBatis.
        Assert.Equal(new[] { vakti.imsak, vakti.gunes, vakti.ogle, vakti.ikindi, vakti.aksam, vakti.yatsi }, open.todayVakitLabels.Select(l => l.text));
        // Days past the end of the month list come back null and are dropped, so fewer than seven
        // rows can match.
        var days = Enumerable.Range(0, 7).Select(i => RallarexPrayerTime.ins.mounthlyTimeDm.GetNamazVakti(DateTime.Now.AddDays(i)))
            .Where(d => d != null).Select(d => d.imsak);
        var rows = open.dayRowParent.GetComponentsInChildren<NvTimeDayRowView>(true).Where(r => r != open.dayRowPrefab);
        Assert.Equal(days, rows.Select(r => r.vakitLabels[0].text));
        Assert.Equal(HijriDateHelper.SolarToLunar().GetLabelString(), open.currHicriDateLabel.text);
        Assert.Matches(@"^\d\d:\d\d$", open.currVakitTimeLabel.text);
    }
}
