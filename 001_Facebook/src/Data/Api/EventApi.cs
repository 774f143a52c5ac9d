/*
 * Sends event calls through RestApiLite and passes itself to each request. One call is a GET of
 * me/events with UserEvent's field list; the other is a POST whose path joins the event id and
 * answer, with no body parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Data;
using Facebook.Data.Api.Requests;
using Facebook.Data.Models;
using Newtonsoft.Json.Linq;

namespace Facebook.Data.Api
{
    internal class EventApi : ApiCore
    {
        private readonly RestApiLite restApi;

        public EventApi(RestApiLite restApi, ICurrentUser currentUser)
            : base(currentUser)
        {
            this.restApi = restApi;
        }

        public Task<ApiResponse<DataResponse<UserEvent>>> GetEvents()
        {
            return this.restApi.Get(new GraphRequest<DataResponse<UserEvent>>(this, "me/events", UserEvent.FieldList()));
        }

        public Task<ApiResponse<JObject>> Answer(string eventId, string answer)
        {
            // Example: event id "123" and answer "attending" post to path "123/attending".
            return this.restApi.Post(new GraphPostRequest(this, eventId + "/" + answer, new Dictionary<string, string>()));
        }
    }
}
