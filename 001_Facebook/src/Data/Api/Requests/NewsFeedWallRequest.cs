/*
 * Builds a single multi-query request for one user's or friend's wall-style feeds. The constructor
 * passes the FbId value as the user id to GetFeed, which chooses the main "Feed" query by feed
 * type (and, for UserFriends, by post filter), then adds sub-queries that read "#Feed" for names,
 * places, attached photos, events, with-tagged users and friend requests, plus the user's own
 * profile row. As in the user feed request, the list becomes a key-to-type map plus a URL-encoded
 * JSON object of queries sent as the q form field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Core;
using Facebook.Data.Api.FQL;
using System.Net;
using Facebook.Data.Api.Json;
using Facebook.Data.Models;

namespace Facebook.Data.Api.Requests
{
    internal class NewsFeedWallRequest : RestUpdateBase<NewsFeedResponse>
    {
        /// <summary>
        /// Gets a feed of the specified type for the given FacebookId
        /// </summary>
        public NewsFeedWallRequest(ApiCore apiBase, FbId facebookId, string token
            , FeedLoadDirection requestDirection, double scaleFactor, FeedType feedType
            , int rowLimit, PostFilter postFilter = PostFilter.None)
        {
            // Passing true always adds the scaled profile picture query; postFilter matters only
            // for the UserFriends feed type.
            List<MultiQueryInfo> newsFeedSubQueries = GetFeed(feedType, facebookId.Value, rowLimit, token, requestDirection, postFilter, scaleFactor, true);

            ResponseTypes = newsFeedSubQueries.ToDictionary(q => q.Key, q => q.Type);
            string multiQueryStatement = JSONHelper.ConvertToJSONAssociativeArray(newsFeedSubQueries.ToDictionary(q => q.Key, q => q.Query));
            this.SetBody("q=" + WebUtility.UrlEncode(multiQueryStatement));

            Query = apiBase.CreateFQLUriForSendingInBody();
        }

        /// <summary>
        /// Returns the Feed query first, then its dependent sub-queries, with the picture query
        /// last when includeHighResImages is true.
        /// </summary>
        private static List<MultiQueryInfo> GetFeed(FeedType feedType, string userId, int rowLimit, string token, 
            FeedLoadDirection requestDirection, PostFilter postFilter, double scaleFactor = 1, bool includeHighResImages = true)
        {
            string feedQuery;

            // Get the wall and query for the users profile pics
            switch (feedType)
            {
                case FeedType.SingleFriendWall:
                    // The filter key is userId with an "fl_" prefix, quoted: for userId 123 the
                    // clause reads filter_key = "fl_123".
                    feedQuery = string.Format("SELECT {0} FROM stream WHERE filter_key = \"{1}\" AND is_hidden = 0 {2}",
                        Post.FieldList(), 
                        "fl_" + userId,
                        FeedCondition.GetViewTimePositionCondition(token, requestDirection, rowLimit));
                    break;
                case FeedType.NotificationsFeed:
                    // Notifications page on update time rather than creation time, and unlike
                    // UserWall this case does not require is_published.
                    feedQuery = string.Format("SELECT {0} FROM stream WHERE source_id = {1} AND is_hidden = 0 {2}",
                        Post.FieldList(), userId, FeedCondition.GetUpdatedDateCondition(token, requestDirection, rowLimit));
                    break;
                case FeedType.UserWall:
                    feedQuery = string.Format("SELECT {0} FROM stream WHERE source_id = {1} AND is_published = 1 AND is_hidden = 0 {2}",
                        Post.FieldList(), userId, FeedCondition.GetCreatedDateCondition(token, requestDirection, rowLimit));
                    break;
                case FeedType.UserFriends:
                {
                    switch(postFilter)
                    {
                        case PostFilter.FriendPosts:
                            // FriendPosts keeps posts on the user's wall whose actor is the user;
                            // placeholders {1} and {3} both receive userId.
                            feedQuery = string.Format("SELECT {0} FROM stream WHERE source_id = {1} AND actor_id == {3} AND is_published = 1 AND is_hidden = 0 {2}",
                                Post.FieldList(), userId, FeedCondition.GetCreatedDateCondition(token, requestDirection, rowLimit), userId);
                            break;
                        case PostFilter.PostsByFriends:
                            // PostsByFriends keeps the opposite set: posts on the user's wall made
                            // by anyone else.
                            feedQuery = string.Format("SELECT {0} FROM stream WHERE source_id = {1} AND actor_id != {3} AND is_published = 1 AND is_hidden = 0 {2}",
                                Post.FieldList(), userId, FeedCondition.GetCreatedDateCondition(token, requestDirection, rowLimit), userId);
                            break;
                        default:
                            // Any other filter, including None, takes every published post on the
                            // wall, the same text as UserWall.
                            feedQuery = string.Format("SELECT {0} FROM stream WHERE source_id = {1} AND is_published = 1 AND is_hidden = 0 {2}",
                                Post.FieldList(), userId, FeedCondition.GetCreatedDateCondition(token, requestDirection, rowLimit));
                            break;
                    }
                    break;
                }
                case FeedType.NotificationsDashboard:
                    // The dashboard has no paging condition: token and direction are ignored and
                    // it returns the newest rowLimit posts the user made on their own wall that
                    // have a message or description.
                    feedQuery = string.Format("SELECT {0} FROM stream WHERE source_id = {1} AND actor_id = {1} AND is_published = 1 AND is_hidden = 0 AND (message OR description) ORDER BY created_time DESC LIMIT {2}",
                        Post.FieldList(), userId, rowLimit);
                    break;
                default:
                    // Every other feed type falls back to the user's news feed paged by created
                    // date, instead of throwing as the user feed request does.
                    feedQuery = string.Format("SELECT {0} FROM stream WHERE filter_key in (SELECT filter_key FROM stream_filter WHERE uid = {1} and type = 'newsfeed') AND is_hidden = 0 {2}",
                        Post.FieldList(), userId, FeedCondition.GetCreatedDateCondition(token, requestDirection, rowLimit));
                    break;
            }

            // Build the update req
            var feedSubQuery = new MultiQueryInfo { Key = "Feed", Query = feedQuery, Type = typeof(List<Post>) };
            var subQueryUsers   = FqlQueries.GetProfileNameSubquery("UserNames",   "actor_id",      feedSubQuery);
            var subQueryTargets = FqlQueries.GetProfileNameSubquery("TargetNames", "target_id",     feedSubQuery);
            var subQueryTagged  = FqlQueries.GetProfileNameSubquery("TaggedUsers", "tagged_ids",    feedSubQuery);
            var subQueryPlace   = FqlQueries.GetPlaceSubQuery      ("Place",       "place",         feedSubQuery);

            // This profile lookup uses userId directly and does not depend on the Feed result.
            var subQueryUserProfile = GetUserProfileSubquery(userId, "#Feed");
            var subQueryEvents = GetEvent("event", "#Feed");

            var subQueryWithUsers = NewsFeedUserRequest.GetUserNameSubquery("with_tags", "#Feed");
            // Reuses the user feed request's builders; the friend request query reads
            // "#WithUsers", which the "WithUsers" entry below supplies.
            var withUserFriendRequests = NewsFeedUserRequest.GetAssociatedFriendRequests("WithUsers");

            // Get the profile pic image info for attached images and nearest profile pics
            List<MultiQueryInfo> multiQueryInfo = new List<MultiQueryInfo> { feedSubQuery, subQueryUsers, subQueryTargets, subQueryTagged, subQueryPlace };
            multiQueryInfo.Add(new MultiQueryInfo { Key = "UserProfile", Query=subQueryUserProfile, Type = typeof(List<User>) });
            multiQueryInfo.Add(new MultiQueryInfo { Key = "Images", Query = GetImagesRequestHelper.GetImages("#Feed"), Type = typeof(List<PhotoSource>) });
            multiQueryInfo.Add(new MultiQueryInfo { Key = "Event", Query = subQueryEvents, Type = typeof(List<EventInFeed>) });
            multiQueryInfo.Add(new MultiQueryInfo { Key = "WithUsers", Query = subQueryWithUsers, Type = typeof(List<User>) });
            multiQueryInfo.Add(new MultiQueryInfo { Key = "WithUserFriendRequests", Query = withUserFriendRequests, Type = typeof(List<FriendRequest>) });
            // The picture query takes ids from the actor, target and tagged fields of the feed
            // posts, at 60 and 120 pixels times scaleFactor.
            if (includeHighResImages)
            {
                var fields = new List<string>() { { "actor_id" }, { "target_id" }, { "tagged_ids" } };
                var imageInfoRequest = NearestProfilePictureRequestHelper.GetNearestProfilePicture(fields, "#Feed", scaleFactor);
                multiQueryInfo.Add(new MultiQueryInfo { Key = "NearestProfilePicture", Query = imageInfoRequest, Type = typeof(List<ProfilePictureSource>) });
            }

            return multiQueryInfo;

        }

        private static string GetUserProfileSubquery(string userId, string queryName)
        {
            // Selects User fields for the one user whose uid equals userId.
            return string.Format("select {1} from user where uid={0}", userId, User.FieldList());
        }

        /// <summary>
        /// Query to get the posts that have events in them
        /// </summary>
        private static string GetEvent(string field, string queryName)
        {
            // Same event lookup as the user feed request: events whose eid matches an event-type
            // attachment in the named result.
            return string.Format("SELECT {1} from event where eid IN (SELECT attachment.fb_object_id from {0} WHERE attachment.fb_object_type == 'event')", queryName, EventInFeed.FieldList());
        }
    }
}
