using Facebook.Data;

namespace Facebook.Data.Api
{
    internal class PhotosApi : ApiCore
    {
        public PhotosApi(RestApiLite restApi, ICurrentUser currentUser)
            : base(currentUser)
        {
        }
    }
}
