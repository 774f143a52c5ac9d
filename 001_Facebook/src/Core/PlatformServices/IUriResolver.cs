/*
 * Declares the IUriResolver interface; it has no members to implement.
 */
namespace Facebook.Core.PlatformServices
{
    internal interface IUriResolver
    {
    }
}
