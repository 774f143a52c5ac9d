/*
 * Runs calendar sync as a Windows background task. Run takes a deferral, hooks cancellation, then
 * passes Sync to SyncTaskSetup.SetupSync under the "Calendar" label. Sync gets the calendar sync
 * service from the locator it receives and syncs only when that service reports sync enabled. The
 * service is kept in a field so the cancellation handler can release its lock and cancel it. The
 * handler also creates tcs, and Run waits on it after setup returns so the deferral is completed
 * only after the cancellation work is done.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;
using Facebook.Core.Logging;
using Facebook.Services.ApplicationServices.Interfaces;
using Facebook.BackgroundTasks.Infrastructure;

namespace Facebook.BackgroundTasks
{
    public sealed partial class CalendarSyncTask : IBackgroundTask
    {
        private ICalendarSyncService calendarSync;
        /// <summary>
        /// Stays null unless cancellation fired; when set, Run must wait on it before completing
        /// the deferral.
        /// </summary>
        private TaskCompletionSource<bool> tcs;

        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            var deferral = taskInstance.GetDeferral();

            taskInstance.Canceled += this.TaskInstance_Canceled;


            // Any exception from setup or from the sync is swallowed, so Run still reaches the
            // wait and the deferral completion below.
            try
            {
                await SyncTaskSetup.SetupSync(taskInstance, "Calendar", this.Sync);
            }
            catch (Exception)
            {
            }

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
            this.calendarSync = locator.AppServices.CalendarSync;

            if (this.calendarSync.SyncEnabled)
            {
                Log.Verbose(Log.FuncLine(), "Background calendar sync. Calendar sync enabled. Starting sync.");
                await calendarSync.PerformSync();
            }
            else
            {
                Log.Verbose(Log.FuncLine(), "Background calendar sync. Calendar sync not enabled. Sync aborted.");
            }
        }

        private void TaskInstance_Canceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            // Created before any cancellation work so Run, if it checks now, waits; the finally
            // block always sets the result, so that wait cannot hang even if a call here throws.
            this.tcs = new TaskCompletionSource<bool>();

            try
            {
                // Null when cancellation arrives before Sync has fetched the service.
                if (this.calendarSync != null)
                {
                    this.calendarSync.ForceFastReleaseLock();
                }

                Log.Verbose(Log.FuncLine(), $"Background calendar sync. Cancelling sync task. {reason}");

                if (this.calendarSync != null)
                {
                    this.calendarSync.Cancel();
                }

                Log.Verbose(Log.FuncLine(), $"Background calendar sync. Cancelling complete. {reason}");

                // Blocks until pending log output is flushed, so these entries are written before
                // the handler reports completion.
                Log.Flush().Wait();
            }
            finally
            {
                this.tcs.SetResult(true);
            }
        }
    }
}
