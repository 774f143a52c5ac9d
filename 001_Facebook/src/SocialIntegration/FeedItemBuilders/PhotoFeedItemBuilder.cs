/*
 * Builds a photo-style feed item on top of the text builder and adds up to three thumbnails from
 * the post's photos. Each thumbnail links to a photo protocol link built from the parent post id
 * (or the post's own id) and the photo id. When a photo carries several sizes, the one with the
 * largest area is used. Otherwise the photo's single source and size are used.
 */
namespace Facebook.SocialIntegration.FeedItemBuilders
{
    using System;
    using System.Linq;
    using Facebook.Core.Protocol;
    using Facebook.Data.Models;
    using Windows.ApplicationModel.SocialInfo;
    using Windows.Graphics.Imaging;

    internal class PhotoFeedItemBuilder : TextFeedItemBuilder
    {
        private const int MaxThumbnails = 3;

        public PhotoFeedItemBuilder(Post post, Profile author)
            : base(post, author)
        {
        }

        public override void BuildContent()
        {
            base.BuildContent();

            // The style is set even when the post has no photos, so every builder derived from
            // this one produces photo-styled items.
            this.SocialContent.Style = SocialFeedItemStyle.Photo;

            if (this.Post.Photos != null)
            {
                string parentPostId = string.IsNullOrEmpty(this.Post.ParentPostId) ? this.Post.ModelIdentifier.Value : this.Post.ParentPostId;

                // Take(MaxThumbnails) drops the fourth and later photos; when there are fewer than
                // three, all are used.
                foreach (PostMedia thumbnail in this.Post.Photos.Take(MaxThumbnails))
                {
                    Uri targetUri = ProtocolLinkBuilder.BuildProtocolLinkPhoto(parentPostId, thumbnail.ModelIdentifier.Value);

                    if (thumbnail.MultiSizeSource != null)
                    {
                        // The largest area wins. For example, sizes 130x130 (area 16900) and
                        // 720x480 (area 345600) select 720x480. On a tie, the first in the
                        // original order is kept, because OrderByDescending is a stable sort.
                        PhotoSource source = thumbnail.MultiSizeSource.OrderByDescending(s => s.Height * s.Width).FirstOrDefault();

                        // Height and width are cast to uint to fill the BitmapSize.
                        SocialItemThumbnail socialItemThumbnail = new SocialItemThumbnail
                        {
                            ImageUri = new Uri(source.Source),
                            TargetUri = targetUri,
                            BitmapSize = new BitmapSize { Height = (uint)source.Height, Width = (uint)source.Width }
                        };

                        this.SocialContent.Thumbnails.Add(socialItemThumbnail);
                    }
                    else
                    {
                        SocialItemThumbnail socialItemThumbnail = new SocialItemThumbnail
                        {
                            ImageUri = thumbnail.Source,
                            TargetUri = targetUri,
                            BitmapSize = new BitmapSize { Height = (uint)thumbnail.Height, Width = (uint)thumbnail.Width }
                        };

                        this.SocialContent.Thumbnails.Add(socialItemThumbnail);
                    }
                }
            }
        }
    }
}
