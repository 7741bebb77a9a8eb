/*
 * Maps pointer positions to dates and time slots and decides whether a date, header or slot can be
 * selected, for day, timeline and month layouts. Hit tests divide the width into equal cells, one
 * per visible date per horizontal resource, and pick a cell by floored index; several of them
 * first mirror x for right-to-left layouts, and day and timeline views then add whole time slots
 * from the start hour. GetDayColumnDate is the shared column lookup behind the day view methods.
 * Selection checks compare against the minimum and maximum date times and a disabled-date list.
 * NonWorkingDaysHelper reads NonWorkingDays as a bit mask by day of week and gives the column
 * count that the month layout and its hit test divide by.
 */
namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Finds the date or time slot under a point and tells whether a cell, header or slot can be selected.
    /// </summary>
    internal static class SelectionHelper
    {
        internal static bool CanSelectTimeSlot(DateTime dateTime, List<DateTime>? disabledDates, DateTime minimumDateTime, DateTime maximumDateTime, SchedulerView view, SchedulerTimeSlotView timeSlotView)
        {
            // Limits are compared with the full date time, so a slot before the minimum time on
            // the same day is rejected.
            if (dateTime < minimumDateTime || dateTime > maximumDateTime)
            {
                return false;
            }

            // Contains compares whole DateTime values, so a disabled entry matches only when it
            // holds the date at midnight.
            return disabledDates == null || !disabledDates.Contains(dateTime.Date);
        }

        internal static bool CanSelectMonthCell(DateTime dateTime, List<DateTime> visibleDates, List<DateTime>? disabledDates, DateTime minimumDateTime, DateTime maximumDateTime, SchedulerMonthView monthView)
        {
            // Here limits are compared on dates only, so any time on the boundary days is allowed.
            if (dateTime.Date < minimumDateTime.Date || dateTime.Date > maximumDateTime.Date || (disabledDates != null && disabledDates.Contains(dateTime.Date)))
            {
                return false;
            }

            if (!SchedulerViewHelper.ShowLeadingAndTrailingDates(monthView) && visibleDates.Count > 0)
            {
                // When leading and trailing dates are hidden, only dates in the month of the
                // middle visible date can be selected; with 42 visible dates, index 21 falls in
                // the fourth week, inside the displayed month.
                DateTime middle = visibleDates[visibleDates.Count / 2];
                return dateTime.Month == middle.Month;
            }

            return true;
        }

        internal static bool CanSelectViewHeader(DateTime dateTime, List<DateTime>? disabledDates, DateTime minimumDateTime, DateTime maximumDateTime, SchedulerView view)
        {
            return dateTime.Date >= minimumDateTime.Date && dateTime.Date <= maximumDateTime.Date && (disabledDates == null || !disabledDates.Contains(dateTime.Date));
        }

        internal static bool IsViewHeaderMouseHover(Func<bool> canHighlightView, bool allowViewNavigation, SchedulerViews allowedViews, SchedulerView view)
        {
            // Hovering a header highlights it only when navigation is allowed and the view is not
            // already a single day (Day or TimelineDay).
            return canHighlightView() && allowViewNavigation && view != SchedulerView.Day && view != SchedulerView.TimelineDay;
        }

        internal static Color GetAppointmentSelectionColor(Brush? background)
        {
            Color color = SchedulerViewHelper.BrushToColorConverter(background ?? Brush.Transparent);
            // The selection colour darkens the background by 0.15 luminosity, clamped at 0, so 0.6
            // becomes 0.45; a null background starts from transparent.
            return color.WithLuminosity(Math.Max(0, color.GetLuminosity() - 0.15f));
        }

        /// <summary>
        /// Date (day column) under the x position of a days view of the given width.
        /// </summary>
        internal static DateTime DayViewSelectedDate(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, double width, double leftPadding, double xPosition)
        {
            DateTime? date = GetDayColumnDate(schedulerViewInfo, visibleDates, width, leftPadding, xPosition);
            // With no visible dates the result is DateTime.MinValue rather than null.
            if (date != null || visibleDates.Count == 0)
            {
                return date ?? DateTime.MinValue;
            }

            // Past either edge the nearest visible date is used.
            return xPosition < leftPadding ? visibleDates[0] : visibleDates[visibleDates.Count - 1];
        }

        static DateTime? GetDayColumnDate(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, double width, double leftPadding, double xPosition)
        {
            // A width no larger than the padding leaves no cells, which would make the cell width
            // zero or negative.
            if (visibleDates.Count == 0 || width <= leftPadding)
            {
                return null;
            }

            int resourceCount = SchedulerViewHelper.GetHorizontalResourceCount(schedulerViewInfo);
            // Width 760, padding 60, 7 dates and 2 resources give cells 50 wide; x 460 gives index
            // (460 - 60) / 50 = 8.
            double cellWidth = (width - leftPadding) / (visibleDates.Count * resourceCount);
            int index = (int)Math.Floor((xPosition - leftPadding) / cellWidth);
            if (index < 0)
            {
                return null;
            }

            if (resourceCount > 1 && schedulerViewInfo.ResourceView.ResourceGroupType == SchedulerResourceGroupType.Resource)
            {
                // Grouped by resource, each resource repeats all the dates, so 8 % 7 = 1 selects
                // the second date.
                index %= visibleDates.Count;
            }
            else
            {
                // Otherwise each date's resource columns sit together, so 8 / 2 = 4 selects the
                // fifth date. An index past the last date gives null.
                index /= resourceCount;
            }

            return index < visibleDates.Count ? visibleDates[index] : null;
        }

        internal static DateTime? GetDaysViewHoverDate(Point point, List<DateTime> visibleDates, ISchedulerViewInfo schedulerViewInfo, double width)
        {
            // No time ruler is subtracted for a single-date Day view or a desktop horizontal
            // resource view, because the padding is 0 there.
            double timeRulerWidth = (visibleDates.Count == 1 && schedulerViewInfo.View == SchedulerView.Day) || SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo) ? 0 : schedulerViewInfo.DaysView.TimeRulerWidth;
            double x = schedulerViewInfo.IsRTLLayout ? width - point.X : point.X;
            return GetDayColumnDate(schedulerViewInfo, visibleDates, width, timeRulerWidth, x);
        }

        /// <summary>
        /// Date and time of the time slot under a point of the day view.
        /// </summary>
        internal static DateTime? GetDayViewSelectedDate(Point point, ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, List<SchedulerTimeRegion>? visibleTimeRegions, double width, double timeIntervalHeight, bool isRTL, double leftPadding, SchedulerResource? resource, bool isTimelineMonth)
        {
            double x = isRTL ? width - point.X : point.X;
            DateTime? date = GetDayColumnDate(schedulerViewInfo, visibleDates, width, leftPadding, x);
            if (date == null || timeIntervalHeight <= 0)
            {
                // Without a usable slot height, the column's date is returned with no time added.
                return date;
            }

            double timeInterval = SchedulerViewHelper.GetTimeInterval(schedulerViewInfo.DaysView);
            return GetTimeFromHeight(point.Y, schedulerViewInfo.DaysView.StartHour, timeIntervalHeight, timeInterval, date.Value);
        }

        /// <summary>
        /// Start of the time slot at the given height from the start hour.
        /// </summary>
        internal static DateTime GetTimeFromHeight(double yPosition, double startHour, double timeIntervalHeight, double timeInterval, DateTime date)
        {
            // A negative y is clamped to the first slot, but there is no upper bound, so a y past
            // the last slot yields later times. Start hour 8, interval 30, height 50 and y 130
            // give slot 2, which is 9:00.
            int slot = (int)Math.Floor(Math.Max(0, yPosition) / timeIntervalHeight);
            return date.Date.AddMinutes((startHour * 60) + (slot * timeInterval));
        }

        internal static DateTime? GetTimelineSelectedDateTime(double xPosition, double yPosition, SchedulerTimelineView timelineView, int timeSlotCount, List<DateTime> visibleDates, double timeIntervalSize, bool isRTL, bool isMonthView, List<SchedulerTimeRegion>? visibleTimeRegions, SchedulerResource? resource)
        {
            if (visibleDates.Count == 0 || timeIntervalSize <= 0)
            {
                return null;
            }

            // The total width is used only to mirror x: a month timeline has one cell per date,
            // while other timelines have one cell per time slot per date.
            double totalWidth = isMonthView ? visibleDates.Count * timeIntervalSize : visibleDates.Count * timeSlotCount * timeIntervalSize;
            double x = isRTL ? totalWidth - xPosition : xPosition;
            int slot = (int)Math.Floor(x / timeIntervalSize);
            if (slot < 0)
            {
                return null;
            }

            if (isMonthView)
            {
                return slot < visibleDates.Count ? visibleDates[slot] : null;
            }

            // Two dates with 24 hourly slots of width 100 and start hour 0: x 2550 gives slot 25,
            // day 1 and slot 1, so the second date at 01:00.
            int dayIndex = slot / Math.Max(1, timeSlotCount);
            if (dayIndex >= visibleDates.Count)
            {
                return null;
            }

            double timeInterval = SchedulerViewHelper.GetTimeInterval(timelineView);
            return visibleDates[dayIndex].Date.AddMinutes((timelineView.StartHour * 60) + ((slot % timeSlotCount) * timeInterval));
        }

        /// <summary>
        /// Date of the month cell under a point of the month cells (the view header above them left out).
        /// </summary>
        internal static DateTime? GetMonthViewSelectedDate(Point point, ISchedulerViewInfo schedulerViewInfo, bool isFirstColumn, List<DateTime> visibleDates, double width, double height)
        {
            int columnCount = NonWorkingDaysHelper.GetVisibleColumnCount(schedulerViewInfo.MonthView);
            // Rows come from the visible date count, at least one: 42 dates over 7 columns give 6
            // rows.
            int rowCount = Math.Max(1, visibleDates.Count / Math.Max(1, columnCount));
            if (width <= 0 || height <= 0 || visibleDates.Count == 0)
            {
                return null;
            }

            int resourceCount = SchedulerViewHelper.GetHorizontalResourceCount(schedulerViewInfo);
            double cellWidth = width / (columnCount * resourceCount);
            double cellHeight = height / rowCount;
            // isFirstColumn forces column 0, whatever the x position.
            int column = isFirstColumn ? 0 : (int)Math.Floor(point.X / cellWidth);
            int row = (int)Math.Floor(point.Y / cellHeight);
            if (column < 0 || row < 0 || column >= columnCount * resourceCount || row >= rowCount)
            {
                return null;
            }

            // With resources side by side, column % columnCount maps each resource block onto the
            // same days: 7 columns, 2 resources and column 9 give day column 2.
            int index = (row * columnCount) + (column % columnCount);
            return index < visibleDates.Count ? visibleDates[index] : null;
        }
    }

    /// <summary>
    /// Month and time slot views can hide the non-working days; these give the columns left and the shifted indices.
    /// </summary>
    internal static class NonWorkingDaysHelper
    {
        internal static bool IsDateNonWorkingDay(DayOfWeek dayOfWeek, SchedulerMonthView monthView)
        {
            // Bit n stands for DayOfWeek n, Sunday being bit 0, so Saturday and Sunday together
            // are 64 + 1 = 65.
            return ((int)monthView.NonWorkingDays & (1 << (int)dayOfWeek)) != 0;
        }

        internal static int GetVisibleColumnCount(SchedulerMonthView monthView)
        {
            if (!monthView.HideNonWorkingDays)
            {
                return 7;
            }

            int hidden = 0;
            for (int day = 0; day < 7; day++)
            {
                if (IsDateNonWorkingDay((DayOfWeek)day, monthView))
                {
                    hidden++;
                }
            }

            // If every day is marked non-working, all 7 columns are kept instead of 0, so the
            // width divisions that use this count never divide by zero.
            return hidden == 7 ? 7 : 7 - hidden;
        }

        /// <summary>
        /// Moves the start and end indices of an appointment past the hidden days so they point at visible dates.
        /// </summary>
        internal static void UpdateIndicesForHiddenNonWorkingDays(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, SchedulerAppointment appointment, DateTime visibleStartDate, DateTime visibleEndDate, ref int startIndex, ref int endIndex)
        {
            // Only an index of -1 is recomputed; other indices are kept as given.
            if (startIndex == -1)
            {
                // The start is clamped to the visible start, then moved to the first visible date
                // on or after it: an appointment starting on a hidden Sunday with Monday to Friday
                // visible gets Monday's index.
                DateTime start = appointment.ActualStartTime.Date < visibleStartDate.Date ? visibleStartDate.Date : appointment.ActualStartTime.Date;
                startIndex = visibleDates.FindIndex(d => d.Date >= start);
            }

            if (endIndex == -1)
            {
                DateTime end = appointment.ActualEndTime.Date > visibleEndDate.Date ? visibleEndDate.Date : appointment.ActualEndTime.Date;
                // The end is clamped to the visible end and moved back to the last visible date on
                // or before it. If no visible date qualifies, the index stays -1.
                endIndex = visibleDates.FindLastIndex(d => d.Date <= end);
            }
        }
    }
}
