/*
 * Declares the DeviceHelper class; it has no members or state.
 */
namespace Facebook.Core.Helpers
{
    internal class DeviceHelper
    {
    }
}
