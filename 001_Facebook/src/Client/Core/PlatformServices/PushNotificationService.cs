/*
 * Registers the application's push channel with the API once per channel and user. Initialize
 * opens the channel, reads the last successful registration from the file named by
 * RegistrationFile, and calls the API only when forced or when the stored channel URI or user id
 * differs from the current ones. A registration is saved only after the API returns a response, so
 * a call without one leaves the old record in place and the next Initialize tries again; that case
 * is logged, not thrown.
 */
using System.Threading.Tasks;
using Facebook.Core.Logging;
using Facebook.Data;
using Facebook.Data.Api;
using Newtonsoft.Json.Linq;
using Windows.Networking.PushNotifications;

namespace Facebook.Client.Core.PlatformServices
{
    /// <summary>
    /// Keeps the app's push channel registered with the API server for the signed-in user.
    /// </summary>
    internal class PushNotificationService
    {
        private const string RegistrationFile = "pushChannelRegistration";

        private readonly ICurrentUser currentUser;
        private readonly IStorageService storage;
        private readonly FacebookApi facebookApi;

        public PushNotificationService(ICurrentUser currentUser, IStorageService storage, FacebookApi facebookApi)
        {
            this.currentUser = currentUser;
            this.storage = storage;
            this.facebookApi = facebookApi;
        }

        /// <summary>
        /// Opens the channel and registers it when it is new or has changed since the last
        /// registration, or always when forced.
        /// </summary>
        public async Task Initialize(bool forceRegistration)
        {
            PushNotificationChannel channel = await PushNotificationChannelManager.CreatePushNotificationChannelForApplicationAsync().ConfigureAwait(false);
            ChannelRegistration last = await this.storage.FileService.ReadFile<ChannelRegistration>(RegistrationFile).ConfigureAwait(false);
            string userId = this.currentUser.UserSettings.UserId;
            // A missing record counts as never registered. Example: the same device signing in as
            // another user keeps the channel URI but changes the user id, so registration runs
            // again.
            if (!forceRegistration && last != null && last.ChannelUri == channel.Uri && last.UserId == userId)
            {
                return;
            }

            ApiResponse<JObject> registered = await this.facebookApi.RegisterPushChannel(channel.Uri).ConfigureAwait(false);
            if (registered.HasResponse)
            {
                await this.storage.FileService.WriteFile(RegistrationFile, new ChannelRegistration { ChannelUri = channel.Uri, UserId = userId }).ConfigureAwait(false);
                Log.Write(LogPriority.Info, LogArea.Notifications, "Push channel registered");
            }
            else
            {
                Log.HandledException(LogArea.Notifications, registered.Exception, "Push channel not registered", nameof(this.Initialize));
            }
        }

        /// <summary>
        /// The pair written after each successful registration and compared on the next Initialize.
        /// </summary>
        private class ChannelRegistration
        {
            public string ChannelUri { get; set; }

            public string UserId { get; set; }
        }
    }
}
