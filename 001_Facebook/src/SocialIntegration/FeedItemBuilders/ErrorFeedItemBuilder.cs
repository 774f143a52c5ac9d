/*
 * Builds a placeholder feed item that reports an exception in place of a post. It passes a null
 * Profile to the base and fills every field by hand. The item uses the owner id, the given author
 * name and the current UTC time. Its message combines the exception text with whatever post
 * details are available.
 */
namespace Facebook.SocialIntegration.FeedItemBuilders
{
    using System;
    using System.Text;
    using Facebook.Data.Models;
    using Windows.ApplicationModel.SocialInfo;

    internal class ErrorFeedItemBuilder : BaseFeedItemBuilder
    {
        private readonly string authorName;
        private readonly Exception exception;
        private readonly string ownerId;

        /// <summary>
        /// The base receives a null author, so this class must not call base.BuildContent, which
        /// reads Author.
        /// </summary>
        public ErrorFeedItemBuilder(Post post, string authorName, Exception exception, string ownerId)
            : base(post, null)
        {
            this.exception = exception;
            this.ownerId = ownerId;
            this.authorName = authorName;
        }

        /// <summary>
        /// Replaces the base build rather than extending it.
        /// </summary>
        public override void BuildContent()
        {
            this.SocialContent = new SocialFeedItem();
            // The owner id serves as both the item id and the author id.
            this.SocialContent.RemoteId = this.ownerId;
            this.SocialContent.Timestamp = DateTime.UtcNow;
            this.SocialContent.Author.RemoteId = this.ownerId;
            this.SocialContent.Author.DisplayName = this.authorName;
            this.SocialContent.BadgeStyle = SocialItemBadgeStyle.Hidden;
            this.SocialContent.BadgeCountValue = 0;
            this.SocialContent.PrimaryContent.Title = "Alpha problem, please screen grab and report";

            // The message lines are the exception message, then either "Post is null" or the post
            // id, its type name and the first non-null of message or description.
            StringBuilder message = new StringBuilder();
            message.AppendLine(this.exception.Message);

            if (this.Post == null)
            {
                message.AppendLine("Post is null");
            }
            else
            {
                message.AppendLine(this.Post.ModelIdentifier.Value);
                // The "G" format writes the enum value's name.
                message.AppendLine(this.Post.PostType.ToString("G"));
                message.AppendLine(this.Post.Message ?? this.Post.Description ?? string.Empty);
            }

            this.SocialContent.PrimaryContent.Message = message.ToString();
            // Both targets use a fixed site link, since there may be no post to open.
            this.SocialContent.PrimaryContent.TargetUri = new Uri("http://www.facebook.com");
            this.SocialContent.TargetUri = new Uri("http://www.facebook.com");
        }
    }
}
