using System;
using System.Threading.Tasks;
using Facebook.Client.Services.Infrastructure;
using Facebook.Data;
using Facebook.Data.Api;
using Facebook.Services.ApplicationServices.Interfaces;

namespace Facebook.Client.Core.PlatformServices
{
    internal class ContactSyncService : IContactSyncService
    {
        public ContactSyncService(bool isBackground, ICurrentUser currentUser, IUIOperations uiOperations, RestApiLite restApi, ProfileApi profileApi, BirthdaySyncService birthdaySync, IStorageService storage, SettingsService settings, Lazy<ISocialIntegrationSetupService> socialIntegrationSetup, IProgress<int> progress)
        {
        }

        public bool SyncEnabled
        {
            get { throw new NotImplementedException(); }
        }

        public Task PerformSync()
        {
            throw new NotImplementedException();
        }

        public void ForceFastReleaseLock()
        {
            throw new NotImplementedException();
        }

        public void Cancel()
        {
            throw new NotImplementedException();
        }
    }
}
