/*
 * Background task that, once the stored user session loads successfully, asks the lock screen
 * helper to move to the next lock screen image. A deferral keeps the task alive across the awaits
 * and is completed on every path.
 */
using System;
using System.Threading.Tasks;
using Facebook.BackgroundTasks.Infrastructure;
using Facebook.Core.Helpers;
using Facebook.Core.Infrastructure;
using Windows.ApplicationModel.Background;

namespace Facebook.BackgroundTasks
{
    internal sealed class LockScreenImageTask : XamlRenderingBackgroundTask, ISetLockScreenTaskClass
    {
        protected override async void OnRun(IBackgroundTaskInstance taskInstance)
        {
            var deferral = taskInstance.GetDeferral();
            try
            {
                var locator = new BackgroundLocator("Background");
                var lockScreenHelper = locator.AppServices.LockScreenHelper;
                var loggedIn = await LoginHelper.EnsureUserSessionIsLoaded(locator.CurrentUser, locator.AppServices.StorageService).ConfigureAwait(false);
                if (loggedIn)
                {
                    await lockScreenHelper.SetNextLockScreenImage().ConfigureAwait(false);
                }
            }
            finally
            {
                // This runs in the finally block, so the system is told the task has ended even
                // when session loading or image setting throws.
                deferral.Complete();
            }
        }
    }
}
