using Facebook.Data.Api;

namespace Facebook.Data
{
    internal class FriendsService
    {
        public FriendsService(FacebookApi facebookApi)
        {
        }
    }
}
