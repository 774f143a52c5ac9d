using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;
using Facebook.Services.ApplicationServices.Interfaces;

namespace Facebook.Services.ApplicationServices
{
    /// <summary>
    /// The queue of requests saved while offline, kept in the local folder's "offlineRequests".
    /// </summary>
    internal class OfflineRequestService : IOfflineRequestService
    {
        private const string QueueFile = "offlineRequests";

        private readonly IStorageService storage;

        public OfflineRequestService(IStorageService storage)
        {
            this.storage = storage;
        }

        public event EventHandler<RequestEventArgs> RequestCompleted;

        public event EventHandler<RequestEventArgs> RequestFailed;

        /// <summary>
        /// Read at once, so that a handler of the events sees the queue as the event left it.
        /// </summary>
        public Task<List<OfflineRequest>> GetRequests()
        {
            return Task.FromResult(this.storage.FileService.ReadFile<List<OfflineRequest>>(QueueFile).GetAwaiter().GetResult() ?? new List<OfflineRequest>());
        }

        /// <summary>
        /// The request leaves the queue, then RequestCompleted is raised.
        /// </summary>
        public async Task CompleteRequest(Guid requestId)
        {
            List<OfflineRequest> requests = await this.GetRequests().ConfigureAwait(false);
            requests.RemoveAll(r => r.Id == requestId);
            await this.storage.FileService.WriteFile(QueueFile, requests).ConfigureAwait(false);
            this.RequestCompleted?.Invoke(this, new RequestEventArgs(requestId));
        }

        /// <summary>
        /// The request stays in the queue for a later try.
        /// </summary>
        public void FailRequest(Guid requestId)
        {
            this.RequestFailed?.Invoke(this, new RequestEventArgs(requestId));
        }
    }
}
