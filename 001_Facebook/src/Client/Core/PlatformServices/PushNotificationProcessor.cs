using System;
using System.Threading.Tasks;
using Facebook.Client.Services.Infrastructure;
using Facebook.Data;
using Facebook.Data.Api;

namespace Facebook.Client.Core.PlatformServices
{
    internal class PushNotificationProcessor
    {
        public PushNotificationProcessor(ICurrentUser currentUser, FacebookDataLoader dataLoader, PhotosApi photos, TileService tileService, ToastService toastService, IUIOperations uiOperations)
        {
        }

        public Task ShowFor(string content)
        {
            throw new NotImplementedException();
        }
    }
}
