/*
 * Models one stream post and decides how it is shown. The JSON fields map to properties. Photos
 * keeps the attachment's media of type photo, which NewsFeedResponse then fills with sizes.
 * GetDisplayType checks the post type first, then the first media's type, then the status case,
 * then whether any text exists.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Core;
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    /// <summary>
    /// A post of the stream.
    /// </summary>
    internal class Post
    {
        [JsonProperty("post_id")]
        public FbId ModelIdentifier { get; set; }

        [JsonProperty("actor_id")]
        public FbId ActorId { get; set; }

        [JsonProperty("place")]
        public FbId PlaceId { get; set; }

        [JsonProperty("parent_post_id")]
        public string ParentPostId { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("created_time")]
        public string EpochCreatedTime { get; set; }

        [JsonProperty("view_time_position")]
        public string ViewTimePosition { get; set; }

        [JsonProperty("type")]
        public PostType PostType { get; set; }

        [JsonProperty("attachment")]
        public PostAttachment Attachment { get; set; }

        [JsonProperty("comments")]
        public PostComments Comments { get; set; }

        /// <summary>
        /// The photos among the attachment's media.
        /// </summary>
        [JsonIgnore]
        public IList<PostMedia> Photos
        {
            // Null, not empty, when there is no attachment or no media. Each read builds a new
            // list holding the same PostMedia objects, so sizes set on those items remain on them.
            get { return this.Attachment?.Media?.Where(m => m.Type == "photo").ToList(); }
        }

        public static string FieldList()
        {
            return "post_id, actor_id, target_id, tagged_ids, with_tags, place, parent_post_id, message, description, created_time, view_time_position, type, attachment, comments";
        }

        /// <summary>
        /// The stream type decides where it names a kind of story; any other post is shown by the
        /// kind of its first attached media, then as a status or as text.
        /// </summary>
        public PostDisplayType GetDisplayType()
        {
            // Type codes with a fixed story kind win whatever the media are, so a CheckIn with a
            // photo still shows as Check_in.
            switch (this.PostType)
            {
                case PostType.CheckIn:
                    return PostDisplayType.Check_in;
                case PostType.VideoPosted:
                    return PostDisplayType.Video;
                case PostType.LinkPosted:
                    return PostDisplayType.LinkShare;
                case PostType.ProfilePictureChanged:
                case PostType.CoverPhotoChanged:
                    return PostDisplayType.ProfileUpdate;
                case PostType.PhotosPosted:
                case PostType.TaggedInPhoto:
                    // An album attachment shows as PhotoAlbum; any other attachment, or none,
                    // shows as Photo.
                    return this.Attachment?.FbObjectType == "album" ? PostDisplayType.PhotoAlbum : PostDisplayType.Photo;
            }

            // Only the first media item counts, so a link followed by a photo gives AttachedLink;
            // other types or no media fall through.
            switch (this.Attachment?.Media?.FirstOrDefault()?.Type)
            {
                case "photo":
                    return PostDisplayType.Photo;
                case "video":
                    return PostDisplayType.Video;
                case "link":
                    return PostDisplayType.AttachedLink;
            }

            // A status update without matching media shows as Status even when its message is
            // empty.
            if (this.PostType == PostType.StatusUpdate)
            {
                return PostDisplayType.Status;
            }

            // A whitespace-only or missing message and description give Unknown; text in either
            // gives Text.
            return string.IsNullOrWhiteSpace(this.Message) && string.IsNullOrWhiteSpace(this.Description) ? PostDisplayType.Unknown : PostDisplayType.Text;
        }
    }
}
