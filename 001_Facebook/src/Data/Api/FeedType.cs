/*
 * Lists the feed kinds; no member sets a value, so they count up from 0 in the order shown.
 */
namespace Facebook.Data.Api
{
    internal enum FeedType
    {
        MostRecent,
        HomeFeed,
        FriendList,
        SingleFriendWall,
        NotificationsFeed,
        UserWall,
        UserFriends,
        NotificationsDashboard
    }
}
