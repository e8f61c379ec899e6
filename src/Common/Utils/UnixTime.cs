namespace Common.Utils
{
    using System;

    public static class UnixTime
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long Now => FromDateTime(DateTime.UtcNow);

        /// <summary>
        /// Convert any Unix timestamp to a <see cref="DateTime"/> in the
        /// local timezone.
        /// </summary>
        public static DateTime FromUnixTime(long unixTime)
        {
            // Returns local time, so the same stamp shows differently on devices in other
            // timezones.
            return UnixEpoch.AddSeconds(unixTime).ToLocalTime();
        }

        /// <summary>
        /// Convert a <see cref="DateTime"/> to a Unix timestamp.
        /// </summary>
        public static long FromDateTime(DateTime dateTime)
        {
            // Unspecified kinds count as local time; the cast drops fractional seconds, rounding
            // toward zero.
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }
    }
}
