// Stands in for Windows.System.Launcher of the Windows Runtime: an app counts as installed when
// the System store's InstalledApps list names its package family; launched addresses are kept in
// LaunchedUris.
namespace Windows.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Threading.Tasks;

    public enum LaunchQuerySupportType
    {
        Uri = 0,
    }

    public enum LaunchQuerySupportStatus
    {
        Available = 0,
        AppNotInstalled = 1,
    }

    public static class Launcher
    {
        public static Task<LaunchQuerySupportStatus> QueryUriSupportAsync(Uri uri, LaunchQuerySupportType launchQuerySupportType, string packageFamilyName)
        {
            bool installed = SystemStore.Read<List<string>>("InstalledApps").Contains(packageFamilyName);
            return Task.FromResult(installed ? LaunchQuerySupportStatus.Available : LaunchQuerySupportStatus.AppNotInstalled);
        }

        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            SystemStore.Update<List<string>>("LaunchedUris", launched => launched.Add(uri.ToString()));
            return Task.FromResult(true);
        }
    }
}
