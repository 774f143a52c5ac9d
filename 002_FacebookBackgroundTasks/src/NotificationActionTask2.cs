/*
 * Handles a tap or reply on a toast notification by passing the toast's argument and user input to
 * PushNotificationActionResponseService. If the stored session loads, the response is processed
 * with the friends, event, API and navigation services. Otherwise, a service holding only the
 * toast service asks the user to retry after logging in. Exceptions are logged and swallowed, and
 * the log is flushed before the deferral completes.
 */
using System;
using Windows.ApplicationModel.Background;
using Windows.UI.Notifications;
using Facebook.BackgroundTasks.Infrastructure;
using Facebook.Client.Core.PlatformServices;
using Facebook.Core.Helpers;
using Facebook.Core.Logging;
using Facebook.Services.ApplicationServices;

namespace Facebook.BackgroundTasks
{
    /// <summary>
    ///     BackgroundTask that handles actions taken on toast notifications (using the toast's argument and user input)
    /// </summary>
    internal sealed class NotificationActionTask2 : IBackgroundTask
    {
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            // Analytics is set up before the deferral is taken and outside both try blocks.
            BackgroundAnalyticsService.InitializeBackgroundAnalytics("Notification Action");

            var deferral = taskInstance.GetDeferral();
            try
            {
                try
                {
                    var locator = new BackgroundLocator("Notifications");
                    // The logger is configured and registered with Log before any Log.Write call
                    // in this method.
                    locator.AppServices.FacebookLogger.PrioritiesToLog = LogPriority.Debug | LogPriority.Error | LogPriority.Critical;
                    Log.RegisterLogger(locator.AppServices.FacebookLogger);
                    // The cast gives null when the trigger is not a toast action. In that case,
                    // nothing runs except the flush and the deferral completion.
                    var toastArgs = taskInstance.TriggerDetails as ToastNotificationActionTriggerDetail;
                    if (toastArgs != null)
                    {
                        string args = toastArgs.Argument;

                        Log.Write(LogPriority.Info, LogArea.Notifications, args);
                        // The result of loading the session from storage decides which of the two
                        // response paths is taken.
                        var userLoggedIn =
                            await
                            LoginHelper.EnsureUserSessionIsLoaded(locator.CurrentUser, locator.AppServices.StorageService)
                                      .ConfigureAwait(false);
                        if (userLoggedIn)
                        {
                            await
                                new PushNotificationActionResponseService(new ToastService(), locator.Data.FriendsService,
                                                                          locator.Data.EventDataLoader,
                                                                          locator.Data.FacebookApi,
                                                                          locator.AppServices.NavigationService).
                                    ProcessResponse(args, toastArgs.UserInput)
                                    .ConfigureAwait(false);
                        }
                        else
                        {
                            Log.Write(LogPriority.Info, LogArea.Notifications, "Retry after login required");
                            // This instance gets only a ToastService, because the logged-out path
                            // needs none of the data or navigation services.
                            await new PushNotificationActionResponseService(new ToastService())
                                      .PromptRetryAfterLogin(args, toastArgs.UserInput)
                                      .ConfigureAwait(false);
                        }
                    }
                }

                catch (Exception ex)
                {
                    // Failures in setup, session loading or response processing end here, so Run
                    // never throws and the finally block still runs.
                    Log.Write(LogPriority.Info, LogArea.Notifications, "Problem with Action Task " + ex.Message);
                }
            }

            finally
            {
                // The flush is awaited before Complete, so log entries are written while the task
                // is still allowed to run.
                await Log.Flush().ConfigureAwait(false);
                deferral.Complete();
            }
        }
    }
}
