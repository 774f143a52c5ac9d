using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;
using Facebook.Services.ApplicationServices.Interfaces;

namespace Facebook.Services.ApplicationServices
{
    internal class OfflineRequestService : IOfflineRequestService
    {
        public OfflineRequestService(IStorageService storage)
        {
        }

        public event EventHandler<RequestEventArgs> RequestCompleted;

        public event EventHandler<RequestEventArgs> RequestFailed;

        public Task<List<OfflineRequest>> GetRequests()
        {
            throw new NotImplementedException();
        }
    }
}
