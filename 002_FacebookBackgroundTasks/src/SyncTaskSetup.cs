/*
 * Shared wrapper for sync background tasks. It builds a locator, registers its logger, starts
 * analytics tagged with the task type, and runs the supplied sync delegate only when the stored
 * user session loads. Any exception is logged instead of propagated, and a final entry is written
 * and the log flushed before returning.
 */
using Facebook.BackgroundTasks.Infrastructure;
using Facebook.Core;
using Facebook.Core.Helpers;
using Facebook.Core.Logging;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;

namespace Facebook.BackgroundTasks
{
    static class SyncTaskSetup
    {
        public static async Task SetupSync(IBackgroundTaskInstance taskInstance, string syncTaskType, Func<BackgroundLocator, Task> syncTask)
        {
            try
            {
                BackgroundLocator locator;
                locator = new BackgroundLocator("Background");

                Log.RegisterLogger(locator.AppServices.FacebookLogger);
                // For a syncTaskType of "Feed", analytics is tagged "Feed Sync".
                BackgroundAnalyticsService.InitializeBackgroundAnalytics(syncTaskType + " Sync");

                Log.Write(LogPriority.Debug, LogArea.BackgroundTasks, "Background sync. Starting task: " + syncTaskType);

                if (await LoginHelper.EnsureUserSessionIsLoaded(locator.CurrentUser, locator.AppServices.StorageService).ConfigureAwait(false))
                {
                    Log.Write(LogPriority.Debug, LogArea.BackgroundTasks, "Background sync. User logged in: " + syncTaskType);
                    await syncTask(locator).ConfigureAwait(false);
                }
                else
                {
                    Log.Write(LogPriority.Debug, LogArea.BackgroundTasks, "Background sync. User not logged in: " + syncTaskType);
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogPriority.Error, LogArea.BackgroundTasks, "Background sync. Task failed with exception: " + ex);
            }
            finally
            {
                try
                {
                    Log.Write(LogPriority.Debug, LogArea.BackgroundTasks, "Background sync. Task finished: " + syncTaskType);
                    // This blocks until the flush completes, so the cached log entries are written
                    // before control returns to the caller.
                    Log.Flush().Wait();
                }
                catch (Exception)
                {
                    // A failing final write or flush is swallowed here and pauses in the debugger
                    // instead of throwing.
                    Debugger.Break();
                }
            }
        }
    }
}
