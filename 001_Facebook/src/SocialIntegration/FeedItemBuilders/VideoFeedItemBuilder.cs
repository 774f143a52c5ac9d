/*
 * Builds a video feed item as a photo-style item whose secondary content describes the attached
 * video. The attachment's name and description fill the secondary block. When media is present,
 * the first media entry's video source becomes the secondary target. A thumbnail of the
 * attachment's largest media image is then added, and it links back to the post rather than to the
 * video.
 */
namespace Facebook.SocialIntegration.FeedItemBuilders
{
    using System;
    using System.Linq;
    using Facebook.Data.Models;
    using Windows.ApplicationModel.SocialInfo;

    internal class VideoFeedItemBuilder : PhotoFeedItemBuilder
    {
        public VideoFeedItemBuilder(Post post, Profile author)
            : base(post, author)
        {
        }

        public override void BuildContent()
        {
            base.BuildContent();

            if (this.Post.Attachment != null)
            {
                this.SocialContent.SecondaryContent.Title = this.Post.Attachment.Name;
                this.SocialContent.SecondaryContent.Message = !string.IsNullOrEmpty(this.Post.Attachment.Description) ?
                                                                 this.Post.Attachment.Description :
                                                                 string.Empty;

                // With an attachment but null Media, only the secondary title and message are set.
                if (this.Post.Attachment.Media != null)
                {
                    PostMedia attachmentMedia = this.Post.Attachment.Media.FirstOrDefault();

                    // An empty media list leaves the secondary target unset, yet the thumbnail
                    // below is still added.
                    if (attachmentMedia != null)
                    {
                        this.SocialContent.SecondaryContent.TargetUri = new Uri(attachmentMedia.Video.Src);
                    }

                    SocialItemThumbnail thumbnailAttachment = new SocialItemThumbnail
                    {
                        ImageUri = this.Post.Attachment.LargestMediaSourceUri,
                        TargetUri = this.PostTarget
                    };

                    this.SocialContent.Thumbnails.Add(thumbnailAttachment);
                }
            }
        }
    }
}
