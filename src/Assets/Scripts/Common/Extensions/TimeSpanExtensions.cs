/*
 * Formats a TimeSpan as mm:ss, or as hh:mm:ss when the hours part is non-zero; for example, 2 min
 * 5 s gives "02:05" and 1 h 2 min 5 s gives "01:02:05".
 */
using System;

namespace Assets.Scripts.Common.Extensions
{
    public static class TimeSpanExtensions
    {
        public static string ToPlayerString(this TimeSpan ts)
        {
            string resultStr = null;

            if (ts.Hours == 0)
                resultStr = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
            else
                resultStr = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);

            return resultStr;
        }
    }
}
