/*
 * Contract for types that build a SocialFeedItem through BuildContent and report whether it
 * IsValid.
 */
using Facebook.Core;
using Windows.ApplicationModel.SocialInfo;

namespace Facebook.SocialIntegration.FeedItemBuilders
{
    internal interface IFeedItemBuilder
    {
        SocialFeedItem SocialContent { get; }
        bool IsValid { get; }

        void BuildContent();
    }
}
