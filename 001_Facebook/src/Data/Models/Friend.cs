/*
 * Holds a friend as the me/friends request returns it, with helpers that pull out the picture's
 * URL and split the birthday string into numbers.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.Data.Models
{
    internal class Friend
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// MM/DD/YYYY, or MM/DD when the year is not shared.
        /// </summary>
        [JsonProperty("birthday")]
        public string Birthday { get; set; }

        [JsonProperty("picture")]
        public JObject Picture { get; set; }

        public static string FieldList()
        {
            return "id,name,birthday,picture";
        }

        public Uri PictureUri()
        {
            // Reads picture.data.url; no picture or no url gives null.
            string url = (string)this.Picture?.SelectToken("data.url");
            return url != null ? new Uri(url) : null;
        }

        public bool TryGetBirthday(out int month, out int day, out int? year)
        {
            string[] parts = (this.Birthday ?? string.Empty).Split('/');
            month = day = 0;
            // The year is read only from a third part made of plain digits: "05/17/1990" gives
            // 1990, "05/17" gives null.
            year = parts.Length == 3 && int.TryParse(parts[2], NumberStyles.None, CultureInfo.InvariantCulture, out int known) ? known : (int?)null;
            // False unless the first two parts parse; a failed parse leaves 0, as with "" giving
            // false and 0/0. No range check is made, so "13/40" returns true.
            return parts.Length >= 2 && int.TryParse(parts[0], out month) && int.TryParse(parts[1], out day);
        }
    }
}
