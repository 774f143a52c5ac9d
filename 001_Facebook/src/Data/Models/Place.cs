/*
 * Holds a place's page id, coordinates and picture address; FieldList names the same four fields,
 * separated by comma and space, for a query.
 */
using Facebook.Core;
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    internal class Place
    {
        [JsonProperty("page_id")]
        public FbId ModelIdentifier { get; set; }

        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        [JsonProperty("pic_big")]
        public string PicBig { get; set; }

        public static string FieldList()
        {
            return "page_id, latitude, longitude, pic_big";
        }
    }
}
