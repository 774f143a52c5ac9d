// Stands in for Windows.System.UserProfile.LockScreen of the Windows Runtime: the image set is kept
// in the System store (LockScreen).
namespace Windows.System.UserProfile
{
    using global::System.Collections.Generic;
    using global::System.Threading.Tasks;
    using Windows.Storage;

    public static class LockScreen
    {
        public static Task SetImageFileAsync(IStorageFile value)
        {
            SystemStore.Update<Dictionary<string, string>>("LockScreen", lockScreen => lockScreen["Image"] = value.Path);
            return Task.CompletedTask;
        }
    }
}
