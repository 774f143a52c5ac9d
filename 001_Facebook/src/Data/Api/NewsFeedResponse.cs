using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Facebook.Data.Models;
using Newtonsoft.Json;

namespace Facebook.Data.Api
{
    /// <summary>
    /// A page of a feed with the profiles and places its posts name.
    /// </summary>
    internal class NewsFeedResponse
    {
        [JsonProperty("UserNames")]
        private List<Profile> UserNames { get; set; }

        [JsonProperty("TargetNames")]
        private List<Profile> TargetNames { get; set; }

        [JsonProperty("TaggedUsers")]
        private List<Profile> TaggedUsers { get; set; }

        [JsonProperty("Images")]
        private List<PhotoSource> Images { get; set; }

        [JsonProperty("Feed")]
        public List<Post> Feed { get; set; }

        [JsonIgnore]
        public List<Profile> Users { get; set; }

        [JsonProperty("Place")]
        public List<Place> Places { get; set; }

        /// <summary>
        /// Joins the result sets: the users are those of the three profile results, and each photo
        /// of a post gets the sizes that the Images result lists for it.
        /// </summary>
        [OnDeserialized]
        private void JoinResults(StreamingContext context)
        {
            this.Users = new[] { this.UserNames, this.TargetNames, this.TaggedUsers }.Where(l => l != null).SelectMany(l => l).ToList();

            foreach (PostMedia photo in (this.Feed ?? new List<Post>()).SelectMany(p => p.Photos ?? new List<PostMedia>()))
            {
                List<PhotoSource> sizes = (this.Images ?? new List<PhotoSource>()).Where(s => s.PhotoId == photo.ModelIdentifier).ToList();
                if (sizes.Count > 0)
                {
                    photo.MultiSizeSource = sizes;
                }
            }
        }
    }
}
