/*
 * Hands services one injector, the current user, and the data and application service locators.
 */
using Facebook.Data;

namespace Facebook.Client.Core.Infrastructure
{
    internal interface ILocator
    {
        CommonApplicationServicesLocator AppServices { get; }

        DataServicesLocator Data { get; }

        ICurrentUser CurrentUser { get; }

        Injector Injector { get; }
    }
}
