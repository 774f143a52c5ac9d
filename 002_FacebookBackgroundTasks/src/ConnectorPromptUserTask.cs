/*
 * Holds three background tasks that each remove the existing registrations through
 * BackgroundTaskScheduler.UnRegisterTasks and then show a long toast through PromptUserHelper. The
 * week and after-month tasks also register a follow-up task before the toast. They hold a deferral
 * while the registration is awaited and complete it in finally, even if registration or the toast
 * throws. The one-month task takes no deferral and runs synchronously.
 */
using System;
using System.Threading.Tasks;
using Facebook.Localization;
using Windows.ApplicationModel.Background;

namespace Facebook.BackgroundTasks
{
    internal sealed class PromptUserAfterWeekTask : IBackgroundTask
    {
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            var deferral = taskInstance.GetDeferral();
            // When no deferral is returned, all work is skipped.
            if (deferral != null)
            {
                try
                {
                    BackgroundTaskScheduler.UnRegisterTasks();

                    // Seven days is 10080 minutes, which Register takes as a uint interval.
                    var schedule = TimeSpan.FromDays(7);
                    await BackgroundTaskScheduler.Register((uint)schedule.TotalMinutes, BackgroundTaskScheduler.OneWeekTask).ConfigureAwait(false);

                    PromptUserHelper.ShowToast(AppResources.ConnectorBackgroundOneDayMessage);
                }
                finally
                {
                    deferral.Complete();
                }

            }
        }
    }

    internal sealed class PromptUserOneMonthTask : IBackgroundTask
    {
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            // Both calls are synchronous, so the task is finished when Run returns without needing
            // a deferral.
            BackgroundTaskScheduler.UnRegisterTasks();
            PromptUserHelper.ShowToast(AppResources.ConnectorBackgroundOneMonthMessage);
        }
    }

    internal sealed class PromptUserAfterMonthTask : IBackgroundTask
    {
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            var deferral = taskInstance.GetDeferral();
            if (deferral != null)
            {
                try
                {
                    BackgroundTaskScheduler.UnRegisterTasks();
                    // Thirty days gives 43200 minutes for the follow-up registration.
                    var schedule = TimeSpan.FromDays(30);
                    await BackgroundTaskScheduler.Register((uint)schedule.TotalMinutes, BackgroundTaskScheduler.OneMonthTask).ConfigureAwait(false);

                    PromptUserHelper.ShowToast(AppResources.ConnectorBackgroundOneWeekMessage);
                }
                finally
                {
                    deferral.Complete();
                }

            }
        }
    }
}
