using System;

namespace Facebook.Core.Protocol
{
    /// <summary>
    /// Builds links in the app's own protocol, which open the app at a post, a profile, a place or a
    /// photo.
    /// </summary>
    internal static class ProtocolLinkBuilder
    {
        private const string Scheme = "fb://";

        public static Uri BuildProtocolLinkPostDetail(string postId)
        {
            return Build("post/" + Uri.EscapeDataString(postId));
        }

        public static Uri BuildProtocolLinkProfile(string profileId, string profileType)
        {
            return Build("profile/" + Uri.EscapeDataString(profileId) + "?type=" + Uri.EscapeDataString(profileType));
        }

        public static Uri BuildProtocolLinkPlace(string placeId)
        {
            return Build("place/" + Uri.EscapeDataString(placeId));
        }

        public static Uri BuildProtocolLinkPhoto(string postId, string photoId)
        {
            return Build("photo/" + Uri.EscapeDataString(photoId) + "?post=" + Uri.EscapeDataString(postId));
        }

        private static Uri Build(string path)
        {
            return new Uri(Scheme + path);
        }
    }
}
