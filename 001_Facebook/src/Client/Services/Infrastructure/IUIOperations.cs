/*
 * Declares the IUIOperations interface; it has no members to implement.
 */
namespace Facebook.Client.Services.Infrastructure
{
    internal interface IUIOperations
    {
    }
}
