using System.Globalization;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Date calculations of the scheduler views: week and month bounds, view start dates and the
    /// dates a view shows.
    /// </summary>
    internal static partial class SchedulerDateTimeHelper
    {
        /// <summary>
        /// The hold time before a drag starts, in milliseconds.
        /// </summary>
        internal static int GetDragDropHoldTimeMilliseconds()
        {
            return 500;
        }

        /// <summary>
        /// Converts a time from one zone to the scheduler's zone (unchanged when either is null or they match).
        /// </summary>
        internal static DateTime ConvertDateTimeToSchedulerTimeZone(DateTime date, TimeZoneInfo? sourceTimeZone, TimeZoneInfo? schedulerTimeZone)
        {
            if (sourceTimeZone == null || schedulerTimeZone == null || sourceTimeZone.Id == schedulerTimeZone.Id)
            {
                return date;
            }

            return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(date, DateTimeKind.Unspecified), sourceTimeZone, schedulerTimeZone);
        }

        /// <summary>
        /// The last date of the date's month.
        /// </summary>
        internal static DateTime GetLastDateOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
        }

        /// <summary>
        /// The first date of the period that holds the date: for 7 days, the start of its week
        /// (from the first day of the week); otherwise the date itself.
        /// </summary>
        internal static DateTime GetFirstDayOfWeek(int visibleDatesCount, DateTime date, DayOfWeek firstDayOfWeek)
        {
            if (visibleDatesCount % 7 != 0)
            {
                return date.Date;
            }

            int offset = ((int)date.DayOfWeek - (int)firstDayOfWeek + 7) % 7;
            return date.Date.AddDays(-offset);
        }

        /// <summary>
        /// The first date of a week given by its dates (the middle date is used, so leading
        /// dates of another month do not matter).
        /// </summary>
        internal static DateTime GetWeekStartDate(List<DateTime> visibleDates)
        {
            return visibleDates == null || visibleDates.Count == 0 ? DateTime.Now.Date : visibleDates[0].Date;
        }

        /// <summary>
        /// The index of the visible date that holds the date time; -1 when none does. An end
        /// time exactly at midnight belongs to the day before when <paramref name="isEndDate"/> is true.
        /// </summary>
        internal static int GetDateIndex(DateTime dateTime, List<DateTime> visibleDates, bool isEndDate)
        {
            var date = isEndDate && dateTime.TimeOfDay == TimeSpan.Zero && dateTime > DateTime.MinValue ? dateTime.AddTicks(-1).Date : dateTime.Date;
            for (int i = 0; i < visibleDates.Count; i++)
            {
                if (visibleDates[i].Date == date)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The week of the month (1 to 5) of the date.
        /// </summary>
        internal static int GetWeekOfMonth(DateTime date)
        {
            return ((date.Day - 1) / 7) + 1;
        }

        /// <summary>
        /// The ISO week number of the date.
        /// </summary>
        internal static int GetWeekNumberOfYear(DateTime date)
        {
            return ISOWeek.GetWeekOfYear(date);
        }

        /// <summary>
        /// The dates of a month view that belong to its month (the month of the middle date).
        /// </summary>
        internal static List<DateTime> GetCurrentMonthDates(List<DateTime> visibleDates)
        {
            if (visibleDates == null || visibleDates.Count == 0)
            {
                return new List<DateTime>();
            }

            var middle = visibleDates[visibleDates.Count / 2];
            return visibleDates.Where(d => d.Month == middle.Month && d.Year == middle.Year).ToList();
        }

        /// <summary>
        /// The number of dates a view shows: 1 for a day, 7 for a week, 5 or 7 minus the hidden
        /// non-working days for a work week, weeks times 7 for a month; a positive number of
        /// visible days overrides the day and week counts.
        /// </summary>
        internal static int GetViewDatesCount(SchedulerView view, int numberOfVisibleDays, int numberOfWeeks, SchedulerWeekDays nonWorkingDays)
        {
            switch (view)
            {
                case SchedulerView.Day:
                case SchedulerView.TimelineDay:
                    return numberOfVisibleDays > 0 ? numberOfVisibleDays : 1;
                case SchedulerView.Week:
                case SchedulerView.TimelineWeek:
                    return numberOfVisibleDays > 0 ? numberOfVisibleDays : 7;
                case SchedulerView.WorkWeek:
                case SchedulerView.TimelineWorkWeek:
                    return numberOfVisibleDays > 0 ? numberOfVisibleDays : 7 - GetNonWorkingDaysCount(nonWorkingDays);
                case SchedulerView.Month:
                    return numberOfWeeks * 7;
                case SchedulerView.TimelineMonth:
                    return 31;
                default:
                    return 7;
            }
        }

        /// <summary>
        /// The start date of the next view from the start of the current one.
        /// </summary>
        internal static DateTime GetNextViewStartDate(SchedulerView view, int numberOfVisibleDays, int numberOfWeeks, DateTime date, SchedulerWeekDays nonWorkingDays)
        {
            return ShiftViewStartDate(view, numberOfVisibleDays, numberOfWeeks, date, nonWorkingDays, 1);
        }

        /// <summary>
        /// The start date of the previous view from the start of the current one.
        /// </summary>
        internal static DateTime GetPreviousViewStartDate(SchedulerView view, int numberOfVisibleDays, int numberOfWeeks, DateTime date, SchedulerWeekDays nonWorkingDays)
        {
            return ShiftViewStartDate(view, numberOfVisibleDays, numberOfWeeks, date, nonWorkingDays, -1);
        }

        /// <summary>
        /// The dates a view shows from the date: the period start (week start for week based
        /// views, month grid start for month views), then the count of dates, leaving out the
        /// hidden non-working days.
        /// </summary>
        internal static List<DateTime> GetVisibleDates(DateTime date, SchedulerWeekDays hiddenDays, DayOfWeek firstDayOfWeek, int visibleDatesCount, bool isMonthView = false)
        {
            DateTime start = isMonthView
                ? GetFirstDayOfWeek(7, new DateTime(date.Year, date.Month, 1), firstDayOfWeek)
                : GetFirstDayOfWeek(visibleDatesCount, date, firstDayOfWeek);
            if (isMonthView && visibleDatesCount < 42)
            {
                start = GetFirstDayOfWeek(7, date, firstDayOfWeek);
            }

            var dates = new List<DateTime>();
            int span = visibleDatesCount % 7 == 0 || hiddenDays == SchedulerWeekDays.None ? visibleDatesCount : 7 * ((visibleDatesCount / 7) + 1);
            for (int i = 0; i < span && dates.Count < visibleDatesCount; i++)
            {
                var current = start.AddDays(i);
                if (hiddenDays != SchedulerWeekDays.None && hiddenDays.HasFlag((SchedulerWeekDays)(1 << (int)current.DayOfWeek)))
                {
                    continue;
                }

                dates.Add(current);
            }

            return dates;
        }

        /// <summary>
        /// The dates a view shows, leaving out the non-working days only when the view hides them.
        /// </summary>
        internal static List<DateTime> GetVisibleDates(DateTime date, SchedulerWeekDays nonWorkingDays, DayOfWeek firstDayOfWeek, int visibleDatesCount, ISchedulerViewInfo schedulerViewInfo, bool hideNonWorkingDays)
        {
            bool isWorkWeek = schedulerViewInfo.View == SchedulerView.WorkWeek || schedulerViewInfo.View == SchedulerView.TimelineWorkWeek;
            var hiddenDays = hideNonWorkingDays || isWorkWeek ? nonWorkingDays : SchedulerWeekDays.None;
            var start = isWorkWeek ? GetFirstDayOfWeek(7, date, firstDayOfWeek) : schedulerViewInfo.View == SchedulerView.TimelineMonth ? new DateTime(date.Year, date.Month, 1) : date;
            return GetVisibleDates(start, hiddenDays, firstDayOfWeek, visibleDatesCount, schedulerViewInfo.View == SchedulerView.Month);
        }

        /// <summary>
        /// The date a new view starts from: the selected date or today when the current dates hold them, otherwise
        /// the current dates' first date (the middle one for a month, which starts in the previous month).
        /// </summary>
        internal static DateTime GetDisplayDateForViewChange(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates)
        {
            if (visibleDates == null || visibleDates.Count == 0)
            {
                return schedulerViewInfo.DisplayDate;
            }

            DateTime first = visibleDates[0].Date;
            DateTime last = visibleDates[visibleDates.Count - 1].Date;
            if (schedulerViewInfo.SelectedDate is DateTime selected && selected.Date >= first && selected.Date <= last)
            {
                return selected.Date;
            }

            if (DateTime.Today >= first && DateTime.Today <= last)
            {
                return DateTime.Today;
            }

            return visibleDates.Count > 7 ? visibleDates[visibleDates.Count / 2].Date : first;
        }

        internal static DateTime GetDisplayDateForNumberOfVisibleWeekChange(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates)
        {
            return GetDisplayDateForViewChange(schedulerViewInfo, visibleDates);
        }

        private static int GetNonWorkingDaysCount(SchedulerWeekDays nonWorkingDays)
        {
            int count = 0;
            for (int i = 0; i < 7; i++)
            {
                if (nonWorkingDays.HasFlag((SchedulerWeekDays)(1 << i)))
                {
                    count++;
                }
            }

            return count;
        }

        private static DateTime ShiftViewStartDate(SchedulerView view, int numberOfVisibleDays, int numberOfWeeks, DateTime date, SchedulerWeekDays nonWorkingDays, int direction)
        {
            switch (view)
            {
                case SchedulerView.Month:
                    return numberOfWeeks == 6 ? new DateTime(date.Year, date.Month, 1).AddMonths(direction) : date.AddDays(direction * numberOfWeeks * 7);
                case SchedulerView.TimelineMonth:
                    return new DateTime(date.Year, date.Month, 1).AddMonths(direction);
                case SchedulerView.Day:
                case SchedulerView.TimelineDay:
                    return date.AddDays(direction * (numberOfVisibleDays > 0 ? numberOfVisibleDays : 1));
                default:
                    return date.AddDays(direction * (numberOfVisibleDays > 0 && numberOfVisibleDays % 7 != 0 ? numberOfVisibleDays : 7 * Math.Max(1, numberOfVisibleDays / 7)));
            }
        }
    }
}
