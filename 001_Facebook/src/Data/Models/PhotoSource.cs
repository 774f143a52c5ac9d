/*
 * Holds one size of a photo. NewsFeedResponse matches PhotoId against each post photo's id and
 * gives that photo all matching sizes as its MultiSizeSource.
 */
using Facebook.Core;
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    /// <summary>
    /// One size of a photo.
    /// </summary>
    internal class PhotoSource
    {
        [JsonProperty("photo_id")]
        public FbId PhotoId { get; set; }

        [JsonProperty("src")]
        public string Source { get; set; }

        [JsonProperty("height")]
        public int Height { get; set; }

        [JsonProperty("width")]
        public int Width { get; set; }

        public static string FieldList()
        {
            return "photo_id, src, height, width";
        }
    }
}
