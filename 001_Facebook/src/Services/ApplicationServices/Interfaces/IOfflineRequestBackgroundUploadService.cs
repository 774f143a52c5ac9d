/*
 * Declares a service that processes stored offline requests asynchronously and can be cancelled.
 */
using System.Threading.Tasks;

namespace Facebook.Services.ApplicationServices.Interfaces
{
    internal interface IOfflineRequestBackgroundUploadService
    {
        Task ProcessOfflineRequests();

        void Cancel();
    }
}
