/*
 * Provides reminder data: the appointment mapping, time zone, appointment list, a property-info
 * cache keyed by string, an enable flag and an alert-opening event raiser.
 */
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IReminderInfo
    {
        SchedulerAppointmentMapping AppointmentMapping { get; }

        TimeZoneInfo SchedulerTimeZoneInfo { get; }

        List<SchedulerAppointment> Appointments { get; }

        Dictionary<string, AppointmentPropertyInfo> PropertyInfoCache { get; }

        bool EnableReminder { get; }

        void RaiseReminderAlertOpening(ReminderAlertOpeningEventArgs args);
    }
}
