/*
 * Runs contact sync as a Windows background task, with the same flow as the calendar sync task.
 * Run registers the cancel handler and hands Sync to the shared setup helper under the "Contact"
 * label. Sync stores the contact sync service it gets from the locator and calls PerformSync only
 * when SyncEnabled is true. When cancellation arrives, the handler uses that stored service to
 * force a lock release and cancel. It then signals tcs, and Run awaits tcs before it completes the
 * deferral.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;
using Facebook.Core.Logging;
using Facebook.Services.ApplicationServices.Interfaces;
using Facebook.BackgroundTasks.Infrastructure;

namespace Facebook.BackgroundTasks
{
    public sealed partial class ContactSyncTask : IBackgroundTask
    {
        private IContactSyncService contactSync;
        /// <summary>
        /// Non-null only after the cancel handler has started; its task completes when that handler
        /// finishes.
        /// </summary>
        private TaskCompletionSource<bool> tcs;

        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            var deferral = taskInstance.GetDeferral();

            taskInstance.Canceled += TaskInstance_Canceled;

            // Exceptions are caught and dropped so that the deferral is still completed
            // afterwards.
            try
            {
                await SyncTaskSetup.SetupSync(taskInstance, "Contact", this.Sync);
            }
            catch (Exception)
            {
            }

            // Waits for an in-progress cancellation to finish its lock release, cancel and log
            // flush.
            if (this.tcs != null)
            {
                await this.tcs.Task;
            }

            if (deferral != null)
            {
                deferral.Complete();
            }
        }

        private async Task Sync(BackgroundLocator locator)
        {
            this.contactSync = locator.AppServices.ContactSync;

            if (this.contactSync.SyncEnabled)
            {
                Log.Verbose(Log.FuncLine(), "Background contact sync. Contact sync enabled. Starting sync.");
                await contactSync.PerformSync();
            }
            else
            {
                Log.Verbose(Log.FuncLine(), "Background contact sync. Contact sync not enabled. Sync aborted.");
            }
        }

        private void TaskInstance_Canceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            // Assigned first, so a completion signal exists whatever happens next; finally
            // guarantees SetResult runs even if a call below throws.
            this.tcs = new TaskCompletionSource<bool>();

            try
            {
                // The service field is still null if cancellation comes before Sync runs.
                if (this.contactSync != null)
                {
                    this.contactSync.ForceFastReleaseLock();
                }

                Log.Verbose(Log.FuncLine(), $"Background contact sync. Cancelling sync task. {reason}");

                if (this.contactSync != null)
                {
                    this.contactSync.Cancel();
                }

                Log.Verbose(Log.FuncLine(), $"Background contact sync. Cancelling complete. {reason}");
                // Waits synchronously for the log flush, since this handler returns void.
                Log.Flush().Wait();
            }
            finally
            {
                this.tcs.SetResult(true);
            }
        }
    }
}
