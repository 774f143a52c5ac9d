/*
 * Drives the toast action background task through the host with action JSON as a toast would carry
 * it, then checks the requests logged against the API folder, the toast shown and the notification
 * log. SignedIn signs in with token tok1 and writes a success answer for each endpoint that the
 * reply, confirm and RSVP actions post to. One HostRun keeps a single request log across its host
 * calls, so several runs can be checked together.
 */
using System.IO;
using System.Threading.Tasks;
using Windows;
using Windows.UI.Notifications;
using Xunit;

namespace Facebook.Tests
{
    /// <summary>
    /// Actions taken on the push toasts, as Windows starts NotificationActionTask2 with them.
    /// </summary>
    public class NotificationActionTests
    {
        private const string Task = "Facebook.BackgroundTasks.NotificationActionTask2";

        private static async Task<HostRun> SignedIn()
        {
            HostRun run = new HostRun();
            await run.Host("signin", "100", "Ann Lee", "tok1");
            // The paths follow the object ids used below: comment 200_1, thread t9, friend request
            // 201 and event 700 answered maybe.
            foreach (string path in new[] { "v2.2/200_1/comments.json", "v2.2/t9/messages.json", "v2.2/me/friends/201.json", "v2.2/700/maybe.json" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(run.Data, path)));
                File.WriteAllText(Path.Combine(run.Data, path), "{\"success\":true}");
            }

            return run;
        }

        [Fact]
        public async Task EachActionOfTheToastsIsCarriedOut()
        {
            using (HostRun run = await SignedIn())
            {
                // The --input pair is the text typed into the toast input with id reply.
                await run.Host("run", Task, "--api", run.Data, "--toast-action", "{\"type\":\"reply\",\"kind\":\"comment\",\"object_id\":\"200_1\"}", "--input", "reply=Thanks a lot!");
                await run.Host("run", Task, "--api", run.Data, "--toast-action", "{\"type\":\"reply\",\"kind\":\"message\",\"object_id\":\"t9\"}", "--input", "reply=On my way");
                await run.Host("run", Task, "--api", run.Data, "--toast-action", "{\"type\":\"confirm\",\"kind\":\"friend_request\",\"object_id\":\"201\"}");
                await run.Host("run", Task, "--api", run.Data, "--toast-action", "{\"type\":\"rsvp\",\"kind\":\"event\",\"object_id\":\"700\",\"answer\":\"maybe\"}");
                string open = await run.Host("run", Task, "--api", run.Data, "--toast-action", "{\"type\":\"open\",\"kind\":\"friend_request\",\"object_id\":\"201\"}");

                // The reply posts to the object's comments with the token in the query, and its
                // form body encodes spaces as plus signs.
                Assert.Contains("POST /v2.2/200_1/comments?access_token=tok1 body v2.2/200_1/comments.", run.RequestsLog);
                Assert.Contains("message=Thanks+a+lot! -> v2.2/200_1/comments.json", run.RequestsLog);
                Assert.Contains("message=On+my+way -> v2.2/t9/messages.json", run.RequestsLog);
                Assert.Contains("POST /v2.2/me/friends/201?access_token=tok1 -> v2.2/me/friends/201.json", run.RequestsLog);
                Assert.Contains("POST /v2.2/700/maybe?access_token=tok1 -> v2.2/700/maybe.json", run.RequestsLog);
                // The open action sends no request, and its output carries the profile URI for 201
                // instead.
                Assert.Contains("fb://profile/201?type=user", open);
            }
        }

        [Fact]
        public async Task SignedOutTheActionWaitsForASignIn()
        {
            using (HostRun run = await SignedIn())
            {
                File.Delete(Path.Combine(run.Folder, "AppData", "LocalState", "userSettings.v2.dat"));

                // Without the session the task sends nothing and shows a new toast whose arguments
                // wrap the confirm action in a retry_after_login action.
                await run.Host("run", Task, "--api", run.Data, "--toast-action", "{\"type\":\"confirm\",\"kind\":\"friend_request\",\"object_id\":\"201\"}");

                Assert.Equal(string.Empty, run.RequestsLog);
                ShownToast toast = Assert.Single(ToastNotificationManager.ReadShownToasts());
                Assert.Contains("&quot;type&quot;:&quot;retry_after_login&quot;", toast.Xml);
                // The wrapped action sits inside the arguments as an escaped JSON string, hence
                // the backslashes before the encoded quotes.
                Assert.Contains("\\&quot;object_id\\&quot;:\\&quot;201\\&quot;", toast.Xml);
                Assert.Contains("Retry after login required", run.LocalFile("Notifications.log"));
            }
        }

        [Fact]
        public async Task AnUnknownActionOrAnotherTriggerCarriesOutNothing()
        {
            using (HostRun run = await SignedIn())
            {
                string unknown = await run.Host("run", Task, "--api", run.Data, "--toast-action", "{\"type\":\"dance\"}");
                // A push trigger instead of a toast action also ends the run with no work.
                string other = await run.Host("run", Task, "--api", run.Data, "--push", "{}");

                Assert.Contains("Deferral completed", unknown);
                Assert.Contains("Deferral completed", other);
                Assert.Equal(string.Empty, run.RequestsLog);
                Assert.Empty(SystemStore.Read<System.Collections.Generic.List<string>>("LaunchedUris"));
                Assert.Contains("Info Notifications: {\"type\":\"dance\"}", run.LocalFile("Notifications.log"));
            }
        }
    }
}
