using Facebook.Services.ApplicationServices.Interfaces;

namespace Facebook.Client.Core.PlatformServices
{
    internal class SocialIntegrationSetupService : ISocialIntegrationSetupService
    {
    }
}
