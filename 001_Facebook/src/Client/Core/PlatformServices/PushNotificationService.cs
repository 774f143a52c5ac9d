using System;
using System.Threading.Tasks;
using Facebook.Data;

namespace Facebook.Client.Core.PlatformServices
{
    internal class PushNotificationService
    {
        public PushNotificationService(ICurrentUser currentUser, IStorageService storage)
        {
        }

        public Task Initialize(bool isAppLaunch)
        {
            throw new NotImplementedException();
        }
    }
}
