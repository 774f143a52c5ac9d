using Facebook.Data;

namespace Facebook.Data.Api
{
    internal class ProfileApi : ApiCore
    {
        public ProfileApi(RestApiLite restApi, ICurrentUser currentUser)
            : base(currentUser)
        {
        }
    }
}
