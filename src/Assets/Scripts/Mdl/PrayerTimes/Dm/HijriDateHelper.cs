/*
 * Converts today's Gregorian date to a Hijri day, month and year using integer arithmetic, and
 * names the month through a localization key such as "hijri_month_9". SolarToLunar first turns the
 * date into a Julian Day Number and returns null outside a fixed range. It then splits the day
 * count into 10631-day cycles and smaller steps, using getInt for most truncations.
 */
using System;
using App.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.PrayerTimes.Dm
{
    public class HijriDateHelper
    {
        private int CurrentDay;
        private string[] WeekDays;
        private string[] LunarMonths;
        private string[] SolarMonths;


        /// <summary>
        /// Truncates toward zero with a 1e-7 tolerance so floating-point error doesn't lose a whole
        /// unit: getInt(2.99999995) gives 3 and getInt(-2.5) gives -2.
        /// </summary>
        private static double getInt(double fNumber)
        {
            if (fNumber < -1E-07)
                return Math.Ceiling(fNumber - 1E-07);
            return Math.Floor(fNumber + 1E-07);
        }

        public static HijriDate SolarToLunar()
        {
            DateTime dt = DateTime.Now;
            double iDays;
            var dy = dt.Day;
            var mnt = dt.Month;
            var yr = dt.Year;
            // Dates after 14 October 1582 use the Gregorian formula and earlier ones the
            // Julian-calendar formula. In the Gregorian one, (mnt - 14) / 12 truncates to -1 for
            // January and February and to 0 otherwise, so those two months count with the previous
            // year.
            if (yr > 1582 || yr == 1582 && mnt > 10 || yr == 1582 && mnt == 10 && dy > 14)
            {
                iDays = getInt((1461 * (yr + 4800 + getInt(((double)mnt - 14) / 12))) / 4)
                    + getInt((367 * ((double)mnt - 2 - 12 * getInt(((double) mnt - 14) / 12))) / 12) -
                        getInt(3 * getInt(((double) yr + 4900 + getInt(((double) mnt - 14) / 12)) / 100) / 4) +
                        dy - 32075;
            }
            else
                iDays = 367 * yr - getInt(7 * (yr + 5001 + getInt(((double)mnt - 9) / 7)) / 4) + getInt(275 * mnt / 9) + dy + 1729777;

            // Day numbers below 1948440 or above 2621734 give null instead of a date.
            if (iDays < 1948440)
                return null;

            if (iDays > 2621734)
                return null;

            double dCalc = iDays - 1948440 + 10632;
            double dCalci = getInt((dCalc - 1) / 10631);
            dCalc = dCalc - 10631 * dCalci + 354;
            double j = (getInt((10985 - dCalc) / 5316)) * (getInt((50 * dCalc) / 17719)) + (getInt(dCalc / 5670)) * (getInt((43 * dCalc) / 15238));
            dCalc = dCalc - (getInt((30 - j) / 15)) * (getInt((17719 * j) / 50)) - (getInt(j / 16)) * (getInt((15238 * j) / 43)) + 29;

            mnt = (int)getInt((24 * dCalc) / 709);
            dy = (int)(dCalc - (getInt((709 * mnt) / 24)));
            yr = (int)(30 * dCalci + j - 30);

            return new HijriDate(){Day = dy,Year = yr,Month = mnt, MouthName = LangDm.TLcl("hijri_month_" + mnt, null)};
        }

        public HijriDateHelper()
        {
        }
    }
}
