/*
 * Confirms a friend request by posting an empty form to me/friends/ followed by the user's id, and
 * returns the answer unchanged.
 */
using System.Threading.Tasks;
using Facebook.Data.Api;
using Newtonsoft.Json.Linq;

namespace Facebook.Data
{
    internal class FriendsService
    {
        private readonly FacebookApi facebookApi;

        public FriendsService(FacebookApi facebookApi)
        {
            this.facebookApi = facebookApi;
        }

        public Task<ApiResponse<JObject>> ConfirmFriendRequest(string userId)
        {
            return this.facebookApi.Post("me/friends/" + userId);
        }
    }
}
