/*
 * Carries the file service and current user that storage callers use.
 */
using Facebook.Data;
using Facebook.SocialIntegration;

namespace Facebook.Client.Core.PlatformServices
{
    internal class AppDataStorageService : IStorageService
    {
        public AppDataStorageService(FileService fileService, ICurrentUser currentUser)
        {
            // A null file service is replaced by a new FileService.
            this.FileService = fileService ?? new FileService();
            this.CurrentUser = currentUser;
        }

        public FileService FileService { get; private set; }

        public ICurrentUser CurrentUser { get; private set; }
    }
}
