/*
 * Runs the contact, calendar and manual dual sync tasks through the host and checks the contact
 * store, annotation store, calendars, settings and background log they leave. SignedIn signs in,
 * sets the two sync switches in SettingsService before any task runs, and serves friends.json and
 * events.json for the friends and events endpoints. Contacts and Appointments block on the store
 * calls with .Result, so the asserts can read synchronously after a task run. Tests change the
 * served files between runs to show that a second sync updates what the first wrote.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;
using Windows.ApplicationModel.Appointments;
using Windows.ApplicationModel.Contacts;
using Xunit;

namespace Facebook.Tests
{
    /// <summary>
    /// Contact, calendar and manual dual sync as Windows starts them, against the API stand-in.
    /// </summary>
    public class SyncTests
    {
        private static async Task<HostRun> SignedIn(bool contactSync, bool calendarSync)
        {
            HostRun run = new HostRun();
            await run.Host("signin", "100", "Ann Lee", "tok1");
            new SettingsService().SetValue("ContactSyncEnabled", contactSync);
            new SettingsService().SetValue("CalendarSyncEnabled", calendarSync);
            run.Serve("v2.2/me/friends.json", "friends.json");
            run.Serve("v2.2/me/events.json", "events.json");
            return run;
        }

        private static Contact[] Contacts()
        {
            return ContactManager.RequestStoreAsync(ContactStoreAccessType.AppContactsReadWrite).Result.FindContactsAsync().Result.ToArray();
        }

        private static Appointment[] Appointments(string calendar)
        {
            return CalendarSyncService.OpenCalendar(calendar).Result.Appointments.ToArray();
        }

        [Fact]
        public async Task ContactSyncKeepsOneContactPerFriendWithBirthdayAndFeed()
        {
            using (HostRun run = await SignedIn(true, false))
            {
                await run.Host("run", "Facebook.BackgroundTasks.ContactSyncTask", "--api", run.Data);
                // Kept so the ids can be compared after the second sync, which must update this
                // contact rather than add a new one.
                Contact firstBo = Contacts().Single(c => c.RemoteId == "200");
                // The changed friend list replaces the first, so the second run sees a different
                // set of friends.
                run.Serve("v2.2/me/friends.json", "friends-changed.json");

                await run.Host("run", "Facebook.BackgroundTasks.ContactSyncTask", "--api", run.Data);

                // Contacts are checked as id and name pairs from the changed list.
                Assert.Equal(new[] { "200 Bo Ray", "202 Di Fox-Lee", "203 Ed Gil" }, Contacts().Select(c => c.RemoteId + " " + c.Name).OrderBy(n => n));
                Contact bo = Contacts().Single(c => c.RemoteId == "200");
                Assert.Equal(firstBo.Id, bo.Id);
                Assert.Equal("https://img.example/200.jpg", bo.SourceDisplayPicture.Uri.ToString());
                ContactDate birthday = Assert.Single(bo.ImportantDates);
                // The birthday keeps month 4, day 12 and year 1990 as separate parts.
                Assert.Equal((4u, 12u, 1990), (birthday.Month.Value, birthday.Day.Value, birthday.Year.Value));
                var annotations = ContactManager.RequestAnnotationStoreAsync(ContactAnnotationStoreAccessType.AppAnnotationsReadWrite).Result.FindAnnotationListsAsync().Result.Single().FindAnnotationsAsync().Result;
                // Each contact has exactly one annotation, matched by contact id, and every
                // annotation allows social feeds.
                Assert.Equal(Contacts().Select(c => c.Id).OrderBy(i => i), annotations.Select(a => a.ContactId).OrderBy(i => i));
                Assert.All(annotations, a => Assert.True(a.SupportedOperations.HasFlag(ContactAnnotationOperations.SocialFeeds)));
                var birthdays = Appointments("Facebook birthdays");
                Assert.Equal(new[] { "Bo Ray's birthday", "Di Fox-Lee's birthday", "Ed Gil's birthday" }, birthdays.Select(a => a.Subject).OrderBy(s => s));
                // The birthday appointments repeat yearly, and the one for friend 203 starts in
                // the year 2000.
                Assert.Equal(AppointmentRecurrenceUnit.Yearly, birthdays[0].Recurrence.Unit);
                Assert.Equal(2000, birthdays.Single(a => a.RoamingId == "203").StartTime.Year);
                string log = run.LocalFile("Background.log");
                Assert.Contains("Contact sync enabled. Starting sync.", log);
                Assert.Contains("Background sync. Starting task: Contact", log);
                Assert.Contains("Background sync. Task finished: Contact", log);
            }
        }

        [Fact]
        public async Task NothingIsSyncedWhenTurnedOffOrSignedOut()
        {
            using (HostRun run = await SignedIn(false, false))
            {
                await run.Host("run", "Facebook.BackgroundTasks.ContactSyncTask", "--api", run.Data);
                Assert.Contains("Contact sync not enabled. Sync aborted.", run.LocalFile("Background.log"));

                // The session file is deleted and contact sync turned on, so the second run stops
                // on sign-in, not on the switch.
                File.Delete(Path.Combine(run.Folder, "AppData", "LocalState", "userSettings.v2.dat"));
                new SettingsService().SetValue("ContactSyncEnabled", true);
                await run.Host("run", "Facebook.BackgroundTasks.ContactSyncTask", "--api", run.Data);

                Assert.Contains("User not logged in: Contact", run.LocalFile("Background.log"));
                // Neither run makes a request or adds a contact.
                Assert.Equal(string.Empty, run.RequestsLog);
                Assert.Empty(Contacts());
            }
        }

        [Fact]
        public async Task CalendarSyncUpdatesAnEventInsteadOfAddingIt()
        {
            using (HostRun run = await SignedIn(false, true))
            {
                await run.Host("run", "Facebook.BackgroundTasks.CalendarSyncTask", "--api", run.Data);
                // Renames Picnic in the served events, so the second sync has a changed subject to
                // apply to the same appointment.
                File.WriteAllText(Path.Combine(run.Data, "v2.2", "me", "events.json"), File.ReadAllText(Path.Combine(run.Data, "v2.2", "me", "events.json")).Replace("Picnic", "Beach picnic"));

                await run.Host("run", "Facebook.BackgroundTasks.CalendarSyncTask", "--api", run.Data);

                Appointment[] events = Appointments("Facebook events").OrderBy(a => a.RoamingId).ToArray();
                // Two appointments remain, so the changed event was updated in place and kept its
                // 3 hour duration, location and details.
                Assert.Equal(new[] { "Beach picnic", "Concert" }, events.Select(a => a.Subject));
                Assert.Equal(System.TimeSpan.FromHours(3), events[0].Duration);
                Assert.Equal(("Park", "Bring food"), (events[0].Location, events[0].Details));
            }
        }

        [Fact]
        public async Task ManualDualSyncRunsTheSyncsThatAreOnAndKeepsItsStatus()
        {
            using (HostRun run = await SignedIn(false, true))
            {
                // Contact sync is off and calendar sync on, so only events are synced.
                string output = await run.Host("run", "Facebook.BackgroundTasks.ManualDualSyncTask2", "--api", run.Data);

                Assert.Contains("Run returned", output);
                Assert.Equal(2, Appointments("Facebook events").Length);
                Assert.Empty(Contacts());
                // The run's status is kept in settings under RoamingDualSyncStatus and ends as
                // Completed.
                Assert.Equal("Completed", new SettingsService().GetValue<Facebook.Services.ApplicationServices.BackgroundTaskService.BackgroundTaskStatus>("RoamingDualSyncStatus", null).Status);
            }
        }

        [Fact]
        public async Task CancellingManualDualSyncStopsBothSyncs()
        {
            using (HostRun run = await SignedIn(true, true))
            {
                // Three thousand friends make the contact sync long enough for the cancel to land
                // mid-run.
                File.WriteAllText(Path.Combine(run.Data, "v2.2", "me", "friends.json"), "{\"data\":[" + string.Join(",", Enumerable.Range(0, 3000).Select(i => $"{{\"id\":\"{i}\",\"name\":\"F{i}\"}}")) + "]}");

                await run.Host("run", "Facebook.BackgroundTasks.ManualDualSyncTask2", "--api", run.Data, "--cancel-after", "2000");

                string log = run.LocalFile("Background.log");
                Assert.Contains("Manual dual sync. Cancelling sync task. Abort", log);
                Assert.Contains("Manual dual sync. Cancelling complete. Abort", log);
                // Fewer than 3000 contacts show that the sync stopped before finishing.
                Assert.True(Contacts().Length < 3000);
            }
        }
    }
}
