/*
 * Runs a manual calendar and contact sync as a status-tracked background task.
 * SyncTaskSetup.SetupSync calls SyncTask with a locator, and SyncTask starts whichever services
 * are enabled. It also stores both services in fields so the Canceled handler can reach them. On
 * cancellation, the handler releases the services' locks and cancels both in parallel. It then
 * flushes the log and completes tcs. RunTask awaits tcs so the task does not end before that
 * cleanup finishes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;
using Facebook.BackgroundTasks.Infrastructure;
using Facebook.Client.Core.PlatformServices;
using Facebook.Core.Logging;
using Facebook.Services.ApplicationServices;
using Facebook.Services.ApplicationServices.Interfaces;

namespace Facebook.BackgroundTasks
{
    internal sealed class ManualDualSyncTask2 : IBackgroundTask
    {
        private const LogPriority DebugPriority = LogPriority.Debug;

        /// <summary>
        /// These are null until SyncTask runs, so every use in the cancel handler checks for null
        /// first.
        /// </summary>
        private ICalendarSyncService calendarSync;
        private IContactSyncService contactSync;

        /// <summary>
        /// Only the Canceled handler creates this, and RunTask awaits it when it exists.
        /// </summary>
        private TaskCompletionSource<bool> tcs;

        /// <summary>
        ///     Runs the task. Registered as background task. Manual sync is performed
        /// </summary>
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            BackgroundTaskService.RunWithStatusTracking(
                FacebookBackgroundTask.RoamingDualSync,
                () => RunTask(taskInstance));
        }

        private async Task RunTask(IBackgroundTaskInstance taskInstance)
        {

            // The handler is subscribed before setup, so a cancellation during setup or sync is
            // still handled.
            taskInstance.Canceled += TaskInstance_Canceled;

            await SyncTaskSetup.SetupSync(taskInstance, "Manual dual sync", SyncTask);

            // This is non-null only once the Canceled handler has started. Awaiting it holds
            // RunTask open until the cancellation cleanup has finished.
            if (tcs != null)
            {
                await tcs.Task;
            }
        }

        private void TaskInstance_Canceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            tcs = new TaskCompletionSource<bool>();

            try
            {
                // Both locks are released synchronously on the event thread before either Cancel
                // call starts.
                if (calendarSync != null)
                {
                    calendarSync.ForceFastReleaseLock();
                }

                if (contactSync != null)
                {
                    contactSync.ForceFastReleaseLock();
                }

                Log.Write(DebugPriority, LogArea.Sync, "Manual dual sync. Cancelling sync task. " + reason);

                var tasks = new List<Task>();
                // Each Cancel runs on the thread pool so the two services cancel at the same time.
                // WaitAll then blocks the handler until both return.
                tasks.Add(Task.Run(() =>
                {
                    if (calendarSync != null)
                    {
                        calendarSync.Cancel();
                    }
                }));
                tasks.Add(Task.Run(() =>
                {
                    if (contactSync != null)
                    {
                        contactSync.Cancel();
                    }
                }));

                Task.WaitAll(tasks.ToArray());

                Log.Write(DebugPriority, LogArea.Sync, "Manual dual sync. Cancelling complete. " + reason);
                // The handler is a void event callback, so the flush is waited on synchronously.
                Log.Flush().Wait();
            }
            finally
            {
                // This sits in finally so the await in RunTask ends even if a Cancel or the flush
                // throws.
                tcs.SetResult(true);
            }
        }

        private Task SyncTask(BackgroundLocator locator)
        {
            calendarSync = locator.AppServices.CalendarSync;
            var tasks = new List<Task>();
            // A service is only started when its SyncEnabled is true. With both disabled, the list
            // is empty and WhenAll returns an already completed task.
            if (calendarSync.SyncEnabled)
            {
                Log.Write(DebugPriority, LogArea.Sync, "Background sync. Calendar sync enabled. Starting sync.");
                tasks.Add(calendarSync.PerformSync());
            }
            else
            {
                Log.Write(DebugPriority, LogArea.Sync, "Background sync. Calendar sync not enabled. Sync aborted.");
            }

            contactSync = locator.AppServices.ContactSync;
            if (contactSync.SyncEnabled)
            {
                Log.Write(DebugPriority, LogArea.Sync, "Background sync. Contact sync enabled. Starting sync.");
                tasks.Add(contactSync.PerformSync());
            }
            else
            {
                Log.Write(DebugPriority, LogArea.Sync, "Background sync. Contact sync not enabled. Sync aborted.");
            }

            // The combined task completes when both syncs finish, and it faults if either one
            // faults.
            return Task.WhenAll(tasks);
        }
    }
}
