using System;
using System.Globalization;

namespace Facebook.Core.Utilities
{
    internal static class MappingUriBuilder
    {
        private const string StaticMapAddress = "https://dev.virtualearth.net/REST/v1/Imagery/Map/Road/{0},{1}/15?mapSize={2},{3}";

        /// <summary>
        /// The address of a static road map image of the given size centred on the point, with a
        /// pushpin on it when asked.
        /// </summary>
        public static Uri BuildMapUri(double latitude, double longitude, int width, int height, bool showPushpin)
        {
            string address = string.Format(CultureInfo.InvariantCulture, StaticMapAddress, latitude, longitude, width, height);
            if (showPushpin)
            {
                address += string.Format(CultureInfo.InvariantCulture, "&pp={0},{1}", latitude, longitude);
            }

            return new Uri(address);
        }
    }
}
