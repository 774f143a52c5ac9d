using Facebook.Client.Core.Infrastructure;
using Facebook.Data;

namespace Facebook.Client.Core.PlatformServices
{
    internal class TileService
    {
        public TileService(ICurrentUser currentUser, SettingsService settings, ILocator locator)
        {
        }
    }
}
