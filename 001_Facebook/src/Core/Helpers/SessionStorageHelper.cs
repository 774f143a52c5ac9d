using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;
using Facebook.Data;
using Facebook.Data.Models;
using Facebook.SocialIntegration;

namespace Facebook.Core.Helpers
{
    internal static class SessionStorageHelper
    {
        /// <summary>
        /// The session the app stored, or null when there is none.
        /// </summary>
        public static async Task<UserSettings> ReadUserSessionFromStorage(IStorageService storage)
        {
            CurrentUser user = await new CurrentUserSettingsReader(storage.FileService).ReadEncryptedUserSettings().ConfigureAwait(false);
            return user?.UserSettings;
        }
    }
}
