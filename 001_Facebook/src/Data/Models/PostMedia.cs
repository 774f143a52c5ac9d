using System;
using System.Collections.Generic;
using Facebook.Core;
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    /// <summary>
    /// One media item of an attachment: a photo, a video or a link's picture.
    /// </summary>
    internal class PostMedia
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("src")]
        public Uri Source { get; set; }

        [JsonProperty("photo")]
        public PostPhoto Photo { get; set; }

        [JsonProperty("video")]
        public PostVideo Video { get; set; }

        /// <summary>
        /// The photo's sizes from the feed's Images result; null when it has none.
        /// </summary>
        [JsonIgnore]
        public List<PhotoSource> MultiSizeSource { get; set; }

        [JsonIgnore]
        public FbId ModelIdentifier
        {
            get { return this.Photo?.ModelIdentifier; }
        }

        [JsonIgnore]
        public int Height
        {
            get { return this.Photo?.Height ?? 0; }
        }

        [JsonIgnore]
        public int Width
        {
            get { return this.Photo?.Width ?? 0; }
        }
    }

    internal class PostPhoto
    {
        [JsonProperty("fbid")]
        public FbId ModelIdentifier { get; set; }

        [JsonProperty("height")]
        public int Height { get; set; }

        [JsonProperty("width")]
        public int Width { get; set; }
    }

    internal class PostVideo
    {
        [JsonProperty("source_url")]
        public string Src { get; set; }
    }

    internal class PostComments
    {
        [JsonProperty("count")]
        public int Count { get; set; }
    }
}
