using Facebook.Data;
using Facebook.SocialIntegration;

namespace Facebook.Client.Core.PlatformServices
{
    /// <summary>
    /// The app's own files in the local folder, for the current user.
    /// </summary>
    internal interface IStorageService
    {
        FileService FileService { get; }

        ICurrentUser CurrentUser { get; }
    }
}
