/*
 * Copies the user's events from the API into an app calendar, matching appointments to events by
 * RoamingId and saving new or existing ones one at a time. The birthday sync also uses
 * OpenCalendar for its own calendar. Sync reads the events first and leaves the calendar untouched
 * when that fails. It then writes each event and reports the running count to the optional
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Core.Logging;
using Facebook.Data;
using Facebook.Data.Api;
using Facebook.Data.Models;
using Facebook.Services.ApplicationServices.Interfaces;
using Windows.ApplicationModel.Appointments;

namespace Facebook.Client.Core.PlatformServices
{
    /// <summary>
    /// Keeps the user's events as appointments in the app's own calendar, matched by the event id.
    /// </summary>
    internal class CalendarSyncService : SyncServiceBase, ICalendarSyncService
    {
        private const string CalendarName = "Facebook events";

        /// <summary>
        /// Static with one slot, so every instance passes the same semaphore to the base class.
        /// </summary>
        private static readonly SemaphoreSlim CalendarSyncLock = new SemaphoreSlim(1, 1);

        private readonly EventApi eventApi;
        private readonly IProgress<int> progress;

        public CalendarSyncService(bool isBackground, EventApi eventApi, SettingsService settings, ICurrentUser currentUser, IStorageService storage, IProgress<int> progress)
            : base(CalendarSyncLock, settings, "CalendarSyncEnabled")
        {
            this.eventApi = eventApi;
            this.progress = progress;
        }

        /// <summary>
        /// The app's calendar of the given name, made when it does not exist yet, and all its
        /// appointments.
        /// </summary>
        internal static async Task<(AppointmentCalendar Calendar, IReadOnlyList<Appointment> Appointments)> OpenCalendar(string name)
        {
            AppointmentStore store = await AppointmentManager.RequestStoreAsync(AppointmentStoreAccessType.AppCalendarsReadWrite).ConfigureAwait(false);
            // Calendars are matched by display name. The first calendar with that name is used,
            // and a new one is created only when none has it.
            AppointmentCalendar calendar = (await store.FindAppointmentCalendarsAsync().ConfigureAwait(false)).FirstOrDefault(c => c.DisplayName == name)
                ?? await store.CreateAppointmentCalendarAsync(name).ConfigureAwait(false);
            // Searches over the widest start and length the types allow, so it is not limited to a
            // date range.
            return (calendar, await calendar.FindAppointmentsAsync(DateTimeOffset.MinValue, TimeSpan.MaxValue).ConfigureAwait(false));
        }

        protected override async Task Sync(CancellationToken cancellationToken)
        {
            ApiResponse<DataResponse<UserEvent>> events = await this.eventApi.GetEvents().ConfigureAwait(false);
            if (!events.HasResponse)
            {
                Log.HandledException(LogArea.Sync, events.Exception, "Events could not be read", nameof(this.Sync));
                return;
            }

            var (calendar, existing) = await OpenCalendar(CalendarName).ConfigureAwait(false);
            int saved = 0;
            foreach (UserEvent userEvent in events.Response.Data)
            {
                // A cancellation stops before the next save; events already saved stay in the
                // calendar.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                Appointment appointment = existing.FirstOrDefault(a => a.RoamingId == userEvent.Id) ?? new Appointment { RoamingId = userEvent.Id };
                appointment.Subject = userEvent.Name;
                appointment.StartTime = userEvent.StartTime;
                // An event with no end gets a zero length; one from 18:00 to 20:30 gets 2 hours 30
                // minutes.
                appointment.Duration = (userEvent.EndTime ?? userEvent.StartTime) - userEvent.StartTime;
                appointment.Location = userEvent.Location;
                appointment.Details = userEvent.Description;
                await calendar.SaveAppointmentAsync(appointment).ConfigureAwait(false);
                this.progress?.Report(++saved);
            }
        }
    }
}
