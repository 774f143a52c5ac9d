using Facebook.Services.FBServices.Interfaces;

namespace Facebook.Services.PlatformServices.Mock
{
    /// <summary>
    /// Implements the empty interface and adds no members of its own.
    /// </summary>
    internal class PollingServiceFake : IPollingService
    {
    }
}
