using Facebook.Data;

namespace Facebook.Data.Api
{
    /// <summary>
    /// The API's parts that the data services use.
    /// </summary>
    internal class FacebookApi : ApiCore
    {
        public FacebookApi(RestApiLite restApi, ICurrentUser currentUser)
            : base(currentUser)
        {
            this.Photos = new PhotosApi(restApi, currentUser);
        }

        public PhotosApi Photos { get; private set; }
    }
}
