/*
 * Builds a single multi-query request for the signed-in user's most recent feed, home feed or a
 * friend-list feed. GetFeed picks the main "Feed" query by feed type, then adds sub-queries that
 * read its results through "#Feed": names of actors, targets and tagged users, places, with-tagged
 * users and friend requests sent to them, events, attached photos and, optionally, scaled profile
 * pictures. The constructor turns that list into a key-to-type map and a URL-encoded JSON object
 * of key-to-query text that is posted in the body.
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
    internal class NewsFeedUserRequest : RestUpdateBase<NewsFeedResponse>
    {
        /// <summary>
        /// Gets a feed of the specified type for the given FacebookId
        /// </summary>
        public NewsFeedUserRequest(ApiCore apiBase, string userId, string token, FeedLoadDirection requestDirection, double scaleFactor, FeedType feedType, int rowLimit)
        {
            // scaleFactor is forwarded only to size the profile picture query, and passing true
            // always adds that query here.
            List<MultiQueryInfo> newsFeedSubQueries = GetFeed(feedType, userId, rowLimit, token, requestDirection, scaleFactor, true);

            // Both dictionaries are keyed by sub-query key, so every sub-query needs a distinct
            // key or ToDictionary throws.
            ResponseTypes = newsFeedSubQueries.ToDictionary(q => q.Key, q => q.Type);
            string multiQueryStatement = JSONHelper.ConvertToJSONAssociativeArray(newsFeedSubQueries.ToDictionary(q => q.Key, q => q.Query));
            // The whole multi-query travels as the form field q, so the JSON text is URL-encoded
            // to survive as a form value.
            this.SetBody("q=" + WebUtility.UrlEncode(multiQueryStatement));

            Query = apiBase.CreateFQLUriForSendingInBody();
        }

        /// <summary>
        /// Returns the recipients, among the users of the named result, of friend requests the
        /// current user sent; the "#" prefix is added here, so callers pass the bare key, as
        /// GetFeed does with "WithUsers".
        /// </summary>
        public static string GetAssociatedFriendRequests(string tagQuery)
        {
            return string.Format("select uid_to from friend_request where uid_to in (select uid from #{0}) and uid_from = me()"
                , tagQuery);
        }

        /// <summary>
        /// Unlike GetAssociatedFriendRequests, the caller supplies any "#" prefix in queryName; the
        /// text selects User fields for every uid listed in that field of the named result.
        /// </summary>
        public static string GetUserNameSubquery(string field, string queryName)
        {
            return string.Format("SELECT {2} from user where uid in (SELECT {0} from {1})", field, queryName, User.FieldList());
        }

        /// <summary>
        /// The MostRecent and HomeFeed cases page on view-time position, and FriendList pages on
        /// created date. Any other feed type throws.
        /// </summary>
        private static List<MultiQueryInfo> GetFeed(FeedType feedType, string sourceId, int rowLimit, string token, 
            FeedLoadDirection requestDirection, double scaleFactor = 1, bool getHigherResImages = true)
        {
            string feedQuery;
            string myFeedListId = sourceId;

            switch (feedType)
            {
                case FeedType.MostRecent:
                    feedQuery = string.Format("SELECT {0} FROM stream WHERE filter_key in (SELECT filter_key FROM stream_filter WHERE uid = me() and type = 'most_recent')  AND is_hidden = 0 {1}",
                        Post.FieldList(), FeedCondition.GetViewTimePositionCondition(token, requestDirection, rowLimit));
                    break;
                case FeedType.FriendList:
                    // myFeedListId is the sourceId passed in, used as the friend list id;
                    // source_id = actor_id keeps only posts whose author is also the stream they
                    // appear on.
                    feedQuery = string.Format("SELECT {0} FROM stream WHERE source_id in (SELECT uid FROM friendlist_member WHERE flid={1}) and source_id = actor_id {2}",
                                            Post.FieldList(), myFeedListId, FeedCondition.GetCreatedDateCondition(token, requestDirection, rowLimit));
                    break;
                case FeedType.HomeFeed:
                    feedQuery = string.Format("SELECT {0} FROM stream WHERE filter_key in (SELECT filter_key FROM stream_filter WHERE uid = me() and type = 'newsfeed') AND is_hidden = 0 {1}",
                        Post.FieldList(), FeedCondition.GetViewTimePositionCondition(token, requestDirection, rowLimit));
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Feed type specified is not one that this request class knows how to handle");
            }            

            // Build the update req
            var feedSubQuery    = new MultiQueryInfo {Key = "Feed", Query = feedQuery,      Type = typeof(List<Post>)};
            // These profile and place sub-queries are built from feedSubQuery by FqlQueries, so
            // the Feed entry has to exist first.
            var subQueryUsers   = FqlQueries.GetProfileNameSubquery("UserNames",   "actor_id",      feedSubQuery);
            var subQueryTargets = FqlQueries.GetProfileNameSubquery("TargetNames", "target_id",     feedSubQuery);
            var subQueryTagged  = FqlQueries.GetProfileNameSubquery("TaggedUsers", "tagged_ids",    feedSubQuery);
            var subQueryPlace   = FqlQueries.GetPlaceSubQuery      ("Place",       "place",         feedSubQuery);

            var subQueryWithUsers = GetUserNameSubquery("with_tags", "#Feed");
            // This reads the "WithUsers" result, so it relies on a sub-query with exactly that key
            // being added below.
            var withUserFriendRequests = GetAssociatedFriendRequests("WithUsers");

            var subQueryEvents = GetEvent("event", "#Feed");

            // Get the profile pic image info for attached images and nearest profile pics
            List<MultiQueryInfo> multiQueryInfo = new List<MultiQueryInfo> { feedSubQuery, subQueryUsers, subQueryTargets, subQueryTagged, subQueryPlace };
            multiQueryInfo.Add(new MultiQueryInfo { Key = "WithUsers", Query = subQueryWithUsers, Type = typeof(List<User>) });
            multiQueryInfo.Add(new MultiQueryInfo { Key = "WithUserFriendRequests", Query = withUserFriendRequests, Type = typeof(List<FriendRequest>) });
            multiQueryInfo.Add(new MultiQueryInfo { Key = "Event", Query = subQueryEvents, Type = typeof(List<EventInFeed>) });
            multiQueryInfo.Add(new MultiQueryInfo { Key = "Images", Query = GetImagesRequestHelper.GetImages("#Feed"), Type = typeof(List<PhotoSource>) });
            // Three id fields are checked, so the picture query covers authors, targets and tagged
            // users of the feed posts.
            if (getHigherResImages)
            {
                var fields = new List<string>() { { "actor_id" }, { "target_id" }, { "tagged_ids" } };
                var imageInfoRequest = NearestProfilePictureRequestHelper.GetNearestProfilePicture(fields, "#Feed", scaleFactor);
                multiQueryInfo.Add(new MultiQueryInfo { Key = "NearestProfilePicture", Query = imageInfoRequest, Type = typeof(List<ProfilePictureSource>) });
            }
            return multiQueryInfo;
        }

        /// <summary>
        /// Query to get the posts that have events in them
        /// </summary>
        private static string GetEvent(string field, string queryName)
        {
            // Selects events whose eid matches an attachment of type event in the named result,
            // e.g. #Feed.
            return string.Format("SELECT {1} from event where eid IN (SELECT attachment.fb_object_id from {0} WHERE attachment.fb_object_type == 'event')", queryName, EventInFeed.FieldList());
        }
    }
}
