/*
 * Expands scheduler appointments into those visible in a date range, converts their times between
 * the appointment zones and the scheduler zone, and answers layout questions such as overlap, day
 * spanning, ordering and which month cell shows an appointment. GetVisibleAppointments writes
 * ActualStartTime and ActualEndTime onto each appointment passed in. For recurring appointments it
 * calls GetRecurrenceAppointments, which rebuilds the series' ActualRecurrenceExceptionDates and
 * clones one appointment per remaining occurrence date. IsIntersectingAppointment, IsSpanned,
 * GetMonthCellAppointments and the range checks read those Actual times, so they expect that
 * expansion to have run first. The clone, reminder and changed-occurrence helpers build the copies
 * used when an occurrence or its reminders are edited. AppointmentPropertyInfo only holds a pair
 * of property accessors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Scheduler
{
    #region Internal class
    /// <summary>
    /// Holds two IPropertyAccessor references side by side; Dispose sets both to null, so after it
    /// neither accessor can be reached through this instance.
    /// </summary>
    internal class AppointmentPropertyInfo
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AppointmentPropertyInfo"/> class.
        /// </summary>
        /// <param name="appointmentInfo">The appointment info.</param>
        /// <param name="objectInfo">The object info.</param>
        internal AppointmentPropertyInfo(IPropertyAccessor? appointmentInfo, IPropertyAccessor? objectInfo)
        {
            this.AppointmentInfo = appointmentInfo;
            this.ObjectInfo = objectInfo;
        }

        #endregion

        #region Internal Properties
        /// <summary>
        /// Gets or sets the appointment info.
        /// </summary>
        internal IPropertyAccessor? AppointmentInfo { get; set; }

        /// <summary>
        /// Gets or sets the object info.
        /// </summary>
        internal IPropertyAccessor? ObjectInfo { get; set; }

        #endregion

        #region Internal Method

        /// <summary>
        /// Disposes the allocated resources for the object.
        /// </summary>
        internal void Dispose()
        {
            this.AppointmentInfo = null;
            this.ObjectInfo = null;
            // Tells the runtime not to run a finalizer for this instance once its references are
            // cleared.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
    #endregion

    internal static class AppointmentHelper
    {
        #region Methods

        /// <summary>
        /// Determines Whether the current appointment is intersect with other appointments.
        /// </summary>
        /// <param name="currentApp">The currentapp.</param>
        /// <param name="appointment">The appointment.</param>
        /// <param name="view">The view.</param>
        /// <param name="timeSlotSettings">Holds the Timeslot settings of the scheduler.</param>
        /// <param name="timeSlotInterval">Interval between the timeslots in the view.</param>
        /// <returns>Returns true when the appointment is intersecting otherwise false.</returns>
        internal static bool IsIntersectingAppointment(SchedulerAppointment currentApp, SchedulerAppointment appointment, SchedulerView view, SchedulerTimeSlotView timeSlotSettings, TimeSpan timeSlotInterval)
        {
            // The minimum duration is capped at the slot interval. For example, a 60 minute
            // minimum with 30 minute slots pads short appointments to 30 minutes only.
            TimeSpan minimumAppointmentDuration = timeSlotSettings.MinimumAppointmentDuration;
            if (minimumAppointmentDuration > timeSlotInterval)
            {
                minimumAppointmentDuration = timeSlotInterval;
            }

            // Both end times are padded, so a zero-length or very short appointment is compared as
            // if it lasted at least the capped minimum duration.
            DateTime currentEndTime = GetEndTimeBasedOnMinimumDuration(minimumAppointmentDuration, currentApp, view);
            DateTime appointmentEndTime = GetEndTimeBasedOnMinimumDuration(minimumAppointmentDuration, appointment, view);
            // An appointment never intersects itself. Occurrence clones copy the series Id, so the
            // Id check also keeps occurrences of one series from intersecting each other.
            if (currentApp.Equals(appointment))
            {
                return false;
            }

            if (currentApp.Id != null && appointment.Id != null && currentApp.Id.Equals(appointment.Id))
            {
                return false;
            }

            // The four interval cases are: current starts inside the other, current ends inside
            // the other, current encloses the other, or the two share a start or an end. For
            // example, with the other at 10:00–11:00, a current appointment at 10:30–11:30 matches
            // the first case. Because the comparisons are strict, a current appointment that
            // starts at exactly 11:00 only touches the other and does not match.
            if (currentApp.ActualStartTime < appointmentEndTime && currentApp.ActualStartTime > appointment.ActualStartTime)
            {
                return true;
            }
            else if (currentEndTime > appointment.ActualStartTime && currentEndTime < appointmentEndTime)
            {
                return true;
            }
            else if (currentEndTime > appointmentEndTime && currentApp.ActualStartTime < appointment.ActualStartTime)
            {
                return true;
            }
            else if (currentApp.ActualStartTime.Equals(appointment.ActualStartTime) || currentEndTime.Equals(appointmentEndTime))
            {
                return true;
            }

            // TimelineMonth compares whole days. For example, 09:00–10:00 and 15:00–16:00 on the
            // same day intersect here, but they do not in the other views.
            if (view == SchedulerView.TimelineMonth)
            {
                return currentApp.ActualStartTime.Date == appointment.ActualStartTime.Date ||
                    currentEndTime.Date == appointmentEndTime.Date ||
                    currentApp.ActualStartTime.Date == appointmentEndTime.Date ||
                    currentEndTime.Date == appointment.ActualStartTime.Date;
            }

            // In the other timeline views, a pair in which either appointment is all-day
            // intersects when the start dates match or the padded end dates match.
            if (SchedulerViewHelper.IsTimelineView(view) && (appointment.IsAllDay || currentApp.IsAllDay) &&
                (currentApp.ActualStartTime.Date == appointment.ActualStartTime.Date || currentEndTime.Date == appointmentEndTime.Date))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method that checks whether the provided datetime is in visible appointment range or not
        /// </summary>
        /// <param name="visibleDates">The visible dates</param>
        /// <param name="appointment">The appointment</param>
        /// <param name="propertyName">The appointment property name</param>
        /// <param name="oldValue">The old value</param>
        /// <param name="isTimeUpdated">The flag that indicates the time range used to updates the time range</param>
        /// <param name="isDetailsUpdated">The flag that indicates the time range used to updates the details</param>
        /// <param name="firstDayOfWeek">The week start day</param>
        internal static void EnsureCurrentViewPropertyChange(List<DateTime> visibleDates, SchedulerAppointment appointment, string propertyName, object oldValue, out bool isTimeUpdated, out bool isDetailsUpdated, DayOfWeek firstDayOfWeek)
        {
            // Both flags start false, so a change that matches no branch below asks for no
            // refresh.
            isTimeUpdated = false;
            isDetailsUpdated = false;
            // The last visible date is extended to 23:59:59 of its day. Last() throws on an empty
            // list, so visibleDates must hold at least one date.
            DateTime virtualEnd = visibleDates.Last().AddHours(23).AddMinutes(59).AddSeconds(59);
            // For a rule change, the old rule is expanded first. The new rule is tried only when
            // the old one had no occurrence in range. A series whose rule moves it out of view
            // therefore still asks for a time refresh.
            if (propertyName == "RecurrenceRule")
            {
                List<DateTime>? occurrenceDates = null;

                if (oldValue != null && !string.IsNullOrEmpty(oldValue.ToString()))
                {
                    occurrenceDates = SchedulerRecurrenceManager.GetDateTimeOccurrences(oldValue.ToString() ?? string.Empty, appointment.ActualStartTime, visibleDates.FirstOrDefault(), virtualEnd, null, firstDayOfWeek);
                }

                if (!string.IsNullOrEmpty(appointment.RecurrenceRule) && (occurrenceDates == null || occurrenceDates.Count == 0))
                {
                    occurrenceDates = SchedulerRecurrenceManager.GetDateTimeOccurrences(appointment.RecurrenceRule, appointment.ActualStartTime, visibleDates.FirstOrDefault(), virtualEnd, null, firstDayOfWeek);
                }

                if (occurrenceDates != null && occurrenceDates.Count() > 0)
                {
                    isTimeUpdated = true;
                    return;
                }
            }
            else if (!string.IsNullOrEmpty(appointment.RecurrenceRule))
            {
                List<DateTime> occurrenceDates = SchedulerRecurrenceManager.GetDateTimeOccurrences(appointment.RecurrenceRule, appointment.ActualStartTime, visibleDates.FirstOrDefault(), virtualEnd, null, firstDayOfWeek);
                if (occurrenceDates != null && occurrenceDates.Count() > 0)
                {
                    isTimeUpdated = true;
                    return;
                }
            }
            else if (propertyName.Equals("Background") || propertyName.Equals("IsAllDay") || propertyName.Equals("Location") || propertyName.Equals("Notes") || propertyName.Equals("Subject") || propertyName.Equals("TextColor") || propertyName.Equals("Reminders") || propertyName.Equals("Stroke"))
            {
                if (IsAppointmentWithinVisibleDates(appointment, visibleDates.FirstOrDefault(), visibleDates.Last().AddHours(23).AddMinutes(59).AddSeconds(59)))
                {
                    isDetailsUpdated = true;
                    return;
                }
            }
            else if (propertyName.Equals("ResourceIds"))
            {
                if (IsAppointmentWithinVisibleDates(appointment, visibleDates.FirstOrDefault(), visibleDates.Last().AddHours(23).AddMinutes(59).AddSeconds(59)))
                {
                    isDetailsUpdated = true;
                    return;
                }
            }
            else
            {
                // Any other property is treated as a time change. If oldValue is not a DateTime,
                // the cast yields null and only the appointment's new position is tested. An
                // appointment that was moved out of view still asks for a refresh when its old
                // start was in range.
                var oldStartTime = oldValue as DateTime?;
                var visibleStartTime = visibleDates.FirstOrDefault();
                if ((oldStartTime != null && SchedulerViewHelper.IsDateWithinVisibleDates(oldStartTime.Value, visibleStartTime, virtualEnd)) || IsAppointmentWithinVisibleDates(appointment, visibleStartTime, virtualEnd))
                {
                    isTimeUpdated = true;
                }
            }
        }

        /// <summary>
        /// Methods that handle to get the end time based on the minimum duration
        /// </summary>
        /// <param name="minimumAppointmentDuration">The minimum duration of appointment</param>
        /// <param name="appointment">appointment</param>
        /// <param name="view">The view</param>
        internal static DateTime GetEndTimeBasedOnMinimumDuration(TimeSpan minimumAppointmentDuration, SchedulerAppointment appointment, SchedulerView view)
        {
            // Produces the end time used for overlap tests. It does not change the appointment.
            DateTime appActualEndTime = appointment.ActualEndTime;
            // A non-all-day end at exactly midnight after the start is pulled back into the
            // previous day. For example, 22:00 Monday to 00:00 Tuesday becomes 23:59:59 Monday.
            // Subtracting 12 hours is enough to land on the previous date before the time is set
            // to 23:59:59.
            if (!appointment.IsAllDay && view != SchedulerView.TimelineMonth
                && appActualEndTime == appActualEndTime.Date && appointment.ActualStartTime < appActualEndTime)
            {
                appActualEndTime = appActualEndTime.AddHours(-12);
                appActualEndTime = new DateTime(appActualEndTime.Year, appActualEndTime.Month, appActualEndTime.Day, 23, 59, 59);
            }
            // With no minimum duration, or in TimelineMonth, no padding is applied.
            if (minimumAppointmentDuration.TotalMinutes == 0 || view == SchedulerView.TimelineMonth)
            {
                return appActualEndTime;
            }

            // A short appointment is stretched to start plus the minimum, but never past its own
            // day. For example, with a 30 minute minimum, 10:00–10:10 becomes 10:00–10:30. For
            // 23:50–23:55 the padded end would be 00:20 on the next date, so the end is clamped to
            // 23:59:59.
            if ((appActualEndTime - appointment.ActualStartTime) < minimumAppointmentDuration)
            {
                DateTime minAppActualEndTime = appointment.ActualStartTime.Add(minimumAppointmentDuration);
                if (minAppActualEndTime.Date == appointment.ActualStartTime.Date)
                {
                    appActualEndTime = minAppActualEndTime;
                }
                else
                {
                    appActualEndTime = new DateTime(appActualEndTime.Year, appActualEndTime.Month, appActualEndTime.Day, 23, 59, 59);
                }
            }

            return appActualEndTime;
        }

        /// <summary>
        /// Checks whether the appointment spans across days.
        /// </summary>
        /// <param name="appointment">The appointment.</param>
        /// <returns>True when appointment is Spanned.</returns>
        internal static bool IsSpanned(SchedulerAppointment appointment)
        {
            DateTime actualStartTime = appointment.ActualStartTime;
            DateTime actualEndTime = appointment.ActualEndTime;
            // Only appointments whose start and end dates differ can be spanned. For example,
            // 22:00 Monday to 02:00 Tuesday crosses a date but lasts 4 hours, so it is not
            // spanned. 09:00 Monday to 09:00 Tuesday lasts 24 hours, so it is.
            if (actualStartTime.Date != actualEndTime.Date ||
                actualStartTime.Year != actualEndTime.Year ||
                actualStartTime.Month != actualEndTime.Month)
            {
                return appointment.IsAllDay || (actualEndTime - actualStartTime).TotalHours >= 24;
            }

            return false;
        }

        /// <summary>
        /// Each later OrderByDescending starts a new primary sort. LINQ ordering is stable, so the
        /// earlier keys remain as tie-breakers. The result puts spanned appointments first, then,
        /// outside month view, all-day appointments, then earlier starts, and among equal starts
        /// the longer appointment first. Month view skips the all-day grouping.
        /// </summary>
        internal static IOrderedEnumerable<SchedulerAppointment> GetOrderedAppointments(IEnumerable<SchedulerAppointment> schedulerAppointments, bool isMonthView = false)
        {
            return isMonthView ? schedulerAppointments.OrderBy(app => app.ActualStartTime).ThenByDescending(app => (app.ActualEndTime - app.ActualStartTime).TotalMinutes).OrderByDescending(app => app.IsSpanned) : schedulerAppointments.OrderBy(app => app.ActualStartTime).ThenByDescending(app => (app.ActualEndTime - app.ActualStartTime).TotalMinutes).OrderByDescending(app => app.IsAllDay).OrderByDescending(app => app.IsSpanned);
        }

        /// <summary>
        /// Gets the parent appointment in the recurrence appointment.
        /// </summary>
        /// <param name="recurrenceId">Recurrence Id of the recurrence appointment.</param>
        /// <param name="appointments">Collection of appointments.</param>
        /// <returns>Returns the parent recurrence appointment.</returns>
        internal static object? GetParentAppointment(object recurrenceId, List<SchedulerAppointment> appointments)
        {
            // A null id or list yields null, as does an id that no appointment carries.
            if (recurrenceId == null || appointments == null)
            {
                return null;
            }

            var parentApp = appointments.FirstOrDefault(app => app.Id.Equals(recurrenceId));
            if (parentApp == null)
            {
                return null;
            }

            // When the appointment is bound to a business object, that object is returned;
            // otherwise the SchedulerAppointment itself is returned.
            return parentApp.DataItem ?? parentApp;
        }

        /// <summary>
        /// Gets Appointments in visible appointments.
        /// </summary>
        /// <param name="visibleAppointments">The visible appointments.</param>
        /// <param name="startRange">Represents the start range.</param>
        /// <param name="endRange">Represents the end range.</param>
        /// <returns>Returns the Appointments in range.</returns>
        internal static List<SchedulerAppointment> GetAppointmentsInVisibleAppointments(List<SchedulerAppointment> visibleAppointments, DateTime startRange, DateTime? endRange = null)
        {
            var appointments = new List<SchedulerAppointment>();

            // With no end given, the range covers the single day of startRange. Both ends are
            // widened to whole days: 00:00 on the start day through 23:59:59 on the end day.
            endRange ??= startRange;
            var startDate = new DateTime(startRange.Date.Year, startRange.Date.Month, startRange.Date.Day, 0, 0, 0);
            var endDate = new DateTime(endRange.Value.Date.Year, endRange.Value.Date.Month, endRange.Value.Date.Day, 23, 59, 59);
            foreach (var app in visibleAppointments!)
            {
                if (IsAppointmentWithinVisibleDates(app, startDate, endDate))
                {
                    appointments.Add(app);
                }
            }

            return appointments;
        }

        /// <summary>
        /// Maps a displayed time, in the scheduler zone, back to the appointment's stored time. It
        /// is the inverse of ConvertTimeToAppointmentTimeZone.
        /// </summary>
        internal static DateTime ConvertTimeToSchedulerTimeZone(DateTime date, TimeZoneInfo appTimeZone, TimeZoneInfo schedulerTimeZone)
        {
            // Rebuilding the value with Unspecified kind drops its Kind and any milliseconds, so
            // the conversions below read it purely by the zones passed in.
            DateTime utcTime = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, DateTimeKind.Unspecified);

            // When both zones are the local zone, the time is returned unconverted.
            if (appTimeZone == TimeZoneInfo.Local && appTimeZone == schedulerTimeZone)
            {
                return utcTime;
            }

            appTimeZone ??= TimeZoneInfo.Local;
            schedulerTimeZone ??= TimeZoneInfo.Local;

            // A non-local appointment zone converts from the scheduler zone into that zone. With a
            // local appointment zone and some other scheduler zone, the stored value is expressed
            // in UTC. For example, with a scheduler zone at a fixed UTC+2, a displayed 12:00 is
            // stored as 10:00.
            if (appTimeZone != TimeZoneInfo.Local)
            {
                utcTime = TimeZoneInfo.ConvertTime(utcTime, schedulerTimeZone, appTimeZone!);
            }
            else if (schedulerTimeZone != TimeZoneInfo.Local)
            {
                utcTime = TimeZoneInfo.ConvertTime(utcTime, schedulerTimeZone, TimeZoneInfo.Utc);
            }
            return utcTime;
        }

        /// <summary>
        /// Maps an appointment's stored time to the time shown in the scheduler zone.
        /// GetVisibleAppointments uses this to fill ActualStartTime and ActualEndTime.
        /// </summary>
        internal static DateTime ConvertTimeToAppointmentTimeZone(DateTime date, TimeZoneInfo appTimeZone, TimeZoneInfo schedulerTimeZone)
        {
            var utcTime = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, DateTimeKind.Unspecified);

            if (appTimeZone == TimeZoneInfo.Local && appTimeZone == schedulerTimeZone)
            {
                return utcTime;
            }

            appTimeZone ??= TimeZoneInfo.Local;
            schedulerTimeZone ??= TimeZoneInfo.Local;

            // With a non-local appointment zone, the stored time is read in that zone. With a
            // local appointment zone and a non-local scheduler zone, the stored time is read as
            // UTC. For example, with a scheduler zone at a fixed UTC+2, a stored 10:00 shows as
            // 12:00, which round-trips with ConvertTimeToSchedulerTimeZone.
            if (appTimeZone != TimeZoneInfo.Local)
            {
                utcTime = TimeZoneInfo.ConvertTime(utcTime, appTimeZone!, schedulerTimeZone);
            }
            else if (schedulerTimeZone != TimeZoneInfo.Local)
            {
                utcTime = TimeZoneInfo.ConvertTime(utcTime, TimeZoneInfo.Utc, schedulerTimeZone);
            }

            return utcTime;
        }

        /// <summary>
        /// Gets Visible Appointments.
        /// </summary>
        /// <param name="visibleStartDate">The visible start date.</param>
        /// <param name="visibleEndDate">The visible end date.</param>
        /// <param name="appointments">The scheduler's Appointment collection.</param>
        /// <param name="timeZone">The Scheduler time zone.</param>
        /// <param name="firstDayOfWeek">The week start day</param>
        /// <returns>Returns the Collection of Visible Appointments.</returns>
        internal static List<SchedulerAppointment> GetVisibleAppointments(DateTime visibleStartDate, DateTime visibleEndDate, List<SchedulerAppointment>? appointments, TimeZoneInfo? timeZone, DayOfWeek firstDayOfWeek)
        {
            var visibleAppointments = new List<SchedulerAppointment>();
            // A null collection gives an empty list rather than null.
            if (appointments == null)
            {
                return visibleAppointments;
            }

            // The visible range is widened to whole days: 00:00 on the first day through 23:59:59
            // on the last day.
            var visibleStart = new DateTime(visibleStartDate.Date.Year, visibleStartDate.Date.Month, visibleStartDate.Date.Day, 0, 0, 0);
            var visibleEnd = new DateTime(visibleEndDate.Date.Year, visibleEndDate.Date.Month, visibleEndDate.Date.Day, 23, 59, 59);
            foreach (SchedulerAppointment app in appointments)
            {
                var startTime = app.StartTime;
                var endTime = app.EndTime;
                // These assignments write onto the caller's appointment objects. All-day
                // appointments keep their stored times, so they are never shifted by a zone.
                app.ActualStartTime = app.IsAllDay ? startTime : ConvertTimeToAppointmentTimeZone(startTime, app.StartTimeZone, timeZone!);
                app.ActualEndTime = app.IsAllDay ? endTime : ConvertTimeToAppointmentTimeZone(endTime, app.EndTimeZone, timeZone!);
                var occurrenceAppointments = new List<SchedulerAppointment>();
                // A recurring appointment is replaced by its occurrence clones and is not added
                // itself. A non-recurring appointment is tested as it is.
                if (!string.IsNullOrEmpty(app.RecurrenceRule))
                {
                    GetRecurrenceAppointments(app, visibleStart, visibleEnd, occurrenceAppointments, firstDayOfWeek, timeZone!);
                }
                else
                {
                    occurrenceAppointments.Add(app);
                }

                foreach (var occurrenceApp in occurrenceAppointments)
                {
                    if (IsAppointmentWithinVisibleDates(occurrenceApp, visibleStart, visibleEnd))
                    {
                        var actualStartTime = occurrenceApp.ActualStartTime;
                        var actualEndTime = occurrenceApp.ActualEndTime;
                        // The spanned flag is recomputed only for appointments that cross a date,
                        // run forward in time and are not already flagged. An appointment that is
                        // already flagged keeps its true value.
                        if ((actualStartTime.Date != actualEndTime.Date ||
                            actualStartTime.Year != actualEndTime.Year ||
                            actualStartTime.Month != actualEndTime.Month) &&
                            (actualStartTime < actualEndTime && !occurrenceApp.IsSpanned))
                        {
                            occurrenceApp.IsSpanned = IsSpanned(occurrenceApp);
                        }

                        visibleAppointments.Add(occurrenceApp);
                    }
                }
            }

            return visibleAppointments;
        }

        /// <summary>
        /// Returns true only when the edited occurrence matches the pattern in time, zones and
        /// details, and the only difference is a dismissed reminder. Any other difference returns
        /// false.
        /// </summary>
        internal static bool IsReminderDismissed(SchedulerAppointment changedOccurence, SchedulerAppointment patternOcurrence, DayOfWeek firstDayOfWeek)
        {
            bool isNotDismissed = false;
            // When the series has exceptions, the occurrence on the edited start date is compared
            // by time of day. If no occurrence falls on that date, the first later occurrence is
            // used instead: its date must equal both the start date and the end date of the edited
            // copy.
            if (patternOcurrence.ActualRecurrenceExceptionDates != null && patternOcurrence.ActualRecurrenceExceptionDates.Count > 0)
            {
                var occurrenceDates = RecurrenceHelperEngine.GetRecurrenceDateTimeOccurrences(patternOcurrence, firstDayOfWeek);
                foreach (var date in occurrenceDates)
                {
                    if (changedOccurence.ActualStartTime.Date == date.Date)
                    {
                        isNotDismissed = patternOcurrence.StartTime.TimeOfDay != changedOccurence.StartTime.TimeOfDay ||
                                    patternOcurrence.EndTime.TimeOfDay != changedOccurence.EndTime.TimeOfDay;
                        break;
                    }
                    else if (changedOccurence.ActualStartTime.Date < date.Date)
                    {
                        isNotDismissed = date.Date != changedOccurence.StartTime.Date || date.Date != changedOccurence.EndTime.Date;
                        break;
                    }
                }
            }
            else
            {
                // Without exceptions, only the times of day are compared, so an occurrence moved
                // to another day at the same hours still counts as unchanged here.
                isNotDismissed = patternOcurrence.StartTime.TimeOfDay != changedOccurence.StartTime.TimeOfDay ||
                                    patternOcurrence.EndTime.TimeOfDay != changedOccurence.EndTime.TimeOfDay;
            }

            // Any difference in zones, all-day state, text, resources or colors marks the
            // occurrence as edited in more than its reminders.
            isNotDismissed = isNotDismissed || patternOcurrence.StartTimeZone != changedOccurence.StartTimeZone ||
                        patternOcurrence.EndTimeZone != changedOccurence.EndTimeZone ||
                        patternOcurrence.IsAllDay != changedOccurence.IsAllDay ||
                        patternOcurrence.Subject != changedOccurence.Subject ||
                        patternOcurrence.Notes != changedOccurence.Notes ||
                        patternOcurrence.Location != changedOccurence.Location ||
                        patternOcurrence.ResourceIds != changedOccurence.ResourceIds ||
                        patternOcurrence.TextColor != changedOccurence.TextColor ||
                        patternOcurrence.Background != changedOccurence.Background ||
                        patternOcurrence.Stroke != changedOccurence.Stroke;

            if (isNotDismissed)
            {
                return false;
            }

            // The edited copy is expected to hold only the pattern's active reminders, as
            // CloneReminderCollectionForEditor produces. For example, pattern reminders at 15 and
            // 5 minutes, none dismissed, against a copy with the 15 minute reminder dismissed give
            // equal counts of 2 and matching offsets, so the result is true.
            if (patternOcurrence.Reminders != null && changedOccurence.Reminders != null && patternOcurrence.Reminders.Count > 0 && changedOccurence.Reminders.Count > 0)
            {
                var activeReminders = patternOcurrence.Reminders.Where(r => !r.IsDismissed).ToList();
                var isReminderCleared = activeReminders.Count != changedOccurence.Reminders.Count;
                if (isReminderCleared)
                {
                    return false;
                }

                if (!isReminderCleared && changedOccurence.Reminders.Count > 0)
                {
                    for (int i = 0; i < activeReminders.Count; i++)
                    {
                        if (activeReminders[i].TimeBeforeStart != changedOccurence.Reminders[i].TimeBeforeStart)
                        {
                            return false;
                        }
                    }
                    // Offsets matched in the loop above and the pattern's active reminders are
                    // not dismissed, so a dismissed reminder in the edited copy means only a
                    // reminder was dismissed.
                    if (changedOccurence.Reminders.Any(r => r.IsDismissed))
                    {
                        return true;
                    }
                }
            }

            // Reached when either reminder list is null or empty, or when the reminders differ
            // from the pattern's in no way the loop detects.
            return false;
        }

        /// <summary>
        /// Clones the given source appointment as a recurrence index.
        /// </summary>
        /// <param name="appointment">The source appointment.</param>
        /// <param name="recurrenceIndex">The index of appointment.</param>
        /// <param name="recursiveDate">The date of recurrence.</param>
        /// <param name="timeZone">The recurrence appointment time zone.</param>
        /// <returns>The cloned appointment.</returns>
        internal static SchedulerAppointment CloneRecurrenceAppointment(SchedulerAppointment appointment, int recurrenceIndex, DateTime recursiveDate, TimeZoneInfo timeZone)
        {
            // Each occurrence takes the series Id, rule and exception dates, so code that looks up
            // by Id finds the series for any occurrence.
            var recurrenceApp = new SchedulerAppointment()
            {
                DataItem = appointment.DataItem,
                Subject = appointment.Subject,
                ActualStartTime = recursiveDate,
                RecurrenceExceptionDates = appointment.RecurrenceExceptionDates,
                ActualRecurrenceExceptionDates = appointment.ActualRecurrenceExceptionDates,
                RecurrenceRule = appointment.RecurrenceRule,
                IsAllDay = appointment.IsAllDay,
                IsReadOnly = appointment.IsReadOnly,
                Id = appointment.Id,
                StartTimeZone = appointment.StartTimeZone,
                EndTimeZone = appointment.EndTimeZone,
                Notes = appointment.Notes,
                Location = appointment.Location,
                Stroke = appointment.Stroke,
                ResourceIds = appointment.ResourceIds,
                Background = appointment.Background,
                TextColor = appointment.TextColor,
                Reminders = appointment.Reminders
            };

            // The occurrence date from the recurrence expansion is the displayed time. The stored
            // StartTime is derived from it with the inverse conversion, and all-day occurrences
            // are used as they are.
            recurrenceApp.StartTime = recurrenceApp.IsAllDay ? recurrenceApp.ActualStartTime : ConvertTimeToSchedulerTimeZone(recurrenceApp.ActualStartTime, recurrenceApp.StartTimeZone, timeZone);
            // The occurrence keeps the series duration. For example, a 09:00–10:30 series gives an
            // occurrence ending at 10:30 on its own date.
            recurrenceApp.ActualEndTime = recurrenceApp.ActualStartTime.Add(appointment.ActualEndTime - appointment.ActualStartTime);
            recurrenceApp.EndTime = recurrenceApp.IsAllDay ? recurrenceApp.ActualEndTime : ConvertTimeToSchedulerTimeZone(recurrenceApp.ActualEndTime, recurrenceApp.EndTimeZone, timeZone);
            recurrenceApp.IsSpanned = IsSpanned(recurrenceApp);

            // The index counts only kept occurrences inside the expanded range, so the first
            // visible occurrence is typed Pattern even when the series began earlier.
            if (recurrenceIndex == 0)
            {
                recurrenceApp.Type = SchedulerAppointmentType.Pattern;
            }
            else
            {
                recurrenceApp.Type = SchedulerAppointmentType.Occurrence;
            }

            return recurrenceApp;
        }

        /// <summary>
        /// The optional dates replace only ActualStartTime and ActualEndTime. StartTime and EndTime
        /// still come from the source appointment.
        /// </summary>
        internal static SchedulerAppointment CloneSchedulerAppointment(SchedulerAppointment selectedAppointment, DateTime? startDate = null, DateTime? endDate = null)
        {
            var newAppointment = new SchedulerAppointment
            {

                ActualStartTime = startDate != null ? startDate.Value : selectedAppointment.ActualStartTime,
                ActualEndTime = endDate != null ? endDate.Value : selectedAppointment.ActualEndTime,
                Subject = selectedAppointment.Subject,
                StartTime = selectedAppointment.StartTime,
                EndTime = selectedAppointment.EndTime,
                IsSpanned = selectedAppointment.IsSpanned,
                RecurrenceExceptionDates = selectedAppointment.RecurrenceExceptionDates,
                RecurrenceId = selectedAppointment.RecurrenceId,
                RecurrenceRule = selectedAppointment.RecurrenceRule,
                IsAllDay = selectedAppointment.IsAllDay,
                IsReadOnly = selectedAppointment.IsReadOnly,
                Id = selectedAppointment.Id,
                Notes = selectedAppointment.Notes,
                Location = selectedAppointment.Location,
                ResourceIds = selectedAppointment.ResourceIds,
                StartTimeZone = selectedAppointment.StartTimeZone,
                EndTimeZone = selectedAppointment.EndTimeZone,
                Background = selectedAppointment.Background,
                TextColor = selectedAppointment.TextColor,
                Stroke = selectedAppointment.Stroke,
                DataItem = selectedAppointment.DataItem,
                Type = selectedAppointment.Type,
                ActualRecurrenceExceptionDates = selectedAppointment.ActualRecurrenceExceptionDates,
                Reminders = selectedAppointment.Reminders
            };

            return newAppointment;
        }

        /// <summary>
        /// The exception date that takes the occurrence out. The expansion moves each exception date's midnight
        /// into the scheduler's zone and hides the occurrence shown on the date it lands on, which west of UTC is
        /// the day before, so there the day after the occurrence's shown date is returned. An all-day series keeps
        /// its exception dates as stored, so an all-day occurrence's own date is returned.
        /// </summary>
        internal static DateTime GetRecurrenceExceptionDate(SchedulerAppointment occurrence, TimeZoneInfo timeZone)
        {
            DateTime date = occurrence.ActualStartTime.Date;
            // For example, with a scheduler zone at UTC−5 and an occurrence shown on the 10th,
            // midnight of the 10th read as UTC becomes 19:00 on the 9th. That date is earlier, so
            // the 11th is returned.
            return !occurrence.IsAllDay && ConvertTimeToAppointmentTimeZone(date, TimeZoneInfo.Local, timeZone).Date < date ? date.AddDays(1) : date;
        }

        /// <summary>
        /// Builds the stand-alone appointment that replaces an edited occurrence. It copies the
        /// display fields but does not set RecurrenceId or DataItem.
        /// </summary>
        internal static SchedulerAppointment CreateNewChangedOccurrence(SchedulerAppointment editedOccurrence)
        {
            var newChangedOccurrence = new SchedulerAppointment();

            newChangedOccurrence.Subject = editedOccurrence.Subject;
            newChangedOccurrence.StartTime = editedOccurrence.StartTime;
            newChangedOccurrence.EndTime = editedOccurrence.EndTime;
            newChangedOccurrence.ActualStartTime = editedOccurrence.ActualStartTime;
            newChangedOccurrence.ActualEndTime = editedOccurrence.ActualEndTime;
            newChangedOccurrence.Location = editedOccurrence.Location;
            newChangedOccurrence.Background = editedOccurrence.Background;
            newChangedOccurrence.TextColor = editedOccurrence.TextColor;
            newChangedOccurrence.Stroke = editedOccurrence.Stroke;
            newChangedOccurrence.IsAllDay = editedOccurrence.IsAllDay;
            newChangedOccurrence.StartTimeZone = editedOccurrence.StartTimeZone;
            newChangedOccurrence.EndTimeZone = editedOccurrence.EndTimeZone;
            // A fresh Guid is assigned only when the edited occurrence's Id is a Guid. Any other
            // Id type leaves the new appointment's Id unset.
            if (editedOccurrence.Id != null && editedOccurrence.Id.GetType() == typeof(Guid))
            {
                newChangedOccurrence.Id = Guid.NewGuid();
            }

            newChangedOccurrence.Type = SchedulerAppointmentType.ChangedOccurrence;
            // The empty rule keeps the changed occurrence from being expanded as a series of its
            // own.
            newChangedOccurrence.RecurrenceRule = string.Empty;
            newChangedOccurrence.ResourceIds = editedOccurrence.ResourceIds;
            newChangedOccurrence.Reminders = editedOccurrence.Reminders;
            newChangedOccurrence.Notes = editedOccurrence.Notes;
            return newChangedOccurrence;
        }

        /// <summary>
        /// An appointment that starts after visibleStart counts only if it starts strictly before
        /// visibleEnd. One that starts at or before visibleStart counts if it ends at or after
        /// visibleStart. For example, an appointment ending exactly at 00:00 on the first visible
        /// day is included, while one starting exactly at visibleEnd is not.
        /// </summary>
        internal static bool IsAppointmentWithinVisibleDates(SchedulerAppointment app, DateTime visibleStart, DateTime visibleEnd)
        {
            var appStartTime = app.ActualStartTime;
            var appEndTime = app.ActualEndTime;
            if (appStartTime > visibleStart)
            {
                if (appStartTime < visibleEnd)
                {
                    return true;
                }
            }
            else
            {
                if (appStartTime.Equals(visibleStart))
                {
                    return true;
                }

                if (appEndTime >= visibleStart)
                {
                    return true;
                }
            }

            return false;
        }

        internal static List<SchedulerAppointment>? GetMonthCellAppointments(List<SchedulerAppointment>? visibleAppointments, DateTime dateTime)
        {
            // An appointment appears on a date when it starts that day, passes through it, or ends
            // during it. An end at exactly midnight does not count unless the appointment is
            // all-day. For example, 22:00 on the 9th to 00:00 on the 10th shows on the 9th only. A
            // null list yields null.
            return visibleAppointments?.FindAll(a => a.ActualStartTime.Date == dateTime.Date ||
                (a.ActualEndTime.Date == dateTime.Date && (a.IsAllDay || a.ActualEndTime.TimeOfDay.TotalMilliseconds > 0)) ||
                (a.ActualStartTime.Date < dateTime.Date && a.ActualEndTime.Date > dateTime.Date));
        }

        internal static Microsoft.Maui.Graphics.Color GetAppointmentForeground(Brush background, Microsoft.Maui.Graphics.Color appointmentForeground)
        {
            // A Transparent foreground counts as unset and is replaced by a color that contrasts
            // with the background. A background that is not a SolidColorBrush passes null to the
            // contrast helper.
            return appointmentForeground != Colors.Transparent ? appointmentForeground : SchedulerViewHelper.GetContrastColor((background as SolidColorBrush)?.Color);
        }

        /// <summary>
        /// Dismissed reminders are left out, so the editor's list holds only the active reminders
        /// that IsReminderDismissed compares against.
        /// </summary>
        internal static ObservableCollection<SchedulerReminder> CloneReminderCollectionForEditor(ObservableCollection<SchedulerReminder> schedulerReminders)
        {
            var clonedReminders = new ObservableCollection<SchedulerReminder>();
            foreach (var rem in schedulerReminders)
            {
                if (!rem.IsDismissed)
                {
                    clonedReminders.Add(CloneSchedulerReminderForEditor(rem));
                }
            }

            return clonedReminders;
        }

        /// <summary>
        /// Get's the list of recurrence appointments based on it's visible range.
        /// </summary>
        /// <param name="appointment">The target appointment.</param>
        /// <param name="visibleStartDate">The start range of it's visible.</param>
        /// <param name="visibleEndDate">The end range of it's visible.</param>
        /// <param name="appointments">The list of appointments.</param>
        /// <param name="firstDayOfWeek">The week start day</param>
        /// <param name="timeZone">The scheduler time zone</param>
        private static void GetRecurrenceAppointments(SchedulerAppointment appointment, DateTime visibleStartDate, DateTime visibleEndDate, List<SchedulerAppointment> appointments, DayOfWeek firstDayOfWeek, TimeZoneInfo timeZone)
        {
            var actualAppointmentStart = appointment.ActualStartTime;

            // A series that starts after the visible range contributes nothing.
            if (actualAppointmentStart > visibleEndDate)
            {
                return;
            }

            string rule = appointment.RecurrenceRule;
            // A rule with neither COUNT nor UNTIL gets an UNTIL at the visible end date, which
            // bounds the expansion. Only the local copy of the rule changes; the appointment's
            // rule stays as it was.
            if (!rule.Contains("COUNT") && !rule.Contains("UNTIL"))
            {
                string endInfo = ";UNTIL=" + visibleEndDate.ToString("yyyyMMdd");
                rule += endInfo;
            }

            DateTime? until = null;
            char[] separator = new char[] { '=', ';', ',' };
            // The stored rule is split on '=', ';' and ','. The token that follows "UNTIL" is
            // parsed as the series end.
            string[] values = appointment.RecurrenceRule.Split(separator);
            if (appointment.RecurrenceRule.Contains("UNTIL"))
            {
                var rUntil = values[Array.IndexOf(values, "UNTIL") + 1];
                until = RecurrenceHelperEngine.GetUntilDate(rUntil);
            }

            //// If the appointment is repeating forever or
            //// The repeating ends after the appointment end and current view has atleast has one appointment
            if (!appointment.RecurrenceRule.Contains("UNTIL") || (until != null && actualAppointmentStart < visibleEndDate && visibleStartDate < until))
            {
                List<DateTime> dateList = SchedulerRecurrenceManager.GetDateTimeOccurrences(rule, appointment.ActualStartTime, visibleStartDate, visibleEndDate, appointment.ActualEndTime, firstDayOfWeek);
                // Exception dates are rebuilt for the current scheduler zone before the
                // occurrences are filtered, so a zone change takes effect on the next expansion.
                ResetActualRecurrenceExceptionDates(appointment, timeZone);

                int recurrenceIndex = 0;

                // Copied the appointment data as a new appointment on each recurrence instance.
                foreach (var item in dateList)
                {
                    // Matching is by date only, so an exception removes any occurrence shown on
                    // that date whatever its time.
                    if (appointment.ActualRecurrenceExceptionDates.Contains(item.Date))
                    {
                        continue;
                    }

                    var recurrenceApp = CloneRecurrenceAppointment(appointment, recurrenceIndex, item, timeZone);
                    // The index advances only for kept occurrences, so skipped exception dates
                    // never shift which clone becomes the Pattern.
                    recurrenceIndex++;
                    appointments.Add(recurrenceApp);
                }
            }
        }

        private static void ResetActualRecurrenceExceptionDates(SchedulerAppointment nativeAppointment, TimeZoneInfo timeZone)
        {
            if (nativeAppointment == null)
            {
                return;
            }

            // The list is cleared first, so a series with no stored exceptions ends up with an
            // empty list rather than dates left from an earlier expansion.
            nativeAppointment.ActualRecurrenceExceptionDates.Clear();

            if (nativeAppointment.RecurrenceExceptionDates == null || nativeAppointment.RecurrenceExceptionDates.Count == 0)
            {
                return;
            }

            foreach (DateTime date in nativeAppointment.RecurrenceExceptionDates)
            {
                // Stored exception dates are treated as local times and converted into the
                // scheduler zone; an all-day series keeps them as stored, as it does its times.
                // Only the date part is kept, to match occurrence dates.
                DateTime actualDate = nativeAppointment.IsAllDay ? date : ConvertTimeToAppointmentTimeZone(date, TimeZoneInfo.Local, timeZone);
                nativeAppointment.ActualRecurrenceExceptionDates.Add(actualDate.Date);
            }
        }

        /// <summary>
        /// The copy keeps the source reminder in DataItem and carries over its offset and dismissed
        /// state.
        /// </summary>
        private static SchedulerReminder CloneSchedulerReminderForEditor(SchedulerReminder reminder)
        {
            return new SchedulerReminder()
            {
                TimeBeforeStart = reminder.TimeBeforeStart,
                IsDismissed = reminder.IsDismissed,
                DataItem = reminder
            };
        }

        #endregion
    }
}
