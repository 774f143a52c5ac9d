// Stands in for Windows.ApplicationModel.Appointments of the Windows Runtime: the app's calendars
// and their appointments, kept in the System store (Appointments).
namespace Windows.ApplicationModel.Appointments
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;

    public enum AppointmentStoreAccessType
    {
        AppCalendarsReadWrite = 0,
    }

    public enum AppointmentRecurrenceUnit
    {
        Yearly = 4,
    }

    public sealed class AppointmentRecurrence
    {
        public AppointmentRecurrenceUnit Unit { get; set; }

        public uint Month { get; set; }

        public uint Day { get; set; }
    }

    public sealed class Appointment
    {
        public string LocalId { get; set; }

        public string CalendarId { get; set; }

        public string RoamingId { get; set; }

        public string Subject { get; set; }

        public DateTimeOffset StartTime { get; set; }

        public TimeSpan Duration { get; set; }

        public bool AllDay { get; set; }

        public string Location { get; set; }

        public string Details { get; set; }

        public AppointmentRecurrence Recurrence { get; set; }
    }

    public sealed class AppointmentCalendar
    {
        public string LocalId { get; set; }

        public string DisplayName { get; set; }

        public Task SaveAppointmentAsync(Appointment appointment)
        {
            appointment.LocalId = appointment.LocalId ?? Guid.NewGuid().ToString();
            appointment.CalendarId = this.LocalId;
            AppointmentStore.Update(state =>
            {
                state.Appointments.RemoveAll(a => a.LocalId == appointment.LocalId);
                state.Appointments.Add(appointment);
            });
            return Task.CompletedTask;
        }

        public Task DeleteAppointmentAsync(string localId)
        {
            AppointmentStore.Update(state => state.Appointments.RemoveAll(a => a.LocalId == localId));
            return Task.CompletedTask;
        }

        /// <summary>The calendar's appointments that start in the range.</summary>
        public Task<IReadOnlyList<Appointment>> FindAppointmentsAsync(DateTimeOffset rangeStart, TimeSpan rangeLength)
        {
            return Task.FromResult<IReadOnlyList<Appointment>>(SystemStore.Read<AppointmentStore.State>("Appointments").Appointments
                .Where(a => a.CalendarId == this.LocalId && a.StartTime >= rangeStart && a.StartTime - rangeStart < rangeLength).ToList());
        }
    }

    public sealed class AppointmentStore
    {
        internal AppointmentStore()
        {
        }

        public Task<IReadOnlyList<AppointmentCalendar>> FindAppointmentCalendarsAsync()
        {
            return Task.FromResult<IReadOnlyList<AppointmentCalendar>>(SystemStore.Read<State>("Appointments").Calendars);
        }

        public Task<AppointmentCalendar> CreateAppointmentCalendarAsync(string name)
        {
            AppointmentCalendar calendar = new AppointmentCalendar { LocalId = Guid.NewGuid().ToString(), DisplayName = name };
            Update(state => state.Calendars.Add(calendar));
            return Task.FromResult(calendar);
        }

        internal static void Update(Action<State> change)
        {
            SystemStore.Update("Appointments", change);
        }

        internal sealed class State
        {
            public List<AppointmentCalendar> Calendars { get; set; } = new List<AppointmentCalendar>();

            public List<Appointment> Appointments { get; set; } = new List<Appointment>();
        }
    }

    public static class AppointmentManager
    {
        public static Task<AppointmentStore> RequestStoreAsync(AppointmentStoreAccessType options)
        {
            return Task.FromResult(new AppointmentStore());
        }
    }
}
