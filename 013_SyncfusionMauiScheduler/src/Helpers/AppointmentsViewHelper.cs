/*
 * Static helpers that lay out and draw scheduler appointments, size and hit-test resource rows and
 * columns, bound the agenda view's dates and find which appointment edge the pointer is on. None
 * of them keeps state; each reads its arguments or the scheduler's view info and returns a value
 * or out parameters. Month layout flows through three calls: UpdateMonthAppointmentPosition yields
 * cell size and the top offset, UpdateMonthTextAppointmentDetails uses that offset and the cell
 * height to count the rows that fit, and GetMonthAppointmentViewPosition turns a piece's row,
 * columns and stacking slot into a rectangle. Resource row heights are computed in
 * UpdateResourceHeightsInfo, stored through the view info, then read back by the row-height,
 * total-height and hit-test methods.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Appointment layout positions, drawing pieces and the lists the appointment editor shows.
    /// </summary>
    internal static class AppointmentsViewHelper
    {
        internal static bool IsAppointmentDragging(DragAndDropController? dragAndDropController)
        {
            // A null controller counts as not dragging, so callers need no null check of their
            // own.
            return dragAndDropController != null && dragAndDropController.IsAppointmentDragging;
        }

        internal static bool IsAppointmentResizing(AppointmentResizingController? appointmentResizingController)
        {
            return appointmentResizingController != null && appointmentResizingController.IsAppointmentResizing;
        }

        internal static bool IsResourceViewEnabled(SfScheduler scheduler)
        {
            // Both a non-null Resources collection and at least one entry in the view info's
            // resource list are needed; an empty collection counts as disabled.
            return scheduler.ResourceView.Resources != null && ((ISchedulerViewInfo)scheduler).SchedulerResources.Count > 0;
        }

        /// <summary>
        /// A point of a child view in the coordinates of the scheduler. Without platform views both are the same space.
        /// </summary>
        internal static Point GetContainerPoints(Point point, object? platformView, object? containerPlatformView, bool isAllDay, bool isVirtualizationNeeded)
        {
            return point;
        }

        internal static string GetAppointmentText(SchedulerAppointment appointment, CalendarType calendarType)
        {
            // All-day appointments show only the subject. Others are prefixed with the start time
            // in the short time pattern ("t") of the culture for the calendar type; with a pattern
            // of "h:mm tt", a 9:30 start and subject "Review" give "9:30 AM Review".
            return appointment.IsAllDay ? appointment.Subject : appointment.StartTime.ToString("t", SchedulerViewHelper.GetCultureInfo(calendarType.ToString())) + " " + appointment.Subject;
        }

        internal static SchedulerTextStyle GetAppointmentTextStyle(SchedulerTextStyle textStyle, double fontSize, bool isMonthView)
        {
            return SchedulerViewHelper.GetSchedulerTextStyle(textStyle, fontSize);
        }

        /// <summary>
        /// Cell size and the top of the first appointment row of month cells (below the view header) of the given size.
        /// </summary>
        internal static void UpdateMonthAppointmentPosition(ISchedulerViewInfo schedulerViewInfo, float width, float height, float todayHighlightRadius, out float cellWidth, out float cellHeight, out float appTopPosition, out float appointmentHeight)
        {
            int columnCount = NonWorkingDaysHelper.GetVisibleColumnCount(schedulerViewInfo.MonthView);
            int rowCount = SchedulerViewHelper.GetNumberOfVisibleWeeks(schedulerViewInfo.MonthView);
            int resourceCount = SchedulerViewHelper.GetHorizontalResourceCount(schedulerViewInfo);
            // The width is split into columnCount × resourceCount equal cells: 700 wide, 7 columns
            // and 2 resources give 50 per cell.
            cellWidth = width / (columnCount * resourceCount);
            cellHeight = height / rowCount;
            // The first row starts below the today highlight circle (its diameter) plus a 4 unit
            // gap; a radius of 10 gives 24.
            appTopPosition = (todayHighlightRadius * 2) + 4;
            // Clamped so a cell shorter than the header area yields 0, not a negative height.
            appointmentHeight = Math.Max(0, cellHeight - appTopPosition);
        }

        /// <summary>
        /// Paddings, row height and how many appointments fit in a month cell of the given height.
        /// </summary>
        internal static void UpdateMonthTextAppointmentDetails(SchedulerTextStyle textStyle, float cellHeight, ref float appTopPosition, out float appStartPadding, out float appEndPadding, out float appTopPadding, out float appMoreIndicatorHeight, out float appBottomStartPosition, out float fontSize, out int maxAppointmentCount, out float appointmentHeight)
        {
            fontSize = (float)SchedulerViewHelper.GetMinimumFontSize(textStyle.FontSize);
            appStartPadding = 1;
            appEndPadding = 4;
            appTopPadding = 1;
            // Each appointment row is the font size plus 6, and the more indicator takes at most
            // 10 of it.
            appointmentHeight = fontSize + 6;
            appMoreIndicatorHeight = Math.Min(appointmentHeight, 10);
            // The more indicator sits at the bottom of the cell, so appointment rows must end
            // above this point.
            appBottomStartPosition = cellHeight - appMoreIndicatorHeight;
            float available = appBottomStartPosition - appTopPosition;
            // Each row takes its height plus the top padding. Font 12, cell 100 and top 24 give
            // rows of 18, indicator start 90, 66 available and floor(66 / 19) = 3 rows; a cell too
            // short for the header gives a negative quotient that Max turns into 0.
            maxAppointmentCount = Math.Max(0, (int)Math.Floor(available / (appointmentHeight + appTopPadding)));
        }

        /// <summary>
        /// Rectangle of a month appointment piece from its row, start/end columns and resource block.
        /// </summary>
        internal static Rect GetMonthAppointmentViewPosition(float cellWidth, float cellHeight, float appStartPadding, float appEndPadding, float appTopPadding, float appTopPosition, double appointmentHeight, double totalWidth, bool isRTL, AppointmentViewInfo viewInfo)
        {
            // A negative ColumnIndex is treated as 0. With cellWidth 50, StartIndex 2, ColumnIndex
            // 0 and start padding 1, x is 101.
            double x = ((Math.Max(0, viewInfo.ColumnIndex) + viewInfo.StartIndex) * cellWidth) + appStartPadding;
            // The piece spans EndIndex - StartIndex + 1 cells less both paddings: indices 2 to 4
            // with paddings 1 and 4 give 150 - 5 = 145.
            double width = ((viewInfo.EndIndex - viewInfo.StartIndex + 1) * cellWidth) - appStartPadding - appEndPadding;
            // Position is the piece's stacking slot inside the cell row, each slot one appointment
            // height plus the top padding further down.
            double y = (viewInfo.RowIndex * cellHeight) + appTopPosition + (viewInfo.Position * (appointmentHeight + appTopPadding));
            if (isRTL)
            {
                // Right-to-left mirrors the rectangle across the total width: 350 - 101 - 145 =
                // 104 in the example above.
                x = totalWidth - x - width;
            }

            return new Rect(x, y, Math.Max(0, width), appointmentHeight);
        }

        internal static void CalculateBorderRectAndRadius(ref RectF rect, double cornerRadius, Color? stroke, SchedulerAppointmentBorderStyle borderStyle, out RectF borderRect, out float topLeftRadius, out float topRightRadius, out float bottomLeftRadius, out float bottomRightRadius, out float strokeRadius, out Color borderColor)
        {
            float strokeThickness = (float)borderStyle.StrokeThickness;
            // An explicit stroke wins unless it is null or transparent, in which case the border
            // style's stroke is used.
            borderColor = stroke == null || stroke == Colors.Transparent ? borderStyle.Stroke : stroke;
            strokeRadius = strokeThickness / 2;
            // Insetting by half the thickness on each side keeps a stroke centred on the edge
            // within the original bounds: thickness 2 turns (10, 10, 100, 20) into (11, 11, 98,
            // 18). Width and height are clamped at 0 for rectangles thinner than the stroke.
            rect = new RectF(rect.X + strokeRadius, rect.Y + strokeRadius, Math.Max(0, rect.Width - strokeThickness), Math.Max(0, rect.Height - strokeThickness));
            borderRect = rect;
            // All four corners get the larger of the appointment's and the border style's radius.
            float radius = (float)Math.Max(cornerRadius, borderStyle.CornerRadius);
            topLeftRadius = topRightRadius = bottomLeftRadius = bottomRightRadius = radius;
        }

        /// <summary>
        /// Draws the arrow that marks an appointment continuing before or after the cell.
        /// </summary>
        internal static void DrawSpanAppointmentIcon(ICanvas canvas, RectF rect, SchedulerTextStyle textStyle, bool isForward, bool isBackward, bool isRTL, bool isVertical)
        {
            // The chevron size follows the font size, and the chevron is centred vertically in the
            // rectangle.
            float size = (float)SchedulerViewHelper.GetSpanIconWidth(textStyle.FontSize);
            float centerY = rect.Center.Y;
            canvas.StrokeColor = textStyle.TextColor;
            canvas.StrokeSize = 1;
            if (isForward)
            {
                // Forward draws a ">" whose open side starts one icon size in from the right edge:
                // size 8, right 200, centre 50 give lines (192, 46) to (196, 50) to (192, 54).
                float x = rect.Right - size;
                canvas.DrawLine(x, centerY - (size / 2), x + (size / 2), centerY);
                canvas.DrawLine(x + (size / 2), centerY, x, centerY + (size / 2));
            }

            if (isBackward)
            {
                // Backward draws the mirrored "<" one icon size in from the left edge; both flags
                // may be set, and then both chevrons are drawn.
                float x = rect.Left + size;
                canvas.DrawLine(x, centerY - (size / 2), x - (size / 2), centerY);
                canvas.DrawLine(x - (size / 2), centerY, x, centerY + (size / 2));
            }
        }

        /// <summary>
        /// Returns a new collection each call. A null selection gives an empty one, items that are
        /// not resources or have a null Id are skipped, and repeated ids are kept.
        /// </summary>
        internal static ObservableCollection<object> GetSelectedResourceIds(IList? selectedItems)
        {
            var ids = new ObservableCollection<object>();
            if (selectedItems != null)
            {
                foreach (var item in selectedItems)
                {
                    if (item is SchedulerResource resource && resource.Id != null)
                    {
                        ids.Add(resource.Id);
                    }
                }
            }

            return ids;
        }

        /// <summary>
        /// True when an occurrence's times or details differ from the one it was cloned from. The brush is compared by
        /// value: a clone of an appointment with the default brush keeps a default brush of its own.
        /// </summary>
        internal static bool IsRecurrenceAppointmentValueChanged(SchedulerAppointment editingAppointment, SchedulerAppointment clonedAppointment)
        {
            // RecurrenceRule and ResourceIds are not compared, so changes to them alone count as
            // unchanged.
            return editingAppointment.StartTime != clonedAppointment.StartTime || editingAppointment.EndTime != clonedAppointment.EndTime
                || editingAppointment.Subject != clonedAppointment.Subject || editingAppointment.Location != clonedAppointment.Location
                || editingAppointment.Notes != clonedAppointment.Notes || editingAppointment.IsAllDay != clonedAppointment.IsAllDay
                || !Equals(editingAppointment.Background, clonedAppointment.Background) || editingAppointment.TextColor != clonedAppointment.TextColor
                || editingAppointment.StartTimeZone != clonedAppointment.StartTimeZone || editingAppointment.EndTimeZone != clonedAppointment.EndTimeZone;
        }

        internal static Dictionary<string, TimeZoneInfo> GetTimeZoneList()
        {
            var timeZones = new Dictionary<string, TimeZoneInfo>();
            foreach (var zone in TimeZoneInfo.GetSystemTimeZones())
            {
                // Keyed by display name; TryAdd keeps the first zone when two share a name instead
                // of throwing.
                timeZones.TryAdd(zone.DisplayName, zone);
            }

            return timeZones;
        }

        internal static List<DayOfWeek> GetWeekDayList()
        {
            // Enum order, Sunday first, whatever the culture's first day of the week.
            return Enum.GetValues<DayOfWeek>().ToList();
        }

        internal static List<string> RecurrenceTypeList()
        {
            // The recurrence, end, week-of-month and reminder lists are fixed English strings,
            // unlike the month list below, which follows the current culture.
            return new List<string> { "Never", "Daily", "Weekly", "Monthly", "Yearly" };
        }

        internal static List<string> EndRecurrenceList()
        {
            return new List<string> { "Never", "Until", "Count" };
        }

        internal static List<string> WeekOfMonthList()
        {
            return new List<string> { "First", "Second", "Third", "Fourth", "Last" };
        }

        internal static List<string> MonthofYearList()
        {
            // MonthNames has 13 entries, with the last one empty for 12-month calendars; dropping
            // empty entries leaves only real month names.
            return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.MonthNames.Where(m => !string.IsNullOrEmpty(m)).ToList();
        }

        internal static List<string> ReminderTimeIntervalList()
        {
            return new List<string> { "Minutes", "Hours", "Days", "Weeks" };
        }
    }

    /// <summary>
    /// Positions and hit tests of the resource rows and columns.
    /// </summary>
    internal static class ResourceViewHelper
    {
        /// <summary>
        /// Used both as the fallback row height and as the floor when heights are worked out.
        /// </summary>
        const double DefaultResourceHeight = 50;

        internal static bool CanShowResourceView(IResourceViewInfo schedulerViewInfo)
        {
            // Only timeline views show resource rows, and only when there is at least one
            // resource.
            return schedulerViewInfo.SchedulerResources != null && schedulerViewInfo.SchedulerResources.Count > 0
                && SchedulerViewHelper.IsTimelineView(schedulerViewInfo.View);
        }

        internal static double GetResourceHeight()
        {
            return DefaultResourceHeight;
        }

        /// <summary>
        /// The height of a resource's timeline row: the one worked out for it, else the default.
        /// </summary>
        internal static double GetResourceRowHeight(IResourceViewInfo schedulerViewInfo, SchedulerResource resource)
        {
            // A null Id or a resource with no stored height falls back to 50.
            return resource.Id != null && schedulerViewInfo.ResourceHeightInfo.TryGetValue(resource.Id, out double height) ? height : DefaultResourceHeight;
        }

        internal static int GetResourceIndex(List<SchedulerResource>? resources, object? resourceId)
        {
            if (resources == null || resourceId == null)
            {
                return -1;
            }

            // Uses static Equals, so a boxed id compares by value (a stored int 1 matches a passed
            // int 1). Returns the first match, or -1 when there is none.
            return resources.FindIndex(r => Equals(r.Id, resourceId));
        }

        internal static double GetTimelineResourceHeaderWidth(double resourceHeaderWidth)
        {
            // Zero or negative widths give no header column.
            return resourceHeaderWidth <= 0 ? 0 : resourceHeaderWidth;
        }

        internal static double GetTimelineResourceTotalHeight(IResourceViewInfo schedulerViewInfo)
        {
            if (schedulerViewInfo.SchedulerResources == null)
            {
                return 0;
            }

            // The sum of every row height; three resources with no stored heights give 150.
            double total = 0;
            foreach (var resource in schedulerViewInfo.SchedulerResources)
            {
                total += GetResourceRowHeight(schedulerViewInfo, resource);
            }

            return total;
        }

        /// <summary>
        /// Row heights that fit each resource's appointment count, filling the view when the rows are shorter.
        /// </summary>
        internal static void UpdateResourceHeightsInfo(IResourceViewInfo schedulerViewInfo, Dictionary<object, int> resourceAppointmentsCountInfo, double viewHeight, bool isLayoutRequired)
        {
            var heights = new Dictionary<object, double>();
            var resources = schedulerViewInfo.SchedulerResources;
            // With no resources the stored height info is left untouched, because the update call
            // below is never reached.
            if (resources == null || resources.Count == 0)
            {
                return;
            }

            // A VisibleResourceCount of 0 or less means all resources share the view height.
            int visibleCount = schedulerViewInfo.ResourceView.VisibleResourceCount > 0 ? schedulerViewInfo.ResourceView.VisibleResourceCount : resources.Count;
            // Rows fill the view when there are few appointments, but never drop below 50: view
            // height 600 with 4 visible of 10 resources gives 150.
            double minimumHeight = Math.Max(DefaultResourceHeight, viewHeight / Math.Min(visibleCount, resources.Count));
            foreach (var resource in resources)
            {
                if (resource.Id == null)
                {
                    // Resources without an Id get no entry and so fall back to the default height
                    // when read.
                    continue;
                }

                resourceAppointmentsCountInfo.TryGetValue(resource.Id, out int count);
                // A row grows to hold its appointments stacked plus 10: 5 appointments of height
                // 40 give 210, above the 150 minimum.
                heights[resource.Id] = Math.Max(minimumHeight, (count * schedulerViewInfo.TimelineAppointmentHeight) + 10);
            }

            schedulerViewInfo.UpdateResourceHeightInfo(heights, resourceAppointmentsCountInfo, isLayoutRequired);
        }

        internal static SchedulerResource? GetSelectedResource(ISchedulerViewInfo schedulerViewInfo, double yPosition, double height)
        {
            var resources = schedulerViewInfo.SchedulerResources;
            if (resources == null)
            {
                return null;
            }

            // Rows start below the timeline header and are walked in order, adding each height.
            double top = SchedulerViewHelper.GetTimelineHeaderLayoutHeight(schedulerViewInfo);
            foreach (var resource in resources)
            {
                double rowHeight = GetResourceRowHeight(schedulerViewInfo, resource);
                // Ranges are half-open, so a y exactly on a boundary belongs to the lower row; a y
                // above the header or below the last row gives null.
                if (yPosition >= top && yPosition < top + rowHeight)
                {
                    return resource;
                }

                top += rowHeight;
            }

            return null;
        }

        internal static double GetHorizontalResourceCellWidth(double width, double leftPadding, List<DateTime> visibleDates, ISchedulerViewInfo schedulerViewInfo)
        {
            // A null or empty resource list counts as one resource, so the division is never by
            // zero.
            int resourceCount = Math.Max(1, schedulerViewInfo.SchedulerResources?.Count ?? 1);
            return (width - leftPadding) / resourceCount;
        }

        /// <summary>
        /// Resource column under an x position when resources are shown side by side.
        /// </summary>
        internal static SchedulerResource GetSelectedHorizontalResourceView(ISchedulerViewInfo schedulerViewInfo, double xPosition, double width)
        {
            var resources = schedulerViewInfo.SchedulerResources;
            // Null (through null!) unless this is a desktop horizontal resource view with a
            // positive width and at least one resource.
            if (resources == null || resources.Count == 0 || width <= 0 || !SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo))
            {
                return null!;
            }

            // Right-to-left mirrors x: width 600, 3 resources and x 450 give column 2, or column 0
            // when mirrored to 150.
            double x = schedulerViewInfo.IsRTLLayout ? width - xPosition : xPosition;
            int index = (int)Math.Floor(x / (width / resources.Count));
            return index >= 0 && index < resources.Count ? resources[index] : null!;
        }

        internal static double DrawResourceViewLine(ICanvas canvas, RectF dirtyRect, double left, double resourceCellWidth, Brush? cellBorderBrush, bool isRTL)
        {
            // A null brush draws with a transparent colour.
            canvas.StrokeColor = SchedulerViewHelper.BrushToColorConverter(cellBorderBrush ?? Brush.Transparent);
            canvas.DrawLine((float)left, dirtyRect.Top, (float)left, dirtyRect.Bottom);
            // Returns the x of the next separator, moving left in right-to-left layouts so the
            // caller can draw the columns in sequence.
            return isRTL ? left - resourceCellWidth : left + resourceCellWidth;
        }

        internal static void DrawResourceView(ICanvas canvas, RectF dirtyRect, double left, SchedulerTextStyle textStyle, double resourceCellWidth, SchedulerResource resource)
        {
            // The name is centred in a cell one resource wide over the full dirty height; a null
            // name draws as empty text.
            SchedulerViewHelper.DrawText(canvas, resource.Name ?? string.Empty, textStyle, new Rect(left, dirtyRect.Top, resourceCellWidth, dirtyRect.Height), HorizontalAlignment.Center, VerticalAlignment.Center);
        }
    }

    /// <summary>
    /// Date range and layout mode of the agenda view.
    /// </summary>
    internal static class AgendaViewHelper
    {
        internal static bool IsDesktopUI(double width)
        {
            // Only widths above 500 count as desktop; exactly 500 does not.
            return width > 500;
        }

        internal static List<SchedulerAppointment> GetAppointmentsWithInDateRange(DateTime startDate, DateTime endDate, List<SchedulerAppointment>? appointments)
        {
            if (appointments == null)
            {
                return new List<SchedulerAppointment>();
            }

            // Overlap is tested on dates only, inclusive at both ends, so an appointment ending at
            // 01:00 on the range's first day is included.
            return appointments.Where(a => a.ActualStartTime.Date <= endDate.Date && a.ActualEndTime.Date >= startDate.Date).ToList();
        }

        internal static DateTime? GetMaxAgendaViewDate(DateTime displayDate, List<SchedulerAppointment>? appointments, DayOfWeek firstDayOfWeek, TimeZoneInfo timeZone)
        {
            if (appointments == null || appointments.Count == 0)
            {
                return null;
            }

            // Any recurring appointment means the agenda has no upper bound, so DateTime.MaxValue
            // is returned.
            if (appointments.Any(a => !string.IsNullOrEmpty(a.RecurrenceRule)))
            {
                return DateTime.MaxValue;
            }

            // The latest end date of the plain EndTime values; null or empty input gives null
            // above.
            return appointments.Max(a => a.EndTime.Date);
        }

        internal static DateTime? GetMinAgendaViewDate(DateTime displayDate, List<SchedulerAppointment>? appointments, TimeZoneInfo timeZone)
        {
            if (appointments == null || appointments.Count == 0)
            {
                return null;
            }

            // The earliest start date, taken from StartTime rather than ActualStartTime.
            return appointments.Min(a => a.StartTime.Date);
        }
    }

    /// <summary>
    /// Which edge of a selected appointment the pointer is on, and the matching cursor.
    /// </summary>
    internal static class AppointmentResizingHelper
    {
        internal static AppointmentResizeEdge? AnyTopOrBottomHit(List<Rect> rects, float yPosition, float tolerance)
        {
            // The first rectangle within tolerance wins, so list order matters when rectangles are
            // close together.
            foreach (var rect in rects)
            {
                // Top is checked before bottom, so a rectangle shorter than twice the tolerance
                // always reports Top.
                if (Math.Abs(rect.Top - yPosition) <= tolerance)
                {
                    return AppointmentResizeEdge.Top;
                }

                if (Math.Abs(rect.Bottom - yPosition) <= tolerance)
                {
                    return AppointmentResizeEdge.Bottom;
                }
            }

            return null;
        }

        internal static AppointmentResizeEdge? AnyLeftOrRightHit(List<Rect>? rects, float xPosition, float yPosition = 0, (AppointmentViewInfo? startingViewInfo, AppointmentViewInfo? endingViewInfo) spanAppointmentsInfo = default)
        {
            if (rects == null)
            {
                return null;
            }

            const float tolerance = 3;
            foreach (var rect in rects)
            {
                // A yPosition of 0 skips the row test, so any vertical position matches; a real
                // pointer at y 0 is treated the same way.
                bool inRow = yPosition == 0 || (yPosition >= rect.Top && yPosition <= rect.Bottom);
                // Within 3 units of the left edge wins over the right edge, which is checked
                // second.
                if (inRow && Math.Abs(rect.Left - xPosition) <= tolerance)
                {
                    return AppointmentResizeEdge.Left;
                }

                if (inRow && Math.Abs(rect.Right - xPosition) <= tolerance)
                {
                    return AppointmentResizeEdge.Right;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the resize cursor of the platform view; without a platform view there is no cursor to set.
        /// </summary>
        internal static void SetCursorFor(object? platformView, AppointmentResizeEdge? resizeEdge)
        {
        }
    }
}
