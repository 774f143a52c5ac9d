/*
 * Checks three rules the background tasks rest on. The logger keeps only the areas and priorities
 * it was given and writes one heading. A session counts only when the stored settings carry an
 * access token. Status tracking saves the last outcome of each task. Each test runs in its own
 * HostRun folder.
 */
using System;
using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;
using Facebook.Core.Helpers;
using Facebook.Core.Logging;
using Facebook.Data;
using Facebook.Data.Models;
using Facebook.Services.ApplicationServices;
using Facebook.SocialIntegration;
using Xunit;

namespace Facebook.Tests
{
    /// <summary>
    /// The logging, session and status rules that the background tasks rest on.
    /// </summary>
    public class InfrastructureTests
    {
        [Fact]
        public async Task TheLoggerKeepsOnlyItsAreasAndPrioritiesUnderOneHeading()
        {
            using (HostRun run = new HostRun())
            {
                FacebookLogger logger = new FacebookLogger(new VersionNumberHelper(), "Test", LogArea.Sync | LogArea.Default, LogPriority.All);
                // From here on only Warning and Error are kept, and only in the Sync and Default
                // areas given to the constructor.
                logger.PrioritiesToLog = LogPriority.Warning | LogPriority.Error;
                Log.RegisterLogger(logger);
                Log.Write(LogPriority.Warning, LogArea.Sync, "kept");
                Log.Write(LogPriority.Info, LogArea.Sync, "dropped by priority");
                Log.Write(LogPriority.Error, LogArea.Notifications, "dropped by area");
                await Log.Flush();
                Log.Write(LogPriority.Error, LogArea.Default, "second flush");
                await Log.Flush();
                // Two flushes are started before either is awaited, with 500 lines each; both
                // batches must land whole and in order.
                Task[] together = new Task[2];
                for (int flush = 0; flush < 2; flush++)
                {
                    for (int i = 0; i < 500; i++)
                    {
                        Log.Write(LogPriority.Error, LogArea.Default, $"together {flush} {i}");
                    }

                    together[flush] = Log.Flush();
                }

                await Task.WhenAll(together);
                Log.RegisterLogger(null);

                string[] lines = run.LocalFile("Test.log").TrimEnd().Split('\n');
                // 1003 lines: the heading, kept, second flush and the 1000 together lines. The
                // heading is not repeated after later flushes.
                Assert.Equal(1003, lines.Length);
                Assert.Equal("--- Test log, version 1.0.0.0 ---", lines[0]);
                Assert.EndsWith("Warning Sync: kept", lines[1]);
                Assert.EndsWith("Error Default: second flush", lines[2]);
                for (int i = 0; i < 1000; i++)
                {
                    // Line i + 3 holds batch i / 500, entry i % 500; for example, i = 501 gives
                    // together 1 1.
                    Assert.EndsWith($"Error Default: together {i / 500} {i % 500}", lines[i + 3]);
                }
            }
        }

        [Fact]
        public async Task ASessionCountsOnlyWithAnAccessToken()
        {
            using (HostRun run = new HostRun())
            {
                CurrentUser user = new CurrentUser();
                AppDataStorageService storage = new AppDataStorageService(null, user);
                // No settings are stored yet, so there is no session.
                Assert.False(await LoginHelper.EnsureUserSessionIsLoaded(user, storage));

                await new FileService().WriteFile("userSettings", new UserSettings { UserId = "300" });
                // Settings with a user id but no access token still give no session.
                Assert.False(await LoginHelper.EnsureUserSessionIsLoaded(user, storage));

                await run.Host("signin", "100", "Ann Lee", "tok1");
                Assert.True(await LoginHelper.EnsureUserSessionIsLoaded(user, storage));
                Assert.Equal("tok1", user.UserSettings.AccessToken);
            }
        }

        [Fact]
        public void StatusTrackingKeepsTheLastOutcome()
        {
            using (HostRun run = new HostRun())
            {
                // Each run saves its outcome under the task name followed by Status. The throwing
                // run rethrows its exception, and its outcome is kept as Failed.
                BackgroundTaskService.RunWithStatusTracking(FacebookBackgroundTask.Upload, () => Task.CompletedTask);
                Assert.Throws<InvalidOperationException>(() => BackgroundTaskService.RunWithStatusTracking(FacebookBackgroundTask.RoamingDualSync, () => throw new InvalidOperationException()));

                SettingsService settings = new SettingsService();
                Assert.Equal("Completed", settings.GetValue<BackgroundTaskService.BackgroundTaskStatus>("UploadStatus", null).Status);
                Assert.Equal("Failed", settings.GetValue<BackgroundTaskService.BackgroundTaskStatus>("RoamingDualSyncStatus", null).Status);
            }
        }
    }
}
