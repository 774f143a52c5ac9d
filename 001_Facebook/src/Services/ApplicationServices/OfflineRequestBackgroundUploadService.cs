using System.Threading;
using System.Threading.Tasks;
using Facebook.Data.Api;
using Facebook.Services.ApplicationServices.Interfaces;
using Newtonsoft.Json.Linq;

namespace Facebook.Services.ApplicationServices
{
    /// <summary>
    /// Sends the queued requests one after the other until cancelled.
    /// </summary>
    internal class OfflineRequestBackgroundUploadService : IOfflineRequestBackgroundUploadService
    {
        private readonly IOfflineRequestService offlineRequestService;
        private readonly FacebookApi facebookApi;
        /// <summary>
        /// Once cancelled it stays cancelled, so later calls send nothing.
        /// </summary>
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        public OfflineRequestBackgroundUploadService(IOfflineRequestService offlineRequestService, FacebookApi facebookApi)
        {
            this.offlineRequestService = offlineRequestService;
            this.facebookApi = facebookApi;
        }

        public async Task ProcessOfflineRequests()
        {
            // The queue is read once, before the loop starts.
            foreach (OfflineRequest request in await this.offlineRequestService.GetRequests().ConfigureAwait(false))
            {
                // Checked only between requests; a post already under way is not cut short.
                if (this.cancellation.IsCancellationRequested)
                {
                    return;
                }

                ApiResponse<JObject> sent = await this.facebookApi.Post(request.Path, request.Form).ConfigureAwait(false);
                if (sent.HasResponse)
                {
                    await this.offlineRequestService.CompleteRequest(request.Id).ConfigureAwait(false);
                }
                else
                {
                    // A failed request stays queued, so the next call sends it again.
                    this.offlineRequestService.FailRequest(request.Id);
                }
            }
        }

        public void Cancel()
        {
            this.cancellation.Cancel();
        }
    }
}
