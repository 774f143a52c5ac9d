/*
 * Turns a post with a link attachment into a photo-style social feed item and adds the link's
 * details as secondary content. After the photo builder has filled the primary content and photo
 * thumbnails, the attachment's name, description and href fill the secondary block. One more
 * thumbnail, showing the attachment's largest media image, links to the same href.
 */
namespace Facebook.SocialIntegration.FeedItemBuilders
{
    using System;
    using Facebook.Data.Models;
    using Windows.ApplicationModel.SocialInfo;

    internal class AttachedLinkFeedItemBuilder : PhotoFeedItemBuilder
    {
        public AttachedLinkFeedItemBuilder(Post post, Profile author)
            : base(post, author)
        {
        }

        public override void BuildContent()
        {
            base.BuildContent();

            // Without an attachment the item stays a plain photo item.
            if (this.Post.Attachment != null)
            {
                this.SocialContent.SecondaryContent.Title = this.Post.Attachment.Name;
                this.SocialContent.SecondaryContent.Message = !string.IsNullOrEmpty(this.Post.Attachment.Description) ?
                                                                 this.Post.Attachment.Description :
                                                                 string.Empty;

                // The same Uri serves as the secondary target and the thumbnail target, so both
                // open the link.
                Uri uri = new Uri(this.Post.Attachment.HRef);
                this.SocialContent.SecondaryContent.TargetUri = uri;

                SocialItemThumbnail thumbnailAttachment = new SocialItemThumbnail
                {
                    ImageUri = this.Post.Attachment.LargestMediaSourceUri,
                    TargetUri = uri
                };

                // Appended after any photo thumbnails the base added, so it comes last in the
                // list.
                this.SocialContent.Thumbnails.Add(thumbnailAttachment);
            }
        }
    }
}
