/*
 * Refreshes the push notification channel from a background trigger. It loads the stored user
 * session and, if one exists, reinitializes the push notification service, but only when the
 * Facebook app is not installed. A deferral keeps the system waiting until this async work is
 * done.
 */
using Windows.ApplicationModel.Background;
using Facebook.BackgroundTasks.Infrastructure;
using Facebook.Client.Core.PlatformServices;
using Facebook.Core;
using Facebook.Core.Helpers;
using Facebook.Core.Logging;

namespace Facebook.BackgroundTasks
{
    /// <summary>
    ///     Calls keep alive endpoint for push notification channel
    /// </summary>
    public sealed partial class KeepChannelAliveTask : IBackgroundTask
    {
        private const LogPriority DebugPriority = LogPriority.Debug;

        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            // The deferral keeps the task alive past the first await of this async void method.
            // The finally block completes it even if an awaited call throws.
            var deferral = taskInstance.GetDeferral();

            try
            {
                var locator = new BackgroundLocator("Background");
                var migrationService = new AppMigrationService();
                var isFacebookAppInstalled = await migrationService.IsFacebookAppInstalled();
                // This stays false when the Facebook app is installed, because the session is then
                // never loaded and the task only logs "not logged in".
                bool userLoggedIn = false;
                if (!isFacebookAppInstalled)
                {
                    IStorageService storage = locator.AppServices.StorageService;
                    userLoggedIn = await LoginHelper.EnsureUserSessionIsLoaded(locator.CurrentUser, storage).ConfigureAwait(false);
                }

                if (userLoggedIn)
                {
                    Log.Write(DebugPriority, LogArea.BackgroundTasks, "Background KeepChannelAliveTask. User logged in.");
                    // This only runs after a stored session was loaded. The false argument is
                    // passed to Initialize as it stands.
                    await
                        locator.AppServices.PushNotificationService.Initialize(false)
                               .ConfigureAwait(false);
                }
                else
                {
                    Log.Write(DebugPriority, LogArea.BackgroundTasks,
                              "Background KeepChannelAliveTask. User not logged in.");
                }
            }
            finally
            {
                deferral.Complete();
            }
        }
    }
}
