/*
 * Holds a photo's id and source address, the two fields PhotosApi requests through FieldList.
 */
using System;
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    internal class Photo
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("source")]
        public Uri Source { get; set; }

        public static string FieldList()
        {
            return "id,source";
        }
    }
}
