/*
 * Runs the channel renewal task and the raw push task through the host and checks what they
 * register with the API folder, the toasts shown and the badge written. SignedIn signs in and
 * writes the answers these tasks ask for: a push channel registration, a notification title for n1
 * and a photo source for 9001. CommentPush is a comment push for notification n1 that names photo
 * 9001 and an unread count of 3. The other tests derive the friend request and event pushes from
 * it by string replacement.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Windows.UI.Notifications;
using Xunit;

namespace Facebook.Tests
{
    /// <summary>
    /// The push channel's renewal and raw pushes, as Windows starts their tasks.
    /// </summary>
    public class PushTests
    {
        private const string CommentPush = "{\"user_id\":\"100\",\"type\":\"comment\",\"notification_id\":\"n1\",\"object_id\":\"200_1\",\"photo_id\":\"9001\",\"unread_count\":3}";

        private static async Task<HostRun> SignedIn()
        {
            HostRun run = new HostRun();
            await run.Host("signin", "100", "Ann Lee", "tok1");
            Directory.CreateDirectory(Path.Combine(run.Data, "v2.2", "me"));
            File.WriteAllText(Path.Combine(run.Data, "v2.2", "me", "push_channels.json"), "{\"success\":true}");
            File.WriteAllText(Path.Combine(run.Data, "v2.2", "n1.json"), "{\"id\":\"n1\",\"title\":\"Bo commented on your post\"}");
            File.WriteAllText(Path.Combine(run.Data, "v2.2", "9001.json"), "{\"id\":\"9001\",\"source\":\"https://img.example/9001.jpg\"}");
            return run;
        }

        private static int Registrations(HostRun run)
        {
            // Counts the registration POSTs across every run, since one HostRun keeps a single
            // request log.
            return Regex.Matches(run.RequestsLog, "POST /v2.2/me/push_channels").Count;
        }

        [Fact]
        public async Task TheChannelIsRegisteredOnceWhileItStaysTheSame()
        {
            using (HostRun run = await SignedIn())
            {
                await run.Host("run", "Facebook.BackgroundTasks.KeepChannelAliveTask", "--api", run.Data);
                // The second run sees the same channel and sends nothing, so only one registration
                // appears.
                await run.Host("run", "Facebook.BackgroundTasks.KeepChannelAliveTask", "--api", run.Data);

                Assert.Equal(1, Registrations(run));
                // The channel URI reaches the API form-encoded as channel_uri.
                Assert.Contains("channel_uri=https%3A%2F%2Fnotify.windows.example", run.RequestsLog);
            }
        }

        [Fact]
        public async Task TheChannelIsNotRegisteredSignedOutOrBesideTheOtherApp()
        {
            using (HostRun run = await SignedIn())
            {
                // Listing the other app's package as installed makes this run skip registration.
                // The list is then removed and the session deleted, so the next run is skipped as
                // signed out.
                File.WriteAllText(Path.Combine(run.Folder, "AppData", "System", "InstalledApps.json"), "[\"Facebook.Facebook_8xx8rvfyw5nnt\"]");
                await run.Host("run", "Facebook.BackgroundTasks.KeepChannelAliveTask", "--api", run.Data);
                File.Delete(Path.Combine(run.Folder, "AppData", "System", "InstalledApps.json"));
                File.Delete(Path.Combine(run.Folder, "AppData", "LocalState", "userSettings.v2.dat"));
                await run.Host("run", "Facebook.BackgroundTasks.KeepChannelAliveTask", "--api", run.Data);

                Assert.Equal(0, Registrations(run));
            }
        }

        [Fact]
        public async Task APushIsShownAsAToastWithItsPhotoAndCount()
        {
            using (HostRun run = await SignedIn())
            {
                await run.Host("run", "Facebook.BackgroundTasks.PushNotificationTask2", "--api", run.Data, "--push", CommentPush);

                ShownToast toast = Assert.Single(ToastNotificationManager.ReadShownToasts());
                // The toast tag is the notification id, its text is the title fetched from n1.json
                // and its image is the source from 9001.json.
                Assert.Equal("n1", toast.Tag);
                Assert.Contains("<text>Bo commented on your post</text>", toast.Xml);
                Assert.Contains("src=\"https://img.example/9001.jpg\"", toast.Xml);
                Assert.Contains("<input id=\"reply\" type=\"text\"", toast.Xml);
                // The comment action's arguments carry type, kind and object id as XML-encoded
                // JSON, the same shape the toast action task is given in its own tests.
                Assert.Contains("arguments=\"{&quot;type&quot;:&quot;reply&quot;,&quot;kind&quot;:&quot;comment&quot;,&quot;object_id&quot;:&quot;200_1&quot;}\"", toast.Xml);
                // The unread_count of 3 lands in the stored badge XML, which is read here from a
                // JSON file, so its quotes appear escaped.
                Assert.Contains("<badge value=\\\"3\\\" />", File.ReadAllText(Path.Combine(run.Folder, "AppData", "System", "Badge.json")));
            }
        }

        [Fact]
        public async Task EachKindOfPushGetsItsActions()
        {
            using (HostRun run = await SignedIn())
            {
                // Renaming the type gives a friend request push, and dropping photo_id leaves its
                // toast with no image element.
                await run.Host("run", "Facebook.BackgroundTasks.PushNotificationTask2", "--api", run.Data, "--push", CommentPush.Replace("comment", "friend_request").Replace(",\"photo_id\":\"9001\"", string.Empty));
                await run.Host("run", "Facebook.BackgroundTasks.PushNotificationTask2", "--api", run.Data, "--push", CommentPush.Replace("comment", "event"));

                var toasts = ToastNotificationManager.ReadShownToasts();
                Assert.Equal(new[] { "Confirm" }, Regex.Matches(toasts[0].Xml, "action content=\"([^\"]+)\"").Select(m => m.Groups[1].Value));
                Assert.DoesNotContain("<image", toasts[0].Xml);
                Assert.Equal(new[] { "Going", "Maybe", "Can't go" }, Regex.Matches(toasts[1].Xml, "action content=\"([^\"]+)\"").Select(m => m.Groups[1].Value));
                // The event toast's arguments include the RSVP answer declined.
                Assert.Contains("&quot;answer&quot;:&quot;declined&quot;", toasts[1].Xml);
            }
        }

        [Fact]
        public async Task NothingIsShownSignedOutOrForContentThatDoesNotParse()
        {
            using (HostRun run = await SignedIn())
            {
                // A push body that does not parse is logged as a problem and shows no toast.
                await run.Host("run", "Facebook.BackgroundTasks.PushNotificationTask2", "--api", run.Data, "--push", "not json");
                File.Delete(Path.Combine(run.Folder, "AppData", "LocalState", "userSettings.v2.dat"));
                string signedOut = await run.Host("run", "Facebook.BackgroundTasks.PushNotificationTask2", "--api", run.Data, "--push", CommentPush);

                Assert.Empty(ToastNotificationManager.ReadShownToasts());
                Assert.Contains("Problem processing notification", run.LocalFile("Notifications.log"));
                Assert.Contains("Deferral completed", signedOut);
            }
        }
    }
}
