using System;

namespace Assets.Scripts.Mdl.PrayerTimes.CyvirioCalc
{
    /// <summary>
    /// Calculates one day's prayer times from the sun's position. The sun's declination and the
    /// equation of time come from the usual low-precision solar formulas (about one arc minute
    /// between 1950 and 2050); Fajr and Isha are the times the sun is the method's angle below the
    /// horizon, sunrise and sunset are at 0.833 degrees below it, Dhuhr is solar noon and Asr is
    /// when an object's shadow is its length times the asr factor plus its noon shadow. Where the
    /// night is too short for the twilight angles (high latitudes) Fajr and Isha are kept within
    /// half of the night. The result is seven "HH:mm" strings: Fajr, Sunrise, Dhuhr, Asr, Sunset,
    /// Maghrib, Isha; a time that does not occur is "-----".
    /// </summary>
    internal class CyvirioNvCalculator
    {
        /// <summary>
        /// Islamic Society of North America: Fajr and Isha at 15 degrees, Maghrib at sunset.
        /// </summary>
        public const int ISNA = 2;

        /// <summary>
        /// Asr when the shadow is once (Shafii) or twice (Hanafi) the object's length.
        /// </summary>
        public const int Shafii = 0;
        public const int Hanafi = 1;

        private const string InvalidTime = "-----";
        private const double SunriseAngle = 0.833;

        private double fajrAngle = 15;
        private double ishaAngle = 15;
        private int asrFactor = 1;

        private double latitude;
        private double longitude;
        private double julianDate;

        public void setCalcMethod(int method)
        {
            switch (method)
            {
                case ISNA:
                    fajrAngle = 15;
                    ishaAngle = 15;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(method), method, "unknown calculation method");
            }
        }

        public void setAsrMethod(int method)
        {
            if (method != Shafii && method != Hanafi)
            {
                throw new ArgumentOutOfRangeException(nameof(method), method, "unknown asr method");
            }

            asrFactor = method == Hanafi ? 2 : 1;
        }

        public string[] getDatePrayerTimes(int year, int month, int day, double latitude, double longitude,
            double timeZone)
        {
            this.latitude = latitude;
            this.longitude = longitude;
            // Julian date of local midnight at this longitude.
            julianDate = GetJulianDate(year, month, day) - longitude / (15.0 * 24.0);

            var times = ComputeDayTimes(timeZone);

            var result = new string[times.Length];
            for (var i = 0; i < times.Length; i++)
            {
                result[i] = FormatTime(times[i]);
            }

            return result;
        }

        /// <summary>
        /// Starts from rough guesses and computes each time again with the sun's position at its
        /// first result, then moves the times from local solar time to the given time zone.
        /// </summary>
        private double[] ComputeDayTimes(double timeZone)
        {
            double[] times = { 5, 6, 12, 13, 18, 18, 18 };
            for (var i = 0; i < 2; i++)
            {
                times = ComputeTimes(times);
            }

            for (var i = 0; i < times.Length; i++)
            {
                times[i] += timeZone - longitude / 15.0;
            }

            AdjustHighLatitudes(times);
            return times;
        }

        private double[] ComputeTimes(double[] guess)
        {
            var fajr = SunAngleTime(fajrAngle, guess[0] / 24.0, true);
            var sunrise = SunAngleTime(SunriseAngle, guess[1] / 24.0, true);
            var dhuhr = MidDay(guess[2] / 24.0);
            var asr = AsrTime(asrFactor, guess[3] / 24.0);
            var sunset = SunAngleTime(SunriseAngle, guess[4] / 24.0, false);
            // ISNA puts Maghrib at sunset.
            var maghrib = SunAngleTime(SunriseAngle, guess[5] / 24.0, false);
            var isha = SunAngleTime(ishaAngle, guess[6] / 24.0, false);
            return new[] { fajr, sunrise, dhuhr, asr, sunset, maghrib, isha };
        }

        /// <summary>
        /// Night-middle rule: Fajr is no earlier than half the night before sunrise and Isha no
        /// later than half the night after sunset.
        /// </summary>
        private static void AdjustHighLatitudes(double[] times)
        {
            var night = TimeDiff(times[4], times[1]);
            if (double.IsNaN(night))
                return;

            var portion = night / 2.0;
            if (double.IsNaN(times[0]) || TimeDiff(times[0], times[1]) > portion)
            {
                times[0] = times[1] - portion;
            }

            if (double.IsNaN(times[6]) || TimeDiff(times[4], times[6]) > portion)
            {
                times[6] = times[4] + portion;
            }

            if (double.IsNaN(times[5]) || TimeDiff(times[4], times[5]) > portion)
            {
                times[5] = times[4] + portion;
            }
        }

