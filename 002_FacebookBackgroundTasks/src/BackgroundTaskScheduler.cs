/*
 * Registers and removes recurring background tasks that are identified by the three name
 * constants. When the task itself runs, it registers the one-day task, holding a deferral until
 * registration finishes. UnRegisterTasks removes every registration whose name matches a constant.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;

namespace Facebook.BackgroundTasks
{
    internal sealed class BackgroundTaskScheduler : IBackgroundTask
    {
        internal const string OneDayTask = "Facebook.BackgroundTasks.PromptUserAfterWeekTask";
        internal const string OneWeekTask = "Facebook.BackgroundTasks.PromptUserAfterMonthTask";
        internal const string OneMonthTask = "Facebook.BackgroundTasks.PromptUserOneMonthTask";

        public static void UnRegisterTasks()
        {
            foreach (var task in BackgroundTaskRegistration.AllTasks)
            {
                if (task.Value.Name == BackgroundTaskScheduler.OneDayTask ||
                    task.Value.Name == BackgroundTaskScheduler.OneWeekTask ||
                    task.Value.Name == BackgroundTaskScheduler.OneMonthTask)
                {
                    // Passing false lets an instance that is already running finish instead of
                    // being cancelled.
                    task.Value.Unregister(false);
                }
            }
        }

        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            // One day is 1440 minutes, which is used as the TimeTrigger period.
            uint timeInMinutes = (uint)TimeSpan.FromDays(1).TotalMinutes;

            var curDeferral = taskInstance.GetDeferral();
            if (curDeferral != null)
            {
                try
                {
                    await Register(timeInMinutes, BackgroundTaskScheduler.OneDayTask).ConfigureAwait(false);
                }
                finally
                {
                  curDeferral.Complete();
                }
            }
        }

        /// <summary>
        /// Registers only when background access is neither Denied nor Unspecified and no task with
        /// the same name exists, so repeated calls do not add duplicates. The name is also used as
        /// the entry point, so it must name a task class. A TimeTrigger whose second argument is
        /// false repeats rather than firing once.
        /// </summary>
        internal static async Task Register(uint minutes, string taskName)
        {
            var access = await BackgroundExecutionManager.RequestAccessAsync();

            if (access != BackgroundAccessStatus.Denied && access != BackgroundAccessStatus.Unspecified && !BackgroundTaskRegistration.AllTasks.Any(t => t.Value.Name == taskName))
            {
                var time = new TimeTrigger(minutes, false);

                var builder = new BackgroundTaskBuilder();
                builder.Name = taskName;
                builder.TaskEntryPoint = taskName;
                builder.SetTrigger(time);
                builder.Register();
            }
        }
    }
}
