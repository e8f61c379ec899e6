/*
 * Builds 30 days of prayer times for one district and publishes them through two static fields.
 * CalculateMonthlyPrayerTimes sets up a CyvirioNvCalculator and parses the district's coordinates.
 * It then asks the calculator for each day's times and wraps each result in a NamazVakti. Other
 * code reads currentMonthlyTimeDm and currentIlceDm, and both are set only after the whole loop
 * has finished without throwing.
 */
using System;
using Assets.Scripts.Mdl.PrayerTimes.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.PrayerTimes.CyvirioCalc {
    internal class CyvirioNvService
    {
        public static MounthlyTimeDm currentMonthlyTimeDm;
        public static NvIlce currentIlceDm;
        public void CalculateMonthlyPrayerTimes(NvIlce ilceDm)
        {
            CyvirioNvCalculator p = new CyvirioNvCalculator();
            p.setCalcMethod(CyvirioNvCalculator.ISNA);
            p.setAsrMethod(CyvirioNvCalculator.Hanafi);

            // InvariantCulture lets a value like "71.6830448" parse with a dot on any device
            // locale; a malformed string throws and leaves the static fields as they were.
            var lng = Double.Parse(ilceDm.lng, System.Globalization.CultureInfo.InvariantCulture);
            var lat = Double.Parse(ilceDm.lat, System.Globalization.CultureInfo.InvariantCulture);

            Debug.Log($"PrayTimes lng {lng} / lat {lat}");

            var mounthlyTimes = new MounthlyTimeDm();
            mounthlyTimes.success = true;
            mounthlyTimes.checkDate = DateTime.Now;
            mounthlyTimes.list = new NamazVakti[30];

            for (int i = 0; i < 30; i++)
            {
                var dt = DateTime.Now.AddDays(i);
                // The offset is read for each day, so a daylight-saving change inside the 30 days
                // shifts only the later entries.
                var tOffset = TimeZone.CurrentTimeZone.GetUtcOffset(dt).TotalHours;
                var ptimes = p.getDatePrayerTimes(dt.Year, dt.Month, dt.Day, lat, lng, tOffset);
                mounthlyTimes.list[i] = new NamazVakti(dt, ptimes);

                Debug.Log("PrayTimes for " + dt.ToShortDateString() + " / " + ilceDm.IlceID + "-" + ilceDm.IlceAdi +
                          " Calculated: " + string.Join(", ", ptimes) + " ");
            }

            currentMonthlyTimeDm = mounthlyTimes;
            currentIlceDm = ilceDm;
        }
    }
}
