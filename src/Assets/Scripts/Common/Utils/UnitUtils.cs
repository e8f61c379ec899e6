/*
 * Formats byte counts as megabytes and turns colon-separated time strings into TimeSpan values.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Common.Utils
{
    public class UnitUtils
    {
        public static string ConvertByteToMBLabelText(ulong bytes)
        {
            return ConvertByteToMB((long) bytes) + " MB";
        }

        public static float ConvertByteToMB(ulong bytes)
        {
            return ConvertByteToMB((long)bytes);
        }

        public static float ConvertByteToMB(long bytes)
        {
            // Divides by 1048576, then keeps one decimal below 1 MB and whole numbers above. For
            // example, 524288 bytes gives 0.5, while 1.5 MB rounds to 2 under Math.Round's
            // round-half-to-even.
            var mb = (bytes / 1024f) / 1024f;
            if (mb < 1f)
            {
                mb = (float) System.Math.Round(mb, 1);
            }
            else
            {
                mb = (float) System.Math.Round(mb);
            }
            
            return mb;
        }

        public static TimeSpan GetTimeFromPlayerTime(string playerTime)
        {
            if (String.IsNullOrEmpty(playerTime))
            {
                return TimeSpan.Zero;
            }
            long playerTimeMillisecond = 0;
            long playerTimeSeconds = 0;
            long playerTimeMinutes = 0;
            // Parts are weighted by position. With three parts the weights are 3600, 60 and 1, so
            // "1:02:03" gives 3600 + 120 + 3 = 3723 seconds. Two parts are minutes and seconds,
            // and any other count parses only the first part, as seconds. long.Parse throws on
            // non-numeric parts.
            var playerTimes = playerTime.Split(':');
            if (playerTimes.Length == 3)
            {
                playerTimeMillisecond = long.Parse(playerTimes[0]);
                playerTimeSeconds = long.Parse(playerTimes[1]);
                playerTimeMinutes = long.Parse(playerTimes[2]);
            } else if (playerTimes.Length == 2)
            {
                playerTimeSeconds = long.Parse(playerTimes[0]);
                playerTimeMinutes = long.Parse(playerTimes[1]);
            }
            else
            {
                playerTimeMinutes = long.Parse(playerTimes[0]);   
            }
            
            return TimeSpan.FromSeconds(playerTimeMinutes+ playerTimeSeconds*60 + playerTimeMillisecond*60*60);
        }
    }

    
}
