using System;
using System.Globalization;

namespace Facebook.Core.Helpers
{
    internal static class DateHelper
    {
        /// <summary>
        /// Seconds since 1970-01-01 UTC, as the API writes times, to a UTC date.
        /// </summary>
        public static DateTime ConvertUnixEpochToDateTime(string epochSeconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(long.Parse(epochSeconds, CultureInfo.InvariantCulture)).UtcDateTime;
        }
    }
}
