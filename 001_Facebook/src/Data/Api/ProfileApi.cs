/*
 * Reads the current user's friends from me/friends with the fields Friend.FieldList names, and
 * returns them as a data list through the shared RestApiLite.
 */
using System.Threading.Tasks;
using Facebook.Data;
using Facebook.Data.Api.Requests;
using Facebook.Data.Models;

namespace Facebook.Data.Api
{
    internal class ProfileApi : ApiCore
    {
        private readonly RestApiLite restApi;

        public ProfileApi(RestApiLite restApi, ICurrentUser currentUser)
            : base(currentUser)
        {
            this.restApi = restApi;
        }

        public Task<ApiResponse<DataResponse<Friend>>> GetFriends()
        {
            return this.restApi.Get(new GraphRequest<DataResponse<Friend>>(this, "me/friends", Friend.FieldList()));
        }
    }
}
