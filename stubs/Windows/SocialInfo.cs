// Stands in for Windows.ApplicationModel.SocialInfo and .SocialInfo.Provider of the Windows
// Runtime: the feed and dashboard items a social provider commits for the People app, kept in the
// System store (SocialFeeds, SocialDashboardItems).
namespace Windows.ApplicationModel.SocialInfo
{
    using global::System;
    using global::System.Collections.Generic;
    using Windows.Graphics.Imaging;

    public enum SocialFeedKind
    {
        HomeFeed = 0,
        ContactFeed = 1,
    }

    public enum SocialFeedUpdateMode
    {
        Append = 0,
        Replace = 1,
    }

    public enum SocialItemBadgeStyle
    {
        Hidden = 0,
        VisibleWithCount = 2,
    }

    public enum SocialFeedItemStyle
    {
        Photo = 1,
    }

    public sealed class SocialUserInfo
    {
        public string RemoteId { get; set; }

        public string DisplayName { get; set; }

        public Uri TargetUri { get; set; }
    }

    public sealed class SocialFeedContent
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public Uri TargetUri { get; set; }
    }

    public sealed class SocialItemThumbnail
    {
        public Uri ImageUri { get; set; }

        public Uri TargetUri { get; set; }

        public BitmapSize BitmapSize { get; set; }
    }

    public sealed class SocialFeedItem
    {
        public string RemoteId { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public SocialUserInfo Author { get; set; } = new SocialUserInfo();

        public SocialFeedContent PrimaryContent { get; set; } = new SocialFeedContent();

        public SocialFeedContent SecondaryContent { get; set; } = new SocialFeedContent();

        public Uri TargetUri { get; set; }

        public SocialItemBadgeStyle BadgeStyle { get; set; }

        public int BadgeCountValue { get; set; }

        public SocialFeedItemStyle Style { get; set; }

        public IList<SocialItemThumbnail> Thumbnails { get; set; } = new List<SocialItemThumbnail>();
    }
}

namespace Windows.ApplicationModel.SocialInfo.Provider
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text.Json.Serialization;
    using global::System.Threading.Tasks;

    public sealed class SocialFeedUpdater
    {
        internal const string Store = "SocialFeeds";

        internal SocialFeedUpdater(SocialFeedKind kind, SocialFeedUpdateMode mode, string ownerRemoteId)
        {
            this.Kind = kind;
            this.Mode = mode;
            this.OwnerRemoteId = ownerRemoteId;
        }

        public SocialFeedKind Kind { get; private set; }

        public SocialFeedUpdateMode Mode { get; private set; }

        public string OwnerRemoteId { get; private set; }

        public IList<SocialFeedItem> Items { get; } = new List<SocialFeedItem>();

        public static string KeyOf(SocialFeedKind kind, string ownerRemoteId)
        {
            return kind + "/" + ownerRemoteId;
        }

        /// <summary>
        /// Unlike the Windows call, which hands the items to the People app, this one rewrites the
        /// SocialFeeds store file at once and returns a completed task. Replace empties the list
        /// under the kind and owner key before adding the items, while Append adds after what is
        /// already there.
        /// </summary>
        public Task CommitAsync()
        {
            SystemStore.Update<Dictionary<string, List<SocialFeedItem>>>(Store, feeds =>
            {
                string key = KeyOf(this.Kind, this.OwnerRemoteId);
                if (this.Mode == SocialFeedUpdateMode.Replace || !feeds.ContainsKey(key))
                {
                    feeds[key] = new List<SocialFeedItem>();
                }

                feeds[key].AddRange(this.Items);
            });
            return Task.CompletedTask;
        }
    }

    public sealed class SocialDashboardItemUpdater
    {
        internal const string Store = "SocialDashboardItems";

        [JsonConstructor]
        internal SocialDashboardItemUpdater(string ownerRemoteId)
        {
            this.OwnerRemoteId = ownerRemoteId;
        }

        public string OwnerRemoteId { get; private set; }

        public SocialFeedContent Content { get; set; } = new SocialFeedContent();

        public Uri TargetUri { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// Stores this updater object itself under its owner, so a later commit for the same owner
        /// overwrites the earlier one.
        /// </summary>
        public Task CommitAsync()
        {
            SystemStore.Update<Dictionary<string, SocialDashboardItemUpdater>>(Store, items => items[this.OwnerRemoteId] = this);
            return Task.CompletedTask;
        }
    }

    public static class SocialInfoProviderManager
    {
        public static Task<SocialFeedUpdater> CreateSocialFeedUpdaterAsync(SocialFeedKind kind, SocialFeedUpdateMode mode, string ownerRemoteId)
        {
            return Task.FromResult(new SocialFeedUpdater(kind, mode, ownerRemoteId));
        }

        public static Task<SocialDashboardItemUpdater> CreateDashboardItemUpdaterAsync(string ownerRemoteId)
        {
            return Task.FromResult(new SocialDashboardItemUpdater(ownerRemoteId));
        }

        /// <summary>What the People app would show: the committed feed of one owner and kind.</summary>
        public static IList<SocialFeedItem> ReadFeed(SocialFeedKind kind, string ownerRemoteId)
        {
            SystemStore.Read<Dictionary<string, List<SocialFeedItem>>>(SocialFeedUpdater.Store).TryGetValue(SocialFeedUpdater.KeyOf(kind, ownerRemoteId), out List<SocialFeedItem> items);
            return items;
        }

        public static SocialDashboardItemUpdater ReadDashboardItem(string ownerRemoteId)
        {
            SystemStore.Read<Dictionary<string, SocialDashboardItemUpdater>>(SocialDashboardItemUpdater.Store).TryGetValue(ownerRemoteId, out SocialDashboardItemUpdater item);
            return item;
        }
    }
}

namespace Windows.Graphics.Imaging
{
    public struct BitmapSize
    {
        public uint Width { get; set; }

        public uint Height { get; set; }
    }
}
