/*
 * Declares the ISetLockScreenTaskClass interface; it has no members to implement.
 */
namespace Facebook.Core.Infrastructure
{
    internal interface ISetLockScreenTaskClass
    {
    }
}
