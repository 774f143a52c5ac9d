using System;
using System.Threading.Tasks;
using Facebook.Services.ApplicationServices.Interfaces;

namespace Facebook.Services.ApplicationServices
{
    internal class OfflineRequestBackgroundUploadService : IOfflineRequestBackgroundUploadService
    {
        public OfflineRequestBackgroundUploadService(IOfflineRequestService offlineRequestService)
        {
        }

        public Task ProcessOfflineRequests()
        {
            throw new NotImplementedException();
        }

        public void Cancel()
        {
            throw new NotImplementedException();
        }
    }
}
