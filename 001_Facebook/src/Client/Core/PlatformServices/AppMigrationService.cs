using System;
using System.Threading.Tasks;
using Windows.System;

namespace Facebook.Client.Core.PlatformServices
{
    internal class AppMigrationService
    {
        private const string FacebookAppPackageFamilyName = "Facebook.Facebook_8xx8rvfyw5nnt";

        /// <summary>
        /// Whether the publisher's other app, which takes over these tasks, is installed.
        /// </summary>
        public async Task<bool> IsFacebookAppInstalled()
        {
            LaunchQuerySupportStatus status = await Launcher.QueryUriSupportAsync(new Uri("fb:"), LaunchQuerySupportType.Uri, FacebookAppPackageFamilyName);
            return status == LaunchQuerySupportStatus.Available;
        }
    }
}
