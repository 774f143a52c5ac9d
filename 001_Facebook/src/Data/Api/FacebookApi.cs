/*
 * Builds Graph API calls for notifications, push channel registration, replies and plain form
 * posts, and hands them to the shared RestApiLite. Reads go through GraphRequest and Get. Writes
 * pass a flat key/value list to Post, which pairs it into a dictionary and sends a
 * GraphPostRequest. PhotosApi is built in the constructor on the same RestApiLite and user.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Data;
using Facebook.Data.Api.Requests;
using Facebook.Data.Models;
using Newtonsoft.Json.Linq;

namespace Facebook.Data.Api
{
    /// <summary>
    /// The API's parts that the data services use.
    /// </summary>
    internal class FacebookApi : ApiCore
    {
        private readonly RestApiLite restApi;

        public FacebookApi(RestApiLite restApi, ICurrentUser currentUser)
            : base(currentUser)
        {
            this.restApi = restApi;
            this.Photos = new PhotosApi(restApi, currentUser);
        }

        public PhotosApi Photos { get; private set; }

        public Task<ApiResponse<Notification>> GetNotification(string notificationId)
        {
            return this.restApi.Get(new GraphRequest<Notification>(this, notificationId, Notification.FieldList()));
        }

        public Task<ApiResponse<JObject>> RegisterPushChannel(string channelUri)
        {
            return this.Post("me/push_channels", "channel_uri", channelUri);
        }

        /// <summary>
        /// Replies to a post or a comment with a comment, or to a conversation with a message.
        /// </summary>
        public Task<ApiResponse<JObject>> Reply(string objectId, bool isConversation, string message)
        {
            // An id of "123" posts to "123/comments", or to "123/messages" when isConversation is
            // true.
            return this.Post(objectId + (isConversation ? "/messages" : "/comments"), "message", message);
        }

        public Task<ApiResponse<JObject>> Post(string path, params string[] form)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            // Pairs the params as key, value, key, value, so ("a","1","b") posts only a=1 and
            // drops the odd trailing key; a repeated key keeps its last value.
            for (int i = 0; i + 1 < form.Length; i += 2)
            {
                fields[form[i]] = form[i + 1];
            }

            return this.Post(path, fields);
        }

        public Task<ApiResponse<JObject>> Post(string path, IDictionary<string, string> form)
        {
            return this.restApi.Post(new GraphPostRequest(this, path, form));
        }
    }
}
