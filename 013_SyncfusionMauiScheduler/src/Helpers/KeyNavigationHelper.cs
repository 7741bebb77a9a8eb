/*
 * Turns key presses into a new selected date or the next appointment to focus. Arrow keys shift
 * the previous selected date by a time interval, a day or a week, swap left and right in
 * right-to-left layouts and pass the resource through unchanged. Tab navigation orders the visible
 * appointments with AppointmentHelper.GetOrderedAppointments and steps forward, or backward with
 * shift, from the current appointment or from a date. The resource-aware search runs that step per
 * resource and reports through its ref parameter the resource where it found one. When nothing is
 * left among the visible dates, FindNextViewAppointmentStartTime gives a start time outside them
 * to move the view to.
 */
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Moves the selection with the arrow keys and finds the next appointment for the tab key.
    /// </summary>
    internal static class KeyNavigationHelper
    {
        /// <summary>
        /// Up and down move one time slot, left and right one day (or one resource column).
        /// </summary>
        internal static (DateTime? Date, SchedulerResource? Resource) GetDaysKeyNavigationDate(ISchedulerViewInfo schedulerViewInfo, KeyEventArgs args, DateTime oldSelectedDate, double timeInterval, List<DateTime> visibleDates, SchedulerResource? schedulerResource)
        {
            switch (args.Key)
            {
                case KeyboardKey.Up:
                    // With a 30-minute interval, Up from 10:00 gives 9:30. The result is not
                    // checked against the visible dates here, and any other key gives a null date.
                    return (oldSelectedDate.AddMinutes(-timeInterval), schedulerResource);
                case KeyboardKey.Down:
                    return (oldSelectedDate.AddMinutes(timeInterval), schedulerResource);
                case KeyboardKey.Left:
                    return (oldSelectedDate.AddDays(schedulerViewInfo.IsRTLLayout ? 1 : -1), schedulerResource);
                case KeyboardKey.Right:
                    return (oldSelectedDate.AddDays(schedulerViewInfo.IsRTLLayout ? -1 : 1), schedulerResource);
                default:
                    return (null, schedulerResource);
            }
        }

        /// <summary>
        /// Left and right move one day, up and down one week.
        /// </summary>
        internal static (DateTime? Date, SchedulerResource? Resource) GetMonthKeyNavigationDate(ISchedulerViewInfo schedulerViewInfo, KeyEventArgs args, DateTime oldSelectedDate, List<DateTime> visibleDates, SchedulerResource? schedulerResource)
        {
            // Right-to-left swaps only left and right; up and down move a week the same way in
            // both layouts.
            int step = schedulerViewInfo.IsRTLLayout ? -1 : 1;
            switch (args.Key)
            {
                case KeyboardKey.Up:
                    return (oldSelectedDate.AddDays(-7), schedulerResource);
                case KeyboardKey.Down:
                    return (oldSelectedDate.AddDays(7), schedulerResource);
                case KeyboardKey.Left:
                    return (oldSelectedDate.AddDays(-step), schedulerResource);
                case KeyboardKey.Right:
                    return (oldSelectedDate.AddDays(step), schedulerResource);
                default:
                    return (null, schedulerResource);
            }
        }

        /// <summary>
        /// The appointment after (or with shift, before) the current one in start time order within the visible dates.
        /// </summary>
        internal static SchedulerAppointment FindVisibleNextAppointment(ISchedulerViewInfo schedulerViewInfo, List<SchedulerAppointment> visibleAppointments, List<DateTime> visibleDates, KeyEventArgs args, DateTime? dateTime, SchedulerAppointment? appointment)
        {
            var ordered = AppointmentHelper.GetOrderedAppointments(visibleAppointments).ToList();
            if (ordered.Count == 0)
            {
                return null!;
            }

            // Reference lookup; an appointment not in the ordered list behaves like no
            // appointment.
            int index = appointment != null ? ordered.IndexOf(appointment) : -1;
            if (index == -1 && dateTime != null)
            {
                // Starting from a date: with A at 9:00 and B at 11:00 and a date of 10:00, next is
                // 1, so tab gives B and shift-tab gives A.
                int next = ordered.FindIndex(a => a.ActualStartTime >= dateTime.Value);
                return args.IsShiftKeyPressed ? (next > 0 ? ordered[next - 1] : null!) : (next >= 0 ? ordered[next] : null!);
            }

            // Stepping from -1 makes tab pick the first appointment. Either end gives null rather
            // than wrapping around.
            index += args.IsShiftKeyPressed ? -1 : 1;
            return index >= 0 && index < ordered.Count ? ordered[index] : null!;
        }

        /// <summary>
        /// Next appointment within the selected resource first, then in the following resources.
        /// </summary>
        internal static SchedulerAppointment FindVisibleResourceNextAppointment(ISchedulerViewInfo schedulerViewInfo, List<SchedulerAppointment> visibleAppointments, List<DateTime> visibleDates, KeyEventArgs args, DateTime? dateTime, ref SchedulerResource? selectedResource, SchedulerAppointment? appointment, object? selectedResourceId)
        {
            var resources = schedulerViewInfo.SchedulerResources;
            if (resources == null || resources.Count == 0)
            {
                return FindVisibleNextAppointment(schedulerViewInfo, visibleAppointments, visibleDates, args, dateTime, appointment);
            }

            // An unknown resource or id is treated as the first resource.
            int resourceIndex = selectedResource != null ? resources.IndexOf(selectedResource) : ResourceViewHelper.GetResourceIndex(resources, selectedResourceId);
            resourceIndex = Math.Max(0, resourceIndex);
            int step = args.IsShiftKeyPressed ? -1 : 1;
            for (int i = resourceIndex; i >= 0 && i < resources.Count; i += step)
            {
                var resource = resources[i];
                // Only appointments whose ResourceIds contain this resource's Id are searched for
                // that resource.
                var resourceAppointments = visibleAppointments.Where(a => a.ResourceIds != null && a.ResourceIds.Contains(resource.Id!)).ToList();
                // The current date and appointment apply only to the starting resource; later
                // resources search from nothing, which gives their first appointment on tab and
                // null on shift.
                var found = FindVisibleNextAppointment(schedulerViewInfo, resourceAppointments, visibleDates, args, i == resourceIndex ? dateTime : null, i == resourceIndex ? appointment : null);
                if (found == null && i != resourceIndex && resourceAppointments.Count > 0)
                {
                    var ordered = AppointmentHelper.GetOrderedAppointments(resourceAppointments).ToList();
                    // This fallback covers that null: moving backward into an earlier resource
                    // lands on its last appointment.
                    found = args.IsShiftKeyPressed ? ordered[^1] : ordered[0];
                }

                if (found != null)
                {
                    // The ref resource changes only when an appointment is found; on a null result
                    // the caller's resource is left as it was.
                    selectedResource = resource;
                    return found;
                }
            }

            return null!;
        }

        /// <summary>
        /// Start of the first appointment after (or last before) the visible dates, to move the view to.
        /// </summary>
        internal static DateTime? FindNextViewAppointmentStartTime(ISchedulerViewInfo schedulerViewInfo, KeyEventArgs args, List<DateTime> visibleDates, ref SchedulerResource? selectedResource, DayOfWeek firstDayOfWeek)
        {
            var appointments = schedulerViewInfo.GetAppointments();
            if (appointments == null || appointments.Count == 0 || visibleDates.Count == 0)
            {
                return null;
            }

            DateTime start = visibleDates[0].Date;
            // The visible window runs from the first date up to midnight after the last date, so
            // appointments on the last day count as visible.
            DateTime end = visibleDates[^1].Date.AddDays(1);
            if (args.IsShiftKeyPressed)
            {
                // Shift gives the latest start before the window, otherwise the earliest start at
                // or after its end; both use StartTime.
                var previous = appointments.Where(a => a.StartTime < start).OrderByDescending(a => a.StartTime).FirstOrDefault();
                return previous?.StartTime;
            }

            var next = appointments.Where(a => a.StartTime >= end).OrderBy(a => a.StartTime).FirstOrDefault();
            return next?.StartTime;
        }
    }
}
