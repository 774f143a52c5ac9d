using Facebook.Data;

namespace Facebook.Data.Api
{
    internal class EventApi : ApiCore
    {
        public EventApi(RestApiLite restApi, ICurrentUser currentUser)
            : base(currentUser)
        {
        }
    }
}
