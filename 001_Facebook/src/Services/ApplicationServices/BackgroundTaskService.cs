using System;
using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;

namespace Facebook.Services.ApplicationServices
{
    internal static class BackgroundTaskService
    {
        /// <summary>
        /// Runs the work to its end, keeping the task's last status (running, then completed or
        /// failed, with the time) in the settings under "&lt;task&gt;Status".
        /// </summary>
        public static void RunWithStatusTracking(FacebookBackgroundTask task, Func<Task> work)
        {
            SettingsService settings = new SettingsService();
            string key = task + "Status";
            settings.SetValue(key, new BackgroundTaskStatus { Status = "Running", Time = DateTimeOffset.Now });
            try
            {
                work().GetAwaiter().GetResult();
                settings.SetValue(key, new BackgroundTaskStatus { Status = "Completed", Time = DateTimeOffset.Now });
            }
            catch (Exception)
            {
                settings.SetValue(key, new BackgroundTaskStatus { Status = "Failed", Time = DateTimeOffset.Now });
                throw;
            }
        }

        internal class BackgroundTaskStatus
        {
            public string Status { get; set; }

            public DateTimeOffset Time { get; set; }
        }
    }
}
