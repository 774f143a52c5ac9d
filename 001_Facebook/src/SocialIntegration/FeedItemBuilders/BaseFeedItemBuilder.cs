/*
 * Common first step of the feed item builders: creates a new SocialFeedItem and fills its id,
 * timestamp, author, target link and comment badge from a Post and its author Profile. The
 * builders shown here that override BuildContent either call this version first and then add to
 * SocialContent, or replace it entirely. PostTarget is set here so subclasses can reuse it.
 * IsValid is meant to be read after building.
 */
namespace Facebook.SocialIntegration.FeedItemBuilders
{
    using System;
    using Facebook.Core.Helpers;
    using Facebook.Core.Protocol;
    using Facebook.Data.Models;
    using Windows.ApplicationModel.SocialInfo;

    internal class BaseFeedItemBuilder : IFeedItemBuilder
    {
        protected const string DefaultTargetUri = "http://facebook.com";

        public BaseFeedItemBuilder(Post post, Profile author)
        {
            this.Post = post;
            this.Author = author;
        }

        public SocialFeedItem SocialContent { get; set; }

        /// <summary>
        /// True only once BuildContent has produced an item whose primary content has a non-blank
        /// message or title. The base build sets neither, so a subclass has to fill one of them.
        /// </summary>
        public virtual bool IsValid
        {
            get { return this.SocialContent != null && (!string.IsNullOrWhiteSpace(this.SocialContent.PrimaryContent.Message) || !string.IsNullOrWhiteSpace(this.SocialContent.PrimaryContent.Title)); }
        }

        protected Post Post { get; private set; }

        protected Profile Author { get; private set; }

        protected Uri PostTarget { get; private set; }

        public virtual void BuildContent()
        {
            this.SocialContent = new SocialFeedItem();

            // Shared posts point at their parent: the post-detail link uses ParentPostId when it
            // is present, and the post's own id otherwise.
            string parentPostId = string.IsNullOrEmpty(this.Post.ParentPostId) ? this.Post.ModelIdentifier.Value : this.Post.ParentPostId;

            this.PostTarget = ProtocolLinkBuilder.BuildProtocolLinkPostDetail(parentPostId);
            // The author's ProfileType enum name is lower-cased before it goes into the profile
            // link.
            Uri authorTarget = ProtocolLinkBuilder.BuildProtocolLinkProfile(this.Author.ModelIdentifier.Value, this.Author.ProfileType.ToString().ToLower());

            this.SocialContent.RemoteId = this.Post.ModelIdentifier.Value;
            // The post stores its creation time as a Unix epoch value, which is converted here.
            this.SocialContent.Timestamp = DateHelper.ConvertUnixEpochToDateTime(this.Post.EpochCreatedTime);
            this.SocialContent.Author.RemoteId = this.Author.ModelIdentifier.Value;
            this.SocialContent.Author.DisplayName = this.Author.Name;
            this.SocialContent.Author.TargetUri = authorTarget;
            this.SocialContent.TargetUri = this.PostTarget;
            // The badge shows the comment count only when there is at least one comment. With zero
            // comments it is hidden and the count is set to 0.
            this.SocialContent.BadgeStyle = this.Post.Comments.Count > 0 ? SocialItemBadgeStyle.VisibleWithCount : SocialItemBadgeStyle.Hidden;
            this.SocialContent.BadgeCountValue = this.Post.Comments.Count;
        }
    }
}
