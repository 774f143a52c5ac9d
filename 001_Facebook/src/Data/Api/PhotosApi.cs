/*
 * Reads photos from the Graph API over the shared RestApiLite: one photo by id, or the current
 * user's photos from me/photos as a data list, each with the fields Photo.FieldList names.
 */
using System.Threading.Tasks;
using Facebook.Data;
using Facebook.Data.Api.Requests;
using Facebook.Data.Models;

namespace Facebook.Data.Api
{
    internal class PhotosApi : ApiCore
    {
        private readonly RestApiLite restApi;

        public PhotosApi(RestApiLite restApi, ICurrentUser currentUser)
            : base(currentUser)
        {
            this.restApi = restApi;
        }

        public Task<ApiResponse<Photo>> GetPhoto(string photoId)
        {
            return this.restApi.Get(new GraphRequest<Photo>(this, photoId, Photo.FieldList()));
        }

        public Task<ApiResponse<DataResponse<Photo>>> GetUserPhotos()
        {
            return this.restApi.Get(new GraphRequest<DataResponse<Photo>>(this, "me/photos", Photo.FieldList()));
        }
    }
}
