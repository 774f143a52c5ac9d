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
            return this.restApi.Post(new PushChannelRequest(this, channelUri));
        }
    }
}
