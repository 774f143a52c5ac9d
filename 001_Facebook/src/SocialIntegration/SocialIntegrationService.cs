/*
 * Runs as an app service background task that serves a counterpart's requests for social data. Run
 * takes a deferral and hooks cancellation. RunTask then builds the user, API and service objects
 * and loops: it asks the connection handler for the next operation, carries it out, and reports
 * result 0. The loop ends on a GoodBye payload, on cancellation, or on an exception, which is
 * logged. The deferral is completed only after RunTask returns.
 */
using Facebook.Client.Core.PlatformServices;
using Facebook.Core.Analytics;
using Facebook.Core.Logging;
using Facebook.Data;
using Facebook.Data.Api;
using Facebook.Services.ApplicationServices;
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Background;

namespace Facebook.SocialIntegration
{
    /// <summary>
    /// Background task to process social integration operations.
    /// </summary>
    public sealed class SocialIntegrationService : IBackgroundTask
    {
        /// <summary>
        /// Cancelled by TaskInstance_Canceled and passed to both handler calls, so a cancel
        /// interrupts a pending send.
        /// </summary>
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Runs for each received Windows.ApplicationModel.AppService.AppServiceConnection request.
        /// It starts the communication with the Windows.ApplicationModel.AppService.AppServiceConnection counterpart.
        /// </summary>
        /// <param name="taskInstance">IBackgroundTaskInstance</param>
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            BackgroundTaskDeferral backgroundDeferral = taskInstance.GetDeferral();
            taskInstance.Canceled += this.TaskInstance_Canceled;

            await this.RunTask(taskInstance);

            //Release the background task deferral acquired.
            if (backgroundDeferral != null)
            {
                backgroundDeferral.Complete();
            }
        }

        async private Task RunTask(IBackgroundTaskInstance taskInstance)
        {
            try
            {
                Analytics.RegisterService(new FakeAnalyticsService());

                // The as cast gives null for any other trigger kind; the next line then throws
                // NullReferenceException, which the general catch logs.
                AppServiceTriggerDetails triggerDetails = taskInstance.TriggerDetails as AppServiceTriggerDetails;

                AppServiceConnection appServiceConnection = triggerDetails.AppServiceConnection;
                FileService fileService = new FileService();
                CurrentUserSettingsReader currentUserSettingReader = new CurrentUserSettingsReader(fileService);
                CurrentUser currentUser = await currentUserSettingReader.ReadEncryptedUserSettings();

                SocialIntegrationApi socialIntegrationApi =
                    new SocialIntegrationApi(new RestApiLite(new NetworkService(), null), currentUser);

                Facebook.Client.Core.PlatformServices.SocialIntegrationService socialIntegrationService =
                    new Facebook.Client.Core.PlatformServices.SocialIntegrationService(fileService, socialIntegrationApi);

                SocialIntegrationApp2AppConnectionHandler appToAppConnectionHandler =
                    new SocialIntegrationApp2AppConnectionHandler(appServiceConnection);

                do
                {
                    // A null result from a failed or malformed reply skips the switch, and the
                    // loop asks again unless cancellation was requested.
                    OperationResponse operationResponse = await appToAppConnectionHandler.GetNextOperation(cancellationTokenSource);

                    if (operationResponse != null)
                    {
                        // Payload types not listed here are ignored and get no result message.
                        switch (operationResponse.PayloadType)
                        {
                            case SocialAppContractPayloadType.DownloadHomeFeedOperation:
                            case SocialAppContractPayloadType.DownloadContactFeedOperation:
                                {
                                    // Both feed kinds share one call; the last argument is true
                                    // only for the home feed and false for the contact feed.
                                    await socialIntegrationService.UpdateWhatsNew(
                                        operationResponse.OwnerRemoteId,
                                        operationResponse.FetchMore,
                                        operationResponse.PayloadType == SocialAppContractPayloadType.DownloadHomeFeedOperation);

                                    // These service calls take no token, so a cancel during them
                                    // is only noticed at the next send or the loop test.
                                    await appToAppConnectionHandler.SendOperationResult(operationResponse.OperationId, 0, cancellationTokenSource);
                                }
                                break;
                            // Leaves the loop without sending a result.
                            case SocialAppContractPayloadType.GoodBye:
                                return;

                            case SocialAppContractPayloadType.DownloadDashboardFeedOperation:
                                {
                                    await socialIntegrationService.UpdateContactDashboard(operationResponse.OwnerRemoteId);
                                    await appToAppConnectionHandler.SendOperationResult(operationResponse.OperationId, 0, cancellationTokenSource);
                                }
                                break;
                        }
                    }
                }
                while (!cancellationTokenSource.IsCancellationRequested);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                Log.HandledException(LogArea.Application, ex, "Social integration operation failed", "RunTask");
            }
        }

        /// <summary>
        /// Cancels background task.
        /// </summary>
        /// <param name="sender">IBackgroundTaskInstance</param>
        /// <param name="reason">BackgroundTaskCancellationReason</param>
        void TaskInstance_Canceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            // Only signals. RunTask notices it at the next awaited send, which throws
            // OperationCanceledException and is swallowed silently, or at the loop condition.
            this.cancellationTokenSource.Cancel();
        }
    }
}
