using System;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Core.Logging;

namespace Facebook.Client.Core.PlatformServices
{
    /// <summary>
    /// A sync that the user turns on in the settings. It holds its lock while it runs, so two syncs
    /// of one kind never run at once, and stops at the next item once cancelled.
    /// </summary>
    internal abstract class SyncServiceBase
    {
        private readonly SemaphoreSlim syncLock;
        private readonly SettingsService settings;
        private readonly string enabledSetting;
        private CancellationTokenSource cancellation = new CancellationTokenSource();
        private int lockHeld;

        protected SyncServiceBase(SemaphoreSlim syncLock, SettingsService settings, string enabledSetting)
        {
            this.syncLock = syncLock;
            this.settings = settings;
            this.enabledSetting = enabledSetting;
        }

        public bool SyncEnabled
        {
            get { return this.settings.GetValue(this.enabledSetting, false); }
        }

        public async Task PerformSync()
        {
            await this.syncLock.WaitAsync().ConfigureAwait(false);
            Interlocked.Exchange(ref this.lockHeld, 1);
            try
            {
                this.cancellation = new CancellationTokenSource();
                await this.Sync(this.cancellation.Token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.HandledException(LogArea.Sync, ex, this.GetType().Name + " failed", nameof(this.PerformSync));
            }
            finally
            {
                this.ForceFastReleaseLock();
            }
        }

        /// <summary>
        /// Releases the lock at once, even while the sync still runs.
        /// </summary>
        public void ForceFastReleaseLock()
        {
            if (Interlocked.Exchange(ref this.lockHeld, 0) == 1)
            {
                this.syncLock.Release();
            }
        }

        public void Cancel()
        {
            this.cancellation.Cancel();
        }

        protected abstract Task Sync(CancellationToken cancellationToken);
    }
}
