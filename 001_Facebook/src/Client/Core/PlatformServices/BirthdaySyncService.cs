/*
 * Writes each friend's birthday as a yearly all-day appointment in the birthday calendar opened
 * through CalendarSyncService.OpenCalendar. An appointment whose RoamingId is the friend's id is
 * reused. Every appointment not matched in this run is then deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Facebook.Data.Models;
using Windows.ApplicationModel.Appointments;

namespace Facebook.Client.Core.PlatformServices
{
    /// <summary>
    /// Keeps the friends' birthdays as yearly appointments in the app's birthdays calendar.
    /// </summary>
    internal class BirthdaySyncService
    {
        private const string CalendarName = "Facebook birthdays";

        /// <summary>
        /// The first year of a birthday whose year is not shared; a leap year, so 29 February fits.
        /// </summary>
        private const int UnknownYear = 2000;

        public async Task UpdateBirthdays(IList<Friend> friends)
        {
            var (calendar, existing) = await CalendarSyncService.OpenCalendar(CalendarName).ConfigureAwait(false);
            List<string> kept = new List<string>();
            foreach (Friend friend in friends)
            {
                // Friends without a usable birthday are skipped, so the deletion below removes any
                // appointment they had.
                if (!friend.TryGetBirthday(out int month, out int day, out int? year))
                {
                    continue;
                }

                Appointment birthday = existing.FirstOrDefault(a => a.RoamingId == friend.Id) ?? new Appointment { RoamingId = friend.Id };
                birthday.Subject = friend.Name + "'s birthday";
                // For a birthday on 14 March with no year, the start is 2000-03-14 00:00 at UTC
                // offset zero, and the recurrence then repeats it every 14 March.
                birthday.StartTime = new DateTimeOffset(year ?? UnknownYear, month, day, 0, 0, 0, TimeSpan.Zero);
                birthday.Duration = TimeSpan.FromDays(1);
                birthday.AllDay = true;
                birthday.Recurrence = new AppointmentRecurrence { Unit = AppointmentRecurrenceUnit.Yearly, Month = (uint)month, Day = (uint)day };
                await calendar.SaveAppointmentAsync(birthday).ConfigureAwait(false);
                kept.Add(friend.Id);
            }

            // Any appointment whose RoamingId was not kept, such as a former friend's, is deleted
            // by its local id.
            foreach (Appointment gone in existing.Where(a => !kept.Contains(a.RoamingId)))
            {
                await calendar.DeleteAppointmentAsync(gone.LocalId).ConfigureAwait(false);
            }
        }
    }
}
