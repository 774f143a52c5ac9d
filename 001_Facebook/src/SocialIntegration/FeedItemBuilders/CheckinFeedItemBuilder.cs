/*
 * Builds a check-in feed item: photo-style content from the post, plus two place thumbnails when a
 * place is given. Both thumbnails link to the place's protocol link. One shows the place's big
 * picture; the other is a 250 by 250 map image built from the place's latitude and longitude.
 */
namespace Facebook.SocialIntegration.FeedItemBuilders
{
    using System;
    using Facebook.Core.Protocol;
    using Facebook.Core.Utilities;
    using Facebook.Data.Models;
    using Windows.ApplicationModel.SocialInfo;

    internal class CheckinFeedItemBuilder : PhotoFeedItemBuilder
    {
        public CheckinFeedItemBuilder(Post post, Profile author, Place place)
            : base(post, author)
        {
            this.Place = place;
        }

        protected Place Place { get; private set; }

        public override void BuildContent()
        {
            base.BuildContent();

            // With a null place, only the photo content is produced.
            if (this.Place != null)
            {
                Uri targetUri = ProtocolLinkBuilder.BuildProtocolLinkPlace(this.Place.ModelIdentifier.Value);

                SocialItemThumbnail thumbnailMap = new SocialItemThumbnail
                {
                    ImageUri = MappingUriBuilder.BuildMapUri(this.Place.Latitude, this.Place.Longitude, 250, 250, true),
                    TargetUri = targetUri
                };

                SocialItemThumbnail thumbnailMedia = new SocialItemThumbnail
                {
                    ImageUri = new Uri(this.Place.PicBig),
                    TargetUri = targetUri
                };

                // Added after any post photos, with the place picture first and the map second.
                this.SocialContent.Thumbnails.Add(thumbnailMedia);
                this.SocialContent.Thumbnails.Add(thumbnailMap);
            }
        }
    }
}
