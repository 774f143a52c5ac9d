/*
 * Loads one notification by id through FacebookApi and returns only the ApiResponse's Response, so
 * the status code, etag and any error of the call are not passed on.
 */
using System.Threading.Tasks;
using Facebook.Data.Api;
using Facebook.Data.Models;

namespace Facebook.Data
{
    internal class FacebookDataLoader
    {
        private readonly FacebookApi facebookApi;

        public FacebookDataLoader(FacebookApi facebookApi)
        {
            this.facebookApi = facebookApi;
        }

        public async Task<Notification> LoadNotification(string notificationId)
        {
            ApiResponse<Notification> notification = await this.facebookApi.GetNotification(notificationId).ConfigureAwait(false);
            return notification.Response;
        }
    }
}
