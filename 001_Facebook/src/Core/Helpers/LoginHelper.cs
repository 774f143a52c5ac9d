using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;
using Facebook.Data;
using Facebook.Data.Models;

namespace Facebook.Core.Helpers
{
    internal static class LoginHelper
    {
        /// <summary>
        /// Loads the stored session into the current user; true when it holds an access token.
        /// </summary>
        public static async Task<bool> EnsureUserSessionIsLoaded(ICurrentUser currentUser, IStorageService storage)
        {
            UserSettings session = await SessionStorageHelper.ReadUserSessionFromStorage(storage).ConfigureAwait(false);
            if (session == null || string.IsNullOrEmpty(session.AccessToken))
            {
                return false;
            }

            currentUser.UserSettings = session;
            return true;
        }
    }
}
