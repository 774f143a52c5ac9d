/*
 * Has no members; it is registered and resolved as a shared service.
 */
namespace Facebook.Client.Core.PlatformServices
{
    internal class AppLifecycleNotificationService
    {
    }
}
