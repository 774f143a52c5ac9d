/*
 * Lists stored offline requests, marks one as completed by id asynchronously or as failed at once,
 * and declares events for completed and failed requests.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Facebook.Services.ApplicationServices.Interfaces
{
    internal interface IOfflineRequestService
    {
        event EventHandler<RequestEventArgs> RequestCompleted;

        event EventHandler<RequestEventArgs> RequestFailed;

        Task<List<OfflineRequest>> GetRequests();

        Task CompleteRequest(Guid requestId);

        void FailRequest(Guid requestId);
    }
}
