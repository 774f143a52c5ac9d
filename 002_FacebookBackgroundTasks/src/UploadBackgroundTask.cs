/*
 * Runs the Upload background job. It holds a deferral, loads the user session, starts offline
 * request processing without awaiting it, and then waits on a TaskCompletionSource that the
 * request event handlers complete. Each completed or failed event re-reads the requests, and once
 * every listed request is in the failed list, the handler may show a network-error toast and ends
 * the wait. A system cancellation is passed on to the upload service. The finally block flushes
 * the log before completing the deferral.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Facebook.BackgroundTasks.Infrastructure;
using Facebook.Client.Core.PlatformServices;
using Facebook.Core.Common;
using Facebook.Core.Helpers;
using Facebook.Core.Logging;
using Facebook.Localization;
using Facebook.Services.ApplicationServices;
using Facebook.Services.ApplicationServices.Interfaces;
using Windows.ApplicationModel.Background;
using Windows.Data.Xml.Dom;

namespace Facebook.BackgroundTasks
{
    internal sealed class UploadBackgroundTask : IBackgroundTask
    {
        private IOfflineRequestBackgroundUploadService offlineRequestBackgroundUploadService;
        private IOfflineRequestService offlineRequestService;
        private TaskCompletionSource<bool> tcsAllRequestsComplete;
        /// <summary>
        /// Ids of requests that raised RequestFailed and have not completed since; a listed request
        /// whose id is here counts as finished for the completion check.
        /// </summary>
        private List<Guid> failedRequests;

        public void Run(IBackgroundTaskInstance taskInstance)
        {
            BackgroundAnalyticsService.InitializeBackgroundAnalytics("Upload");
            BackgroundTaskService.RunWithStatusTracking(FacebookBackgroundTask.Upload, () => RunTask(taskInstance));
        }

        private async Task RunTask(IBackgroundTaskInstance taskInstance)
        {
            // The deferral keeps the task alive after Run returns while this asynchronous work
            // continues, so it is completed in the finally block on every path.
            var deferral = taskInstance.GetDeferral();
            failedRequests = new List<Guid>();
            // The handler is subscribed before the upload service field is assigned, which is why
            // TaskInstance_Canceled checks that field for null.
            taskInstance.Canceled += TaskInstance_Canceled;

            var locator = new BackgroundLocator("Background");
            Log.RegisterLogger(locator.AppServices.FacebookLogger);
            Log.Write(LogPriority.Info, LogArea.BackgroundTasks, "Starting Upload");

            try
            {
                try
                {
                    // If no session loads, the task goes straight to the finally block without
                    // uploading.
                    if (await LoginHelper.EnsureUserSessionIsLoaded(locator.CurrentUser, locator.AppServices.StorageService).ConfigureAwait(false))
                    {
                        // The source is created before the handlers are attached, so an early
                        // event always has a source to complete.
                        tcsAllRequestsComplete = new TaskCompletionSource<bool>();
                        offlineRequestBackgroundUploadService = locator.AppServices.OfflineRequestBackgroundUploadService;
                        offlineRequestService = locator.AppServices.OfflineRequestService;

                        if (offlineRequestBackgroundUploadService != null && offlineRequestService != null)
                        {
                            offlineRequestService.RequestCompleted += RequestCompleted;
                            offlineRequestService.RequestFailed += RequestFailed;

                            // Processing is started without being awaited, because completion is
                            // signalled through the events instead.
                            offlineRequestBackgroundUploadService.ProcessOfflineRequests().DontAwait("Allow the request processing to run");

                            await tcsAllRequestsComplete.Task.ConfigureAwait(false);

                            offlineRequestService.RequestCompleted -= RequestCompleted;
                            offlineRequestService.RequestFailed -= RequestFailed;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.HandledException(LogArea.OfflineRequests, ex, "Exception in UploadTask.RunTask");
                }
            }
            finally
            {
                Log.Write(LogPriority.Info, LogArea.BackgroundTasks, "Completing Deferral");
                // The log is flushed before Complete, so buffered entries are written while the
                // deferral still keeps the task alive.
                await Log.Flush().ConfigureAwait(false);
                deferral.Complete();
            }
        }

        /// <summary>
        /// Does nothing if cancellation arrives before the upload service is assigned, for example
        /// while the session is still loading.
        /// </summary>
        private void TaskInstance_Canceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            if (offlineRequestBackgroundUploadService != null)
            {
                Log.Write(LogPriority.Info, LogArea.BackgroundTasks, string.Format("Cancelling background upload task because {0}", reason));
                offlineRequestBackgroundUploadService.Cancel();
            }
        }

        private async void RequestCompleted(object sender, RequestEventArgs e)
        {
            try
            {
                Log.Write(LogPriority.Info, LogArea.BackgroundTasks, "The upload has succeeded");

                // Remove drops one occurrence per call, so the loop clears every copy of the id,
                // since RequestFailed can add the same id more than once.
                while (failedRequests.Remove(e.RequestId))
                {
                }

                var requests = await offlineRequestService.GetRequests().ConfigureAwait(false);
                // For example, with A and B listed and only B failed, the count is 1 and waiting
                // continues; once A is no longer listed, the count is 0.
                if (requests.Where(r => !failedRequests.Contains(r.Id)).Count() == 0)
                {
                    CheckErrorState();
                    // The other handler may have completed the source already, so only the first
                    // completion counts.
                    tcsAllRequestsComplete.TrySetResult(true);
                }
            }
            catch (Exception ex)
            {
                // Because the handler is async void, its exceptions go to the wait source instead
                // of escaping, and the await in RunTask rethrows them into its catch.
                tcsAllRequestsComplete.TrySetException(ex);
                Log.HandledException(LogArea.OfflineRequests, ex, "Problem in request completed");
            }
        }

        private async void RequestFailed(object sender, RequestEventArgs e)
        {
            try
            {
                // The id is added before the re-read, so this request counts as finished even
                // while it is still listed.
                failedRequests.Add(e.RequestId);
                Log.Write(LogPriority.Info, LogArea.BackgroundTasks, "hasAnyRequestFailed set true");

                var requests = await offlineRequestService.GetRequests().ConfigureAwait(false);
                if (requests.Where(r => !failedRequests.Contains(r.Id)).Count() == 0)
                {
                    Log.Write(LogPriority.Info, LogArea.BackgroundTasks, "The upload has failed, send a toast notification to the user");
                    CheckErrorState();
                    tcsAllRequestsComplete.TrySetResult(true);
                }
            }
            catch (Exception ex)
            {
                tcsAllRequestsComplete.TrySetException(ex);
                Log.HandledException(LogArea.OfflineRequests, ex, "Problem in request failed");
            }
        }

        private void CheckErrorState()
        {
            // A toast is sent only if some request is still failed, so a run in which everything
            // succeeds ends silently.
            if (failedRequests.Count > 0)
            {
                var toastService = new ToastService();
                string toast = CreateToast(AppResources.ShareNetworkError);
                toastService.SendToast(toast, string.Empty);
            }
        }

        private string CreateToast(string message)
        {
            // The template has one toast element and one text element, which the lookups below
            // take at index 0.
            string toastXml = "\r\n                <toast launch='launchUri' activationType='foreground'>\r\n                    <visual>\r\n                        <binding template='ToastGeneric'>\r\n                            <text hint-wrap='true'>Message</text>                            \r\n                        </binding>\r\n                    </visual>\r\n                    <audio/>\r\n                </toast>\r\n                ";

            var document = new XmlDocument();
            document.LoadXml(toastXml);
            ((XmlElement)document.GetElementsByTagName("toast")[0]).SetAttribute("FBType", "RetryAction");
            document.GetElementsByTagName("text")[0].InnerText = message;
            return document.GetXml();
        }
    }
}
