/*
 * Opens links of the app's protocol by handing them to the Windows launcher.
 */
using System;
using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;
using Facebook.Client.Services.Infrastructure;
using Facebook.Core.Helpers;
using Facebook.Core.PlatformServices;
using Windows.System;

namespace Facebook.Client.Core.Infrastructure
{
    internal class CommonNavigation : INavigationService
    {
        public CommonNavigation(ILocator locator, AppLifecycleNotificationService appLifecycleNotificationService, IStorageService storageService, IUriResolver uriResolver, DeviceHelper deviceHelper)
        {
        }

        /// <summary>
        /// Opens the app at a link of its own protocol.
        /// </summary>
        public async Task NavigateToProtocolLink(Uri link)
        {
            // LaunchUriAsync passes the link to the app the system associates with its scheme and
            // completes once the launch request has been handled.
            await Launcher.LaunchUriAsync(link);
        }
    }
}
