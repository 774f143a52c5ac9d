/*
 * Handles a raw push notification in the background. It sets up analytics and warning/error
 * logging, loads the stored user session and, if a user is logged in, hands the notification
 * content to a processor built with tile and toast services. Processing errors are logged and
 * swallowed. The log is then flushed and the deferral completed before any captured exception is
 * rethrown.
 */
using Facebook.BackgroundTasks.Infrastructure;
using Facebook.Client.Core.Infrastructure;
using Facebook.Client.Core.PlatformServices;
using Facebook.Core;
using Facebook.Core.Helpers;
using Facebook.Core.Logging;
using Facebook.Data;
using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;
using Windows.Networking.PushNotifications;

namespace Facebook.BackgroundTasks
{
    internal sealed class PushNotificationTask2 : IBackgroundTask
    {
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            BackgroundAnalyticsService.InitializeBackgroundAnalytics("PushNotification");
            var deferral = taskInstance.GetDeferral();
            // Holds an exception from the handling block so that the log flush and the deferral
            // completion still run before it is rethrown with its original stack trace.
            ExceptionDispatchInfo capturedException = null;
            try
            {
                try
                {
                    var locator = new BackgroundLocator("Notifications");

                    //Enable logging for push notifications, which are on a background thread.
                    locator.AppServices.FacebookLogger.PrioritiesToLog = LogPriority.Warning | LogPriority.Error;
                    Log.RegisterLogger(locator.AppServices.FacebookLogger);

                    //Ensure user is logged in before attempting to get stories
                    var userLoggedIn = await LoginHelper.EnsureUserSessionIsLoaded(locator.CurrentUser, locator.AppServices.StorageService).ConfigureAwait(false);
                    // If the trigger details are not a raw notification, or no user is logged in,
                    // the task ends without processing anything.
                    if (userLoggedIn && taskInstance.TriggerDetails is RawNotification rawNotification)
                    {
                        string content = rawNotification.Content;
                        Log.Write(LogPriority.Warning, LogArea.Notifications, "Push Content- " + content);

                        await new PushNotificationProcessor(
                            locator.CurrentUser,
                            locator.Data.FacebookDataLoader,
                            locator.Data.FacebookApi.Photos,
                            new TileService(locator.CurrentUser, locator.AppServices.SettingsService, locator),
                            new ToastService(),
                            locator.AppServices.UIOperations)
                            .ShowFor(content).ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(LogPriority.Warning, LogArea.Notifications, "Problem processing notification " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                // This is reached only when the inner catch itself throws, since the inner catch
                // accepts every exception.
                capturedException = ExceptionDispatchInfo.Capture(ex);
            }

            // Background tasks in WinRT must always be completed  (you can check this by checking 
            // the FAIL: 'BackgroundTask(s) still active'. 

            // WinRT Log cache has to be flushed by the end of the thread.
            await Log.Flush().ConfigureAwait(false);

            deferral.Complete();
            // The exception is rethrown only after the deferral is completed; the value is null
            // when nothing was captured, so the task ends normally.
            capturedException?.Throw();
        }
    }
}
