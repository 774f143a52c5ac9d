using System;
using System.Threading.Tasks;
using Facebook.Data;
using Facebook.Data.Api;
using Facebook.Services.ApplicationServices.Interfaces;

namespace Facebook.Client.Core.PlatformServices
{
    internal class CalendarSyncService : ICalendarSyncService
    {
        public CalendarSyncService(bool isBackground, EventApi eventApi, SettingsService settings, ICurrentUser currentUser, IStorageService storage, IProgress<int> progress)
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
