using Facebook.Data.Api;

namespace Facebook.Data
{
    internal class FacebookDataLoader
    {
        public FacebookDataLoader(FacebookApi facebookApi)
        {
        }
    }
}
