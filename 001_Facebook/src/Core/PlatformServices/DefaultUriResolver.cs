/*
 * Implements IUriResolver, which declares no members, with an empty class.
 */
namespace Facebook.Core.PlatformServices
{
    internal class DefaultUriResolver : IUriResolver
    {
    }
}
