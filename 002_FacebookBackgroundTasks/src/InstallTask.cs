/*
 * Background task that removes the push task registration and then registers the app's background
 * tasks again through InitializeTasks2.
 */
namespace Facebook.BackgroundTasks
{
    using System.Linq;
    using Windows.ApplicationModel.Background;
    using Windows.Storage;
    using Windows.Storage.Streams;
    using Facebook.Client.Core;
    using Facebook.Client.Core.PlatformServices;

#pragma warning disable 0108
    public sealed partial class InstallTask : IBackgroundTask
#pragma warning restore 0108
    {
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            // Initialize skips any name that is already registered, so removing the push task
            // first makes it register again with the current entry point and trigger.
            UnRegisterTasks();
            new Infrastructure.InitializeTasks2().Initialize();
        }

        public static void UnRegisterTasks()
        {
            var task = Windows.ApplicationModel.Background.BackgroundTaskRegistration.AllTasks.Where(t => t.Value.Name == "Push Notification Task").Select(t => t.Value).FirstOrDefault();

            if (task != null)
            {
                task.Unregister(true);
            }
        }
    }
}
