/*
 * Declares the same enabled, sync, lock-release and cancel members as the calendar sync, for
 * contacts.
 */
using System.Threading.Tasks;

namespace Facebook.Services.ApplicationServices.Interfaces
{
    internal interface IContactSyncService
    {
        bool SyncEnabled { get; }

        Task PerformSync();

        void ForceFastReleaseLock();

        void Cancel();
    }
}
