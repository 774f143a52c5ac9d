using Facebook.Data.Models;

namespace Facebook.Data.Api.Requests
{
    internal class EventsRequest : RestRequestBase<DataResponse<UserEvent>>
    {
        public EventsRequest(ApiCore apiBase)
        {
            Query = apiBase.CreateUri($"me/events?fields={UserEvent.FieldList()}", null, "v2.2");
        }
    }
}
