using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Base layout of the scheduler's views: an SfView that lays its children out through its own overrides.
    /// </summary>
    internal class SchedulerLayout : SfView
    {
        /// <summary>
        /// Measures and arranges the children again.
        /// </summary>
        internal void InvalidateContent()
        {
            this.InvalidateMeasure();
        }
    }

    /// <summary>
    /// Layout manager that hands measuring and arranging to a scheduler layout's own overrides.
    /// </summary>
    internal class SchedulerLayoutManager : Microsoft.Maui.Layouts.LayoutManager
    {
        readonly SfView layout;

        internal SchedulerLayoutManager(SfView layout)
            : base(layout)
        {
            this.layout = layout;
        }

        public override Size Measure(double widthConstraint, double heightConstraint)
        {
            return this.layout.LayoutMeasure(widthConstraint, heightConstraint);
        }

        public override Size ArrangeChildren(Rect bounds)
        {
            return this.layout.LayoutArrangeChildren(bounds);
        }
    }

    /// <summary>
    /// Grid used by the day view to hold the time ruler, resource header and scrolling content.
    /// </summary>
    internal class SchedulerGrid : Grid
    {
    }

    /// <summary>
    /// Scroll view of the scheduler's views; a view can keep a second scroll view (ruler, resource header) in step.
    /// </summary>
    internal class ScrollViewExt : ScrollView
    {
        internal ISchedulerViewInfo? SchedulerInfo { get; set; }

        internal ScrollViewExt? HoriozontalScrollView { get; set; }

        internal ScrollViewExt? VerticalScrollView { get; set; }

        internal bool IsManipulationCancelled { get; private set; }

        internal ScrollViewExt()
        {
            this.Scrolled += this.OnScrolled;
        }

        /// <summary>
        /// Stops (true) or allows (false) the scroll view's own panning while a drag or resize runs.
        /// </summary>
        internal void SetManipulationState(bool isCancelled)
        {
            this.IsManipulationCancelled = isCancelled;
            this.Orientation = isCancelled ? ScrollOrientation.Neither : ScrollOrientation.Both;
        }

        void OnScrolled(object? sender, ScrolledEventArgs e)
        {
            this.HoriozontalScrollView?.ScrollToAsync(e.ScrollX, this.HoriozontalScrollView.ScrollY, false);
            this.VerticalScrollView?.ScrollToAsync(this.VerticalScrollView.ScrollX, e.ScrollY, false);
        }
    }

    /// <summary>
    /// Stack of week layouts in the agenda view.
    /// </summary>
    internal class CustomAgendaStackLayout : VerticalStackLayout
    {
    }

    /// <summary>
    /// Holds the appointment and its position (row, columns) in the view it is drawn in.
    /// </summary>
    internal class AppointmentViewInfo
    {
        internal AppointmentViewInfo()
        {
        }

        internal AppointmentViewInfo(SchedulerAppointment appointment, int startIndex, int endIndex, int rowIndex, int columnIndex)
        {
            this.Appointment = appointment;
            this.StartIndex = startIndex;
            this.EndIndex = endIndex;
            this.RowIndex = rowIndex;
            this.ColumnIndex = columnIndex;
        }

        internal SchedulerAppointment? Appointment { get; set; }

        /// <summary>Index of the first visible date (or slot) the appointment covers.</summary>
        internal int StartIndex { get; set; }

        /// <summary>Index of the last visible date (or slot) the appointment covers.</summary>
        internal int EndIndex { get; set; }

        /// <summary>Week row in month views.</summary>
        internal int RowIndex { get; set; }

        /// <summary>Resource column (or date column) the piece belongs to.</summary>
        internal int ColumnIndex { get; set; }

        /// <summary>Stacking position among overlapping appointments.</summary>
        internal int Position { get; set; }

        /// <summary>Number of side-by-side positions in the overlapping group.</summary>
        internal int MaxPositions { get; set; } = 1;

        internal bool IsVisible { get; set; } = true;

        internal Rect AppointmentViewRect { get; set; }
    }

    /// <summary>
    /// Index of the month cell whose appointments do not all fit, and the row the "more" indicator goes in.
    /// </summary>
    internal class MoreAppointmentsViewInfo
    {
        internal MoreAppointmentsViewInfo(int index, int columnIndex)
        {
            this.Index = index;
            this.ColumnIndex = columnIndex;
        }

        internal int Index { get; set; }

        internal int ColumnIndex { get; set; }

        internal bool CanReuse { get; set; }

        /// <summary>Where the "more" indicator is drawn.</summary>
        internal RectF MoreAppointmentsViewRect { get; set; }

        /// <summary>
        /// Reuses the info for another cell; the row is recomputed from the index when it is -1.
        /// </summary>
        internal void UpdateDetails(int index, int rowIndex, int columnIndex)
        {
            this.Index = index;
            this.RowIndex = rowIndex;
            this.ColumnIndex = columnIndex;
        }

        internal int RowIndex { get; set; } = -1;
    }

    /// <summary>
    /// What the header shows: its text, date range, week number and allowed views.
    /// </summary>
    internal class SchedulerHeaderDetails
    {
        internal string Text { get; set; } = string.Empty;

        internal DateTime StartDate { get; set; }

        internal DateTime EndDate { get; set; }

        internal int WeekNumber { get; set; }

        internal SchedulerViews AllowedViews { get; set; }
    }

    internal class SchedulerLabel : Label
    {
    }

    internal class SchedulerHeaderStackLayout : StackLayout
    {
    }

    /// <summary>
    /// Base of the scheduler's drawn views: the dates, slots and scroll state they draw from.
    /// </summary>
    internal class SchedulerDrawableView : SfView
    {
        internal SchedulerDrawableView(ISchedulerViewInfo? schedulerViewInfo, List<DateTime>? visibleDates, int timeSlotCount = 0)
        {
            this.SchedulerViewInfo = schedulerViewInfo!;
            this.VisibleDates = visibleDates ?? new List<DateTime>();
            this.TimeSlotCount = timeSlotCount;
            this.DrawingOrder = DrawingOrder.AboveContent;
        }

        internal ISchedulerViewInfo SchedulerViewInfo { get; set; }

        internal List<DateTime> VisibleDates { get; set; }

        internal List<DateTime> DisabledDates { get; set; } = new List<DateTime>();

        internal List<SchedulerTimeRegion>? VisibleTimeRegions { get; set; }

        internal int TimeSlotCount { get; set; }

        internal double ScrollOffset { get; set; }

        internal double TotalWidth { get; set; }

        internal void UpdateScrollOffset(double offset)
        {
            this.ScrollOffset = offset;
            this.InvalidateDrawable();
        }

        internal void UpdateTimeSlotCount(int timeSlotCount)
        {
            this.TimeSlotCount = timeSlotCount;
            this.InvalidateDrawable();
        }

        internal void UpdateTotalDayViewWidth(double width)
        {
            this.TotalWidth = width;
            this.InvalidateDrawable();
        }

        internal void UpdateTotalTimeLineWidth(double width)
        {
            this.UpdateTotalDayViewWidth(width);
        }

        internal void UpdateTotalTimelineWidth(double width)
        {
            this.UpdateTotalDayViewWidth(width);
        }

        internal virtual void UpdateVisibleDates(List<DateTime> visibleDates, bool isCurrentView = false)
        {
            this.VisibleDates = visibleDates;
            this.InvalidateSemantics();
            this.InvalidateDrawable();
        }

        internal void UpdateVisibleDatesChange(List<DateTime> visibleDates, bool isCurrentView = false)
        {
            this.UpdateVisibleDates(visibleDates, isCurrentView);
        }

        internal void UpdateDisabledDatesChange(List<DateTime> disabledDates, bool isCurrentView = false)
        {
            this.DisabledDates = disabledDates;
            this.InvalidateDrawable();
        }

        internal void UpdateVisibleTimeRegions(List<SchedulerTimeRegion>? visibleTimeRegions)
        {
            this.VisibleTimeRegions = visibleTimeRegions;
            this.InvalidateDrawable();
        }

        internal void InvalidateSemanticsNode(bool isCurrentView = false)
        {
            this.InvalidateSemantics();
        }

        internal void InvalidateTemplateMeasure()
        {
            this.InvalidateMeasure();
        }

        internal virtual void InvalidateViewMeasure(bool isCollectionChanged = false)
        {
            this.InvalidateMeasure();
            this.InvalidateDrawable();
        }

        internal void InvalidateLayoutMeasure()
        {
            this.InvalidateViewMeasure();
        }

        internal void InvalidateLayout()
        {
            this.InvalidateViewMeasure();
        }

        internal void RemoveTimeRegionTemplateViews()
        {
            this.Children.Clear();
        }

        internal void UpdateTodayTimer()
        {
            this.InvalidateDrawable();
        }

        /// <summary>
        /// Width of one date column (including all resource columns of the date).
        /// </summary>
        internal double GetColumnWidth(double width)
        {
            return this.VisibleDates.Count == 0 ? 0 : width / this.VisibleDates.Count;
        }

        internal float GetTimeIntervalHeight(double height)
        {
            return SchedulerViewHelper.GetTimeIntervalSize(this.SchedulerViewInfo.DaysView.TimeIntervalHeight, this.SchedulerViewInfo.View, height, this.TimeSlotCount);
        }
    }

    /// <summary>
    /// Draws the time slots of the day, week and work week views: a line per slot and per day, and the times in the
    /// time ruler column.
    /// </summary>
    internal class DayView : SchedulerDrawableView
    {
        internal DayView(List<DateTime> visibleDates, List<DateTime> disabledDates, ISchedulerViewInfo schedulerViewInfo, int timeSlotCount, Action<SemanticsNode> scrollTo, Action<SemanticsNode> semanticsNodeClick, bool isCurrentView)
            : base(schedulerViewInfo, visibleDates, timeSlotCount)
        {
            this.DisabledDates = disabledDates;
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            float slotHeight = this.GetTimeIntervalHeight(this.Height);
            canvas.StrokeColor = SchedulerViewHelper.BrushToColorConverter(this.SchedulerViewInfo.CellBorderBrush);
            canvas.StrokeSize = 0.5f;
            for (int i = 1; i <= this.TimeSlotCount; i++)
            {
                canvas.DrawLine(0, i * slotHeight, (float)this.Width, i * slotHeight);
            }

            // With resources side by side the ruler is a view of its own and each resource's block has a line per date.
            double timeRulerWidth = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) ? 0 : this.SchedulerViewInfo.DaysView.TimeRulerWidth;
            int resourceCount = SchedulerViewHelper.GetHorizontalResourceCount(this.SchedulerViewInfo);
            double columnWidth = this.GetColumnWidth(this.Width - timeRulerWidth) / resourceCount;
            for (int i = 0; i < this.VisibleDates.Count * resourceCount; i++)
            {
                float x = (float)(timeRulerWidth + (i * columnWidth));
                canvas.DrawLine(x, 0, x, (float)this.Height);
            }

            // The times, unless desktop horizontal resources show them in a time ruler view of their own.
            if (!SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo))
            {
                DayViewTimeRulerView.DrawTimes(canvas, this.SchedulerViewInfo, this.TimeSlotCount, slotHeight, this.SchedulerViewInfo.IsRTLLayout ? this.Width - timeRulerWidth : 0, timeRulerWidth);
            }
        }
    }

    /// <summary>
    /// Lays out and draws the timed appointments of the day, week and work week views. Each day column holds its
    /// appointments from their start to end time; overlapping ones share the column side by side.
    /// </summary>
    internal class DayAppointmentsView : SchedulerDrawableView
    {
        List<SchedulerAppointment> visibleAppointments;
        List<AppointmentViewInfo> appointmentViewsInfo = new List<AppointmentViewInfo>();
        bool isResizing;
        double viewPortWidth;

        internal DayAppointmentsView(List<DateTime> visibleDates, List<SchedulerAppointment> visibleAppointments, ISchedulerViewInfo schedulerViewInfo, int timeSlotCount, Action<SemanticsNode> scrollTo, Action<SemanticsNode, bool> semanticsNodeClick, Func<double, double, List<SemanticsNode>> getDayViewSemanticsNodes)
            : base(schedulerViewInfo, visibleDates, timeSlotCount)
        {
            this.visibleAppointments = visibleAppointments ?? new List<SchedulerAppointment>();
        }

        /// <summary>
        /// The appointments with their rectangles from the last layout.
        /// </summary>
        internal List<AppointmentViewInfo> AppointmentViewsInfo => this.appointmentViewsInfo;

        internal void UpdateVisibleAppointments(List<SchedulerAppointment> appointments)
        {
            this.visibleAppointments = appointments ?? new List<SchedulerAppointment>();
            this.UpdateAppointmentsLayout(this.Width, this.Height);
            this.InvalidateDrawable();
        }

        internal void UpdateViewPortWidth(double width)
        {
            this.viewPortWidth = width;
        }

        internal void UpdateAppointmentResizingState(bool isResizing)
        {
            this.isResizing = isResizing;
        }

        internal void EnableAppointmentDragging()
        {
            if (this.SchedulerViewInfo.DragAndDropController != null)
            {
                this.SchedulerViewInfo.DragAndDropController.IsAppointmentDragging = true;
            }
        }

        /// <summary>
        /// Offset of the pressed point from the top of its time slot.
        /// </summary>
        internal double? CalculatePressedTimeSlotPosition(double yPosition)
        {
            float slotHeight = this.GetTimeIntervalHeight(this.Height);
            return slotHeight <= 0 ? null : yPosition % slotHeight;
        }

        /// <summary>
        /// Hands a press on an appointment, the moves after it and the release to the drag and drop controller,
        /// which moves the appointment to the time under the release.
        /// </summary>
        internal void OnTouch(Point point, Point currentPoint, GestureStatus status)
        {
            OnTouch(this, p => this.appointmentViewsInfo.FirstOrDefault(info => info.AppointmentViewRect.Contains(p)), point, currentPoint, status, false, this.Frame.X);
        }

        /// <summary>
        /// Hands a press on an appointment of the given view (the piece getAppointment finds under it), the moves after
        /// it and the release to the drag and drop controller. The press stays in the view's coordinates, as the pieces'
        /// rectangles are; the moves and the release go with their X in the scheduler's, the view's left (its place
        /// beside a days view's time ruler, which the controller takes off them again; 0 in a timeline) added.
        /// </summary>
        internal static void OnTouch(SchedulerDrawableView view, Func<Point, AppointmentViewInfo?> getAppointment, Point point, Point currentPoint, GestureStatus status, bool isAllDay, double viewLeft)
        {
            var dragAndDropController = view.SchedulerViewInfo.DragAndDropController;
            var schedulerPoint = point.Offset(viewLeft, 0);
            if (status == GestureStatus.Started)
            {
                // The moves are in the space of the view's parent.
                var place = DragAndDropController.GetPlaceInSchedulerLayout(view.Parent as VisualElement);
                dragAndDropController?.ProcessOnDragEnter(getAppointment(point)!, point, view.Handler?.PlatformView, view.Width, view.Height, isAllDay, place);
            }
            else if (status == GestureStatus.Running)
            {
                dragAndDropController?.ProcessOnDragging(schedulerPoint, currentPoint);
            }
            else if (status == GestureStatus.Completed)
            {
                dragAndDropController?.ProcessOnDrop(schedulerPoint, currentPoint);
                view.InvalidateDrawable();
            }
        }

        internal void OnAppointmentResizingTouch(Point point, GestureStatus status)
        {
            this.isResizing = status == GestureStatus.Started || status == GestureStatus.Running;
        }

        internal List<Rect>? GetSelectedAppointmentViewRect(Point point, out SchedulerAppointment? appointment, int dateIndex = -1, SchedulerResource? resource = null)
        {
            appointment = null;
            foreach (var info in this.appointmentViewsInfo)
            {
                if (info.AppointmentViewRect.Contains(point) && (dateIndex == -1 || info.StartIndex == dateIndex))
                {
                    appointment = info.Appointment;
                    return this.appointmentViewsInfo.Where(i => i.Appointment == info.Appointment).Select(i => i.AppointmentViewRect).ToList();
                }
            }

            return new List<Rect>();
        }

        internal bool CanSelectAppointment(SchedulerAppointment appointment, out List<Rect>? rects, SchedulerResource? resource = null, int dateIndex = -1)
        {
            rects = this.appointmentViewsInfo.Where(i => i.Appointment == appointment && (dateIndex == -1 || i.StartIndex == dateIndex)).Select(i => i.AppointmentViewRect).ToList();
            return rects.Count > 0;
        }

        internal override void InvalidateViewMeasure(bool isCollectionChanged = false)
        {
            this.UpdateAppointmentsLayout(this.Width, this.Height);
            base.InvalidateViewMeasure(isCollectionChanged);
        }

        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            this.UpdateAppointmentsLayout(bounds.Width, bounds.Height);
            return base.LayoutArrangeChildren(bounds);
        }

        /// <summary>
        /// Positions every timed appointment piece: one piece per visible day it covers, top and bottom from its
        /// times, and overlapping pieces of a day split the column width.
        /// </summary>
        internal void UpdateAppointmentsLayout(double width, double height)
        {
            this.appointmentViewsInfo = new List<AppointmentViewInfo>();
            if (this.VisibleDates.Count == 0 || width <= 0 || height <= 0)
            {
                return;
            }

            var daysView = this.SchedulerViewInfo.DaysView;
            double timeInterval = SchedulerViewHelper.GetTimeInterval(daysView);
            float slotHeight = this.GetTimeIntervalHeight(height);
            // With resources side by side, each date has a column per resource, holding the appointments of its id.
            var resources = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) ? this.SchedulerViewInfo.SchedulerResources : null;
            int resourceCount = resources?.Count ?? 1;
            double columnWidth = this.GetColumnWidth(width) / resourceCount;
            double dayStart = daysView.StartHour * 60;
            double dayEnd = daysView.EndHour * 60;
            bool isRTL = this.SchedulerViewInfo.IsRTLLayout;

            for (int column = 0; column < this.VisibleDates.Count * resourceCount; column++)
            {
                int dayIndex = column % this.VisibleDates.Count;
                var resource = resources?[column / this.VisibleDates.Count];
                DateTime date = this.VisibleDates[dayIndex].Date;
                var pieces = new List<(AppointmentViewInfo Info, double Start, double End)>();
                foreach (var appointment in AppointmentHelper.GetOrderedAppointments(this.visibleAppointments))
                {
                    if (appointment.IsAllDay || (AppointmentHelper.IsSpanned(appointment) && !daysView.AllowSpannedAppointmentsInTimeSlots) || (resource != null && appointment.ResourceIds?.Contains(resource.Id) != true))
                    {
                        continue;
                    }

                    DateTime start = appointment.ActualStartTime;
                    DateTime end = appointment.ActualEndTime;
                    if (start.Date > date || end <= date && !(start.Date == date && end == start))
                    {
                        continue;
                    }

                    double startMinutes = start.Date < date ? 0 : start.TimeOfDay.TotalMinutes;
                    double endMinutes = end.Date > date ? 24 * 60 : end.TimeOfDay.TotalMinutes;
                    startMinutes = Math.Max(startMinutes, dayStart);
                    endMinutes = Math.Min(endMinutes, dayEnd);
                    if (endMinutes < startMinutes)
                    {
                        continue;
                    }

                    pieces.Add((new AppointmentViewInfo(appointment, column, column, 0, column), startMinutes, Math.Max(endMinutes, startMinutes + (timeInterval / 2))));
                }

                // Group pieces that overlap one another; within a group each takes the first free position.
                int groupStart = 0;
                double groupEnd = double.MinValue;
                var positionEnds = new List<double>();
                for (int i = 0; i <= pieces.Count; i++)
                {
                    if (i == pieces.Count || pieces[i].Start >= groupEnd)
                    {
                        for (int j = groupStart; j < i; j++)
                        {
                            pieces[j].Info.MaxPositions = Math.Max(1, positionEnds.Count);
                        }

                        if (i == pieces.Count)
                        {
                            break;
                        }

                        groupStart = i;
                        positionEnds.Clear();
                    }

                    int position = positionEnds.FindIndex(e => e <= pieces[i].Start);
                    if (position == -1)
                    {
                        positionEnds.Add(pieces[i].End);
                        position = positionEnds.Count - 1;
                    }
                    else
                    {
                        positionEnds[position] = pieces[i].End;
                    }

                    pieces[i].Info.Position = position;
                    groupEnd = Math.Max(i == groupStart ? double.MinValue : groupEnd, pieces[i].End);
                }

                foreach (var (info, startMinutes, endMinutes) in pieces)
                {
                    double pieceWidth = (columnWidth - 1) / info.MaxPositions;
                    double x = (column * columnWidth) + (info.Position * pieceWidth);
                    double y = (startMinutes - dayStart) / timeInterval * slotHeight;
                    double pieceHeight = (endMinutes - startMinutes) / timeInterval * slotHeight;
                    if (isRTL)
                    {
                        x = width - x - pieceWidth;
                    }

                    info.AppointmentViewRect = new Rect(x, y, pieceWidth, pieceHeight);
                    this.appointmentViewsInfo.Add(info);
                }
            }
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            var textStyle = AppointmentsViewHelper.GetAppointmentTextStyle(this.SchedulerViewInfo.AppointmentTextStyle, this.SchedulerViewInfo.AppointmentTextStyle.FontSize, false);
            foreach (var info in this.appointmentViewsInfo)
            {
                if (info.Appointment == null)
                {
                    continue;
                }

                var rect = info.AppointmentViewRect;
                canvas.FillColor = SchedulerViewHelper.BrushToColorConverter(info.Appointment.Background);
                canvas.FillRoundedRectangle(rect, 2d);
                textStyle.TextColor = AppointmentHelper.GetAppointmentForeground(info.Appointment.Background, info.Appointment.TextColor);
                SchedulerViewHelper.DrawText(canvas, info.Appointment.Subject, textStyle, new Rect(rect.X + 2, rect.Y + 2, Math.Max(0, rect.Width - 4), Math.Max(0, rect.Height - 4)), HorizontalAlignment.Left, VerticalAlignment.Top);
            }
        }
    }
}