        /// <summary>
        /// Solar noon in hours of local solar time, dayPortion being the fraction of the day used
        /// for the sun's position.
        /// </summary>
        private double MidDay(double dayPortion)
        {
            SunPosition(julianDate + dayPortion, out _, out var equationOfTime);
            return FixHour(12 - equationOfTime);
        }

        /// <summary>
        /// The time the sun is angle degrees below the horizon, before noon when beforeNoon is set.
        /// Gives NaN when the sun never reaches that angle on this day.
        /// </summary>
        private double SunAngleTime(double angle, double dayPortion, bool beforeNoon)
        {
            SunPosition(julianDate + dayPortion, out var declination, out _);
            var noon = MidDay(dayPortion);
            var cosHourAngle = (-DSin(angle) - DSin(declination) * DSin(latitude)) /
                               (DCos(declination) * DCos(latitude));
            var hourAngle = DArcCos(cosHourAngle) / 15.0;
            return noon + (beforeNoon ? -hourAngle : hourAngle);
        }

        /// <summary>
        /// Asr: the sun's altitude where a shadow equals factor times the object plus the noon
        /// shadow.
        /// </summary>
        private double AsrTime(int factor, double dayPortion)
        {
            SunPosition(julianDate + dayPortion, out var declination, out _);
            var angle = -DArcCot(factor + DTan(Math.Abs(latitude - declination)));
            return SunAngleTime(angle, dayPortion, false);
        }

        /// <summary>
        /// Declination (degrees) and equation of time (hours) of the sun at the given Julian date.
        /// </summary>
        private static void SunPosition(double jd, out double declination, out double equationOfTime)
        {
            var d = jd - 2451545.0;
            var meanAnomaly = FixAngle(357.529 + 0.98560028 * d);
            var meanLongitude = FixAngle(280.459 + 0.98564736 * d);
            var eclipticLongitude = FixAngle(meanLongitude + 1.915 * DSin(meanAnomaly) +
                                             0.020 * DSin(2 * meanAnomaly));
            var obliquity = 23.439 - 0.00000036 * d;

            var rightAscension = DArcTan2(DCos(obliquity) * DSin(eclipticLongitude), DCos(eclipticLongitude)) / 15.0;
            equationOfTime = meanLongitude / 15.0 - FixHour(rightAscension);
            declination = DArcSin(DSin(obliquity) * DSin(eclipticLongitude));
        }

        /// <summary>
        /// Julian date at 0h UT of a Gregorian calendar date.
        /// </summary>
        private static double GetJulianDate(int year, int month, int day)
        {
            if (month <= 2)
            {
                year -= 1;
                month += 12;
            }

            var a = Math.Floor(year / 100.0);
            var b = 2 - a + Math.Floor(a / 4.0);
            return Math.Floor(365.25 * (year + 4716)) + Math.Floor(30.6001 * (month + 1)) + day + b - 1524.5;
        }

        /// <summary>
        /// Hours as "HH:mm", rounded to the nearest minute.
        /// </summary>
        private static string FormatTime(double time)
        {
            if (double.IsNaN(time))
                return InvalidTime;

            time = FixHour(time + 0.5 / 60.0);
            var hours = (int)Math.Floor(time);
            var minutes = (int)Math.Floor((time - hours) * 60.0);
            return hours.ToString("00") + ":" + minutes.ToString("00");
        }

        private static double TimeDiff(double from, double to)
        {
            return FixHour(to - from);
        }

        private static double FixAngle(double a)
        {
            return Fix(a, 360.0);
        }

        private static double FixHour(double h)
        {
            return Fix(h, 24.0);
        }

        private static double Fix(double value, double range)
        {
            value -= range * Math.Floor(value / range);
            return value < 0 ? value + range : value;
        }

        private static double DSin(double d)
        {
            return Math.Sin(d * Math.PI / 180.0);
        }

        private static double DCos(double d)
        {
            return Math.Cos(d * Math.PI / 180.0);
        }

        private static double DTan(double d)
        {
            return Math.Tan(d * Math.PI / 180.0);
        }

        private static double DArcSin(double x)
        {
            return Math.Asin(x) * 180.0 / Math.PI;
        }

        private static double DArcCos(double x)
        {
            return Math.Acos(x) * 180.0 / Math.PI;
        }

        private static double DArcTan2(double y, double x)
        {
            return Math.Atan2(y, x) * 180.0 / Math.PI;
        }

        private static double DArcCot(double x)
        {
            return Math.Atan(1.0 / x) * 180.0 / Math.PI;
        }
    }
}
