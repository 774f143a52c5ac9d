/*
 * Runs the task host in process through HostRun, with a fresh app data folder per test. Each test
 * then checks what would be left on the machine: the background task registrations, the toasts
 * shown, the trace output or the analytics context. Registrations are read back sorted by name, so
 * an index picks a fixed task. The tests cover the prompt chain started by the scheduler, the push
 * tasks registered again on install, the cases where install registers nothing, and the name a
 * task gives its analytics.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Facebook.BackgroundTasks.Infrastructure;
using Facebook.Core.Analytics;
using Facebook.Core.Logging;
using Microsoft.ApplicationInsights;
using Windows.ApplicationModel.Background;
using Windows.UI.Notifications;
using Xunit;

namespace Facebook.Tests
{
    /// <summary>
    /// Prompt scheduling and task registration, as Windows starts the tasks and the main app calls
    /// InitializeTasks2.
    /// </summary>
    public class BackgroundTaskRegistrationTests
    {
        private static BackgroundTaskRegistration[] Registrations
        {
            // Sorting by name fixes the order, for instance Keep Notification Channel Alive Task,
            // Notification Action Task, Push Notification Task, which the install test reads as
            // indexes 0, 1 and 2.
            get { return BackgroundTaskRegistration.AllTasks.Values.Cast<BackgroundTaskRegistration>().OrderBy(r => r.Name).ToArray(); }
        }

        [Fact]
        public async Task TheSchedulerRegistersTheOneDayPromptOnce()
        {
            using (HostRun run = new HostRun())
            {
                await run.Host("run", "Facebook.BackgroundTasks.BackgroundTaskScheduler");
                // A second run must not add a second registration, or Assert.Single below fails.
                await run.Host("run", "Facebook.BackgroundTasks.BackgroundTaskScheduler");

                BackgroundTaskRegistration day = Assert.Single(Registrations);
                Assert.Equal("Facebook.BackgroundTasks.PromptUserAfterWeekTask", day.Name);
                Assert.Equal(day.Name, day.TaskEntryPoint);
                Assert.Equal("TimeTrigger 1440 minutes, recurring", day.Trigger);
            }
        }

        [Fact]
        public async Task EachPromptShowsItsMessageAndSchedulesTheNext()
        {
            using (HostRun run = new HostRun())
            {
                await run.Host("run", "Facebook.BackgroundTasks.BackgroundTaskScheduler");

                // Each fire shows one toast and replaces the registration with the next step: 1440
                // minutes (a day), then 10080 (seven days), then 43200 (thirty days). After the
                // last fire no task is left.
                await run.Host("fire", "Facebook.BackgroundTasks.PromptUserAfterWeekTask");
                Assert.Equal("TimeTrigger 10080 minutes, recurring", Assert.Single(Registrations).Trigger);
                // Fires whatever task is registered at this point, by its current name.
                await run.Host("fire", Registrations[0].Name);
                Assert.Equal("TimeTrigger 43200 minutes, recurring", Assert.Single(Registrations).Trigger);
                await run.Host("fire", Registrations[0].Name);

                Assert.Empty(Registrations);
                var toasts = ToastNotificationManager.ReadShownToasts().Select(t => t.Xml).ToArray();
                Assert.Equal(3, toasts.Length);
                Assert.Contains("busy today", toasts[0]);
                Assert.Contains("It's been a week", toasts[1]);
                Assert.Contains("It's been a month", toasts[2]);
            }
        }

        [Fact]
        public async Task InstallRegistersThePushTasksAgainOnce()
        {
            using (HostRun run = new HostRun())
            {
                await run.Host("initialize");
                // Keeps the push task registered by initialize, so the test can check that install
                // replaces it.
                Guid stalePush = Registrations.Single(r => r.Name == "Push Notification Task").TaskId;

                await run.Host("run", "Facebook.BackgroundTasks.InstallTask");

                Assert.Equal(new[] { "Keep Notification Channel Alive Task", "Notification Action Task", "Push Notification Task" }, Registrations.Select(r => r.Name));
                Assert.Equal(new[] { "Facebook.BackgroundTasks.KeepChannelAliveTask", "Facebook.BackgroundTasks.NotificationActionTask2", "Facebook.BackgroundTasks.PushNotificationTask2" }, Registrations.Select(r => r.TaskEntryPoint));
                Assert.Equal("TimeTrigger 360 minutes, recurring", Registrations[0].Trigger);
                Assert.Equal(new[] { "InternetAvailable" }, Registrations[0].Conditions);
                Assert.Equal("ToastNotificationActionTrigger", Registrations[1].Trigger);
                Assert.Equal("PushNotificationTrigger", Registrations[2].Trigger);
                // A new TaskId shows the push task was registered again rather than left as it
                // was.
                Assert.NotEqual(stalePush, Registrations[2].TaskId);

                await run.Host("unregister");
                Assert.Empty(Registrations);
            }
        }

        [Fact]
        public async Task InstallRegistersNothingBesideTheOtherAppOrWithoutAccess()
        {
            using (HostRun run = new HostRun())
            {
                // With no logger registered, the assertions expect the log lines in the trace
                // output, which the listener collects in debug.
                Log.RegisterLogger(null);
                StringWriter debug = new StringWriter();
                TextWriterTraceListener listener = new TextWriterTraceListener(debug);
                Trace.Listeners.Add(listener);
                try
                {
                    await run.Host("run", "Facebook.BackgroundTasks.InstallTask", "--access-denied");
                    // Marks another app as installed in the System store; the second run finds it
                    // and so registers nothing.
                    Directory.CreateDirectory(Path.Combine(run.Folder, "AppData", "System"));
                    File.WriteAllText(Path.Combine(run.Folder, "AppData", "System", "InstalledApps.json"), "[\"Facebook.Facebook_8xx8rvfyw5nnt\"]");
                    await run.Host("run", "Facebook.BackgroundTasks.InstallTask");
                }
                finally
                {
                    // Removed in finally so that trace output of later tests does not reach this
                    // writer.
                    Trace.Listeners.Remove(listener);
                }

                Assert.Empty(Registrations);
                Assert.Contains("Info Default: Background Access has been denied", debug.ToString());
                Assert.Contains("Info Default: Tasks have been ignored due to other app detected", debug.ToString());
            }
        }

        [Fact]
        public async Task ATaskStartsAnalyticsUnderItsNameAndABlankNameIsRefused()
        {
            using (HostRun run = new HostRun())
            {
                await run.Host("run", "Facebook.BackgroundTasks.NotificationActionTask2");

                // Analytics keeps its service in a private static field, read here by reflection;
                // awaiting Initialize gives the TelemetryClient the task set up.
                object service = typeof(Analytics).GetField("service", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                TelemetryClient client = await (Task<TelemetryClient>)((IAnalyticsService)service).Initialize();
#pragma warning disable 618
                Assert.Equal("Notification Action", client.Context.Properties["BackgroundTask"]);
#pragma warning restore 618
                // A name of only white space is refused.
                Assert.Throws<ArgumentException>(() => BackgroundAnalyticsService.InitializeBackgroundAnalytics(" "));
            }
        }
    }
}
