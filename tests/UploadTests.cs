/*
 * Tests sign in through a HostRun host, write a two-request offline queue and stub API answers
 * under run.Data, then start the upload background task against that folder. Each test changes
 * which answers exist or whether the user is signed in, and then checks the requests log, the
 * queue file left behind, any shown toasts and the stored status.
 */
using System.IO;
using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;
using Facebook.Services.ApplicationServices;
using Windows.UI.Notifications;
using Xunit;

namespace Facebook.Tests
{
    /// <summary>
    /// The upload of requests queued while offline, as Windows starts UploadBackgroundTask.
    /// </summary>
    public class UploadTests
    {
        private const string Task = "Facebook.BackgroundTasks.UploadBackgroundTask";

        /// <summary>
        /// Only me/feed gets an answer file here, so the me/photos request gets a 404 unless a test
        /// adds photos.json. The two distinct Ids let later asserts tell which entry stayed queued.
        /// </summary>
        private static async Task<HostRun> SignedInWithQueue()
        {
            HostRun run = new HostRun();
            await run.Host("signin", "100", "Ann Lee", "tok1");
            // The queue is written straight into LocalState after sign-in, so the task reads it as
            // pending offline requests.
            File.WriteAllText(Path.Combine(run.Folder, "AppData", "LocalState", "offlineRequests"), "[{\"Id\":\"11111111-1111-1111-1111-111111111111\",\"Path\":\"me/feed\",\"Form\":{\"message\":\"Hello from the train\"}},{\"Id\":\"22222222-2222-2222-2222-222222222222\",\"Path\":\"me/photos\",\"Form\":{\"caption\":\"View\"}}]");
            Directory.CreateDirectory(Path.Combine(run.Data, "v2.2", "me"));
            File.WriteAllText(Path.Combine(run.Data, "v2.2", "me", "feed.json"), "{\"id\":\"p1\"}");
            return run;
        }

        [Fact]
        public async Task AnsweredRequestsAreSentAndLeaveTheQueue()
        {
            using (HostRun run = await SignedInWithQueue())
            {
                // With both answer files present, both requests succeed, so the queue should be
                // left as an empty JSON array.
                File.WriteAllText(Path.Combine(run.Data, "v2.2", "me", "photos.json"), "{\"id\":\"p2\"}");

                await run.Host("run", Task, "--api", run.Data);

                Assert.Contains("message=Hello+from+the+train -> v2.2/me/feed.json", run.RequestsLog);
                Assert.Contains("caption=View -> v2.2/me/photos.json", run.RequestsLog);
                Assert.Equal("[]", run.LocalFile("offlineRequests"));
                Assert.Empty(ToastNotificationManager.ReadShownToasts());
                Assert.Contains("The upload has succeeded", run.LocalFile("Background.log"));
                Assert.Equal("Completed", new SettingsService().GetValue<BackgroundTaskService.BackgroundTaskStatus>("UploadStatus", null).Status);
            }
        }

        [Fact]
        public async Task AFailedRequestStaysQueuedAndARetryToastIsShown()
        {
            using (HostRun run = await SignedInWithQueue())
            {
                await run.Host("run", Task, "--api", run.Data);

                Assert.Contains("caption=View -> 404", run.RequestsLog);
                // The answered feed request leaves the queue while the failed photos request
                // stays, so entries are removed one by one rather than all at once.
                Assert.DoesNotContain("11111111", run.LocalFile("offlineRequests"));
                Assert.Contains("22222222", run.LocalFile("offlineRequests"));
                ShownToast toast = Assert.Single(ToastNotificationManager.ReadShownToasts());
                Assert.Contains("FBType=\"RetryAction\"", toast.Xml);
                Assert.Contains(Facebook.Localization.AppResources.ShareNetworkError, toast.Xml);
            }
        }

        [Fact]
        public async Task SignedOutNothingIsSent()
        {
            using (HostRun run = await SignedInWithQueue())
            {
                // The test removes the stored settings to sign the user out; the task still
                // completes its deferral but logs no request.
                File.Delete(Path.Combine(run.Folder, "AppData", "LocalState", "userSettings.v2.dat"));

                string output = await run.Host("run", Task, "--api", run.Data);

                Assert.Contains("Deferral completed", output);
                Assert.Equal(string.Empty, run.RequestsLog);
            }
        }
    }
}
