/*
 * Adds the post's own text to the base item. The description becomes the title, the message
 * becomes the body, and the primary content links to the post. When both are blank, the author's
 * name is used as the title, which keeps IsValid true as long as the author has a non-blank name.
 */
namespace Facebook.SocialIntegration.FeedItemBuilders
{
    using Facebook.Data.Models;

    internal class TextFeedItemBuilder : BaseFeedItemBuilder
    {
        public TextFeedItemBuilder(Post post, Profile author)
            : base(post, author)
        {
        }

        public override void BuildContent()
        {
            base.BuildContent();

            this.SocialContent.PrimaryContent.Title = this.Post.Description;
            this.SocialContent.PrimaryContent.Message = this.Post.Message;
            this.SocialContent.PrimaryContent.TargetUri = this.PostTarget;

            if (string.IsNullOrWhiteSpace(this.SocialContent.PrimaryContent.Title)
               && string.IsNullOrWhiteSpace(this.SocialContent.PrimaryContent.Message))
            {
                this.SocialContent.PrimaryContent.Title = this.Author.Name;
            }
        }
    }
}
