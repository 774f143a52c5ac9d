using System.Linq;
using System.Threading.Tasks;
using Facebook.Core;
using Facebook.Core.Analytics;
using Facebook.Data;
using Facebook.Data.Api;
using Facebook.Data.Api.FQL;
using Facebook.Data.Api.Requests;
using Facebook.Data.Models;

namespace Facebook.SocialIntegration
{
    /// <summary>
    /// Social Integration API Wrapper
    /// </summary>
    internal class SocialIntegrationApi : ApiCore
    {
        /// <summary>
        /// Rows to load in a particular request
        /// </summary>
        internal const int RowLimit = 10;

        private readonly RestApiLite restApiLite;
        private readonly ICurrentUser currentUser;

        /// <summary>
        /// Initializes a new instance of the <see cref="SocialIntegrationApi"/> class.
        /// </summary>
        /// <param name="restApiLite">The Rest API wrapper class for calling social media platforms</param>
        /// <param name="currentUser">Current user connected to the feed associated with this API</param>
        public SocialIntegrationApi(RestApiLite restApiLite, ICurrentUser currentUser)
            : base(currentUser)
        {
            this.restApiLite = restApiLite;
            this.currentUser = currentUser;
        }

        /// <summary>
        /// Get most recent news for the user across social media platforms
        /// </summary>
        /// <param name="token">Token used for the non-cursor end of the feed.</param>
        /// <param name="requestDirection">The request direction. Forward for paging tailing, back for paging head</param>
        /// <param name="scaleFactor">The recommended image scale factor.</param>
        /// <returns>A page of news</returns>
        public async Task<ApiResponse<NewsFeedResponse>> GetMostRecentFeed(string token, FeedLoadDirection requestDirection, double scaleFactor = 1.0)
        {
            // Each page asks for at most RowLimit items for the current user's most recent feed;
            // the token and direction pick which end of the feed is extended.
            NewsFeedUserRequest request = new NewsFeedUserRequest(this, this.currentUser.UserSettings.UserId, token, requestDirection, scaleFactor, FeedType.MostRecent, RowLimit);
            ApiResponse<NewsFeedResponse> result = await this.restApiLite.Post(request, string.Empty).ConfigureAwait(false);

            if (result != null)
            {
                if (result.Response != null)
                {
                    // A response with a null or empty feed is still returned to the caller; it is
                    // only counted in analytics.
                    if (result.Response.Feed == null || result.Response.Feed.Count == 0)
                    {
                        Analytics.MostRecentFeedReturnedZeroItems();
                    }
                }
            }

            // A null result is reported with an empty message because there is no exception to
            // read.
            if (result == null || !result.HasResponse)
            {
                // This assumes a non-null result without a response always carries an Exception.
                Analytics.MostRecentFeedFbApiError(result != null ? result.Exception.Message : string.Empty);
            }

            return result;
        }

        /// <summary>
        /// Gets user wall feed.
        /// </summary>
        /// <param name="userId">The user id</param>
        /// <param name="token">Token used for the non-cursor end of the feed.</param>
        /// <param name="requestDirection">The request direction. Forward for paging tailing, back for paging head</param>
        /// <param name="scaleFactor">The recommended image scale factor.</param>
        /// <returns>A page of wall news for a user</returns>
        public async Task<ApiResponse<NewsFeedResponse>> GetUserWallFeed(
            FbId userId,
            string token,
            FeedLoadDirection requestDirection,
            double scaleFactor = 1.0)
        {
            // Uses the default post filter and the same RowLimit page size as the most recent
            // feed.
            var request = new NewsFeedWallRequest(this, userId, token, requestDirection, scaleFactor, FeedType.UserWall, RowLimit, PostFilter.None);
            ApiResponse<NewsFeedResponse> result = await this.restApiLite.Post<NewsFeedResponse>(request).ConfigureAwait(false);

            if (result != null)
            {
                if (result.Response != null)
                {
                    if (result.Response.Feed == null || result.Response.Feed.Count == 0)
                    {
                        // Wall feed results are reported through the most recent feed analytics
                        // events.
                        Analytics.MostRecentFeedReturnedZeroItems();
                    }
                }
            }

            if (result == null || !result.HasResponse)
            {
                Analytics.MostRecentFeedFbApiError(result != null ? result.Exception.Message : string.Empty);
            }

            return result;
        }

        /// <summary>
        /// Get lastest status of the user.
        /// Since we have to get this information from a feed, this API is very hacky. Caller should be prepared for a delayed response and be careful not to place this on UI thread.
        /// </summary>
        /// <param name="userId">The user id</param>
        /// <returns>Latest instance of a user status</returns>
        public async Task<ApiResponse<UserStatus>> GetUserStatus(FbId userId)
        {
            var request = new UserStatusRequest(this, userId);
            // The result is read below without a null check, so a null from Get would throw here.
            ApiResponse<UserStatusResponse> result = await this.restApiLite.Get(request).ConfigureAwait(false);

            UserStatus status = null;

            // We should only have one return value but we'll defensively only return 1 else return null.
            if (result.HasResponse && result.Response.Data != null && result.Response.Data.Count > 0)
            {
                // Only the first entry is used; any further entries are dropped.
                status = result.Response.Data.FirstOrDefault();
            }
            else
            {
                return null;
            }

            // Status code, etag and exception are copied from the original response so callers see
            // the same request outcome.
            return new ApiResponse<UserStatus>(status, result.Exception, result.StatusCode, result.Etag);
        }
    }
}
