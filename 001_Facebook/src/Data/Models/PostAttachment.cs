using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    internal class PostAttachment
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("href")]
        public string HRef { get; set; }

        [JsonProperty("fb_object_type")]
        public string FbObjectType { get; set; }

        [JsonProperty("media")]
        public List<PostMedia> Media { get; set; }

        /// <summary>
        /// The source of the largest media by area; the first one where sizes are equal or unknown.
        /// </summary>
        [JsonIgnore]
        public Uri LargestMediaSourceUri
        {
            get { return this.Media?.OrderByDescending(m => m.Height * m.Width).Select(m => m.Source).FirstOrDefault(); }
        }
    }
}
