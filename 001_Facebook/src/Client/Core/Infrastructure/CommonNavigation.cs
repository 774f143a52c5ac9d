using Facebook.Client.Core.PlatformServices;
using Facebook.Client.Services.Infrastructure;
using Facebook.Core.Helpers;
using Facebook.Core.PlatformServices;

namespace Facebook.Client.Core.Infrastructure
{
    internal class CommonNavigation : INavigationService
    {
        public CommonNavigation(ILocator locator, AppLifecycleNotificationService appLifecycleNotificationService, IStorageService storageService, IUriResolver uriResolver, DeviceHelper deviceHelper)
        {
        }
    }
}
