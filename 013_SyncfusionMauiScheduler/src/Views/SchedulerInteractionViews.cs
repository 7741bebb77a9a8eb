/*
 * Canvas-drawn and stacked views of the scheduler's day, timeline, month and agenda layouts, the
 * overlays drawn on them for selection, mouse hover, resizing and dragging, and the header's
 * navigation, title and view buttons. Most draw in OnDraw from settings read through
 * SchedulerViewInfo and redraw when an update method calls InvalidateDrawable. The timeline,
 * current-time and rectangle views shift their drawing by Frame.X or ScrollOffset so content
 * coordinates land inside the view. A resize runs through AppointmentResizingController in order:
 * ProcessOnResizeEnter after AppointmentResizeMode is set, ProcessOnResizing for each move, then
 * ProcessOnResizeDone, which writes the new start or end and clears the state.
 * AllDayAppointmentsView computes the all-day rows and rectangles that
 * AllDayAppointmentsTemplateView receives.
 */
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Draws a filled rectangle list (selection, hover, resize outline) shifted by the scroll offset.
    /// </summary>
    internal class SchedulerRectanglesView : SchedulerDrawableView
    {
        internal SchedulerRectanglesView(ISchedulerViewInfo? schedulerViewInfo, List<DateTime>? visibleDates, int timeSlotCount = 0)
            : base(schedulerViewInfo, visibleDates, timeSlotCount)
        {
            // Touches pass through to the views underneath, so an overlay never takes a tap meant
            // for a cell or appointment.
            this.InputTransparent = true;
        }

        /// <summary>
        /// Rectangles in content coordinates; only their X is shifted by ScrollOffset when drawn.
        /// Null draws nothing.
        /// </summary>
        internal List<Rect>? Rects { get; set; }

        internal Color? FillColor { get; set; }

        /// <summary>
        /// Both a rectangle list and a colour are needed; either one null leaves the view blank.
        /// </summary>
        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            if (this.Rects == null || this.FillColor == null)
            {
                return;
            }

            canvas.FillColor = this.FillColor;
            foreach (var rect in this.Rects)
            {
                // A rectangle at X 300 with ScrollOffset 120 is drawn at 180, while Y, width and
                // height are drawn unchanged.
                canvas.FillRectangle((float)(rect.X - this.ScrollOffset), (float)rect.Y, (float)rect.Width, (float)rect.Height);
            }
        }
    }

    /// <summary>
    /// The appointment being resized, drawn at its new size.
    /// </summary>
    internal class AppointmentResizeView : SchedulerRectanglesView
    {
        /// <summary>
        /// Draws through the inherited Rects and FillColor; it passes no visible dates.
        /// </summary>
        internal AppointmentResizeView(ISchedulerViewInfo schedulerViewInfo)
            : base(schedulerViewInfo, null)
        {
        }
    }

    /// <summary>
    /// Outline of the resized appointment's original place.
    /// </summary>
    internal class AppointmentResizeRectangle : SchedulerRectanglesView
    {
        internal AppointmentResizeRectangle(ISchedulerViewInfo schedulerViewInfo)
            : base(schedulerViewInfo, null)
        {
        }
    }

    /// <summary>
    /// The time the resized edge points at, shown in the time ruler.
    /// </summary>
    internal class AppointmentResizeIndicatorView : SchedulerDrawableView
    {
        internal AppointmentResizeIndicatorView(ISchedulerViewInfo schedulerViewInfo)
            : base(schedulerViewInfo, null)
        {
        }

        /// <summary>
        /// Null means no resize is under way, and nothing is drawn.
        /// </summary>
        internal DateTime? IndicatorTime { get; set; }

        /// <summary>
        /// Top of the 20-high text band the time is drawn in.
        /// </summary>
        internal float YPosition { get; set; }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            if (this.IndicatorTime == null)
            {
                return;
            }

            var settings = this.SchedulerViewInfo.AppointmentResizeSettings;
            // The time is formatted with the resize settings' format and centred across the full
            // width of the ruler.
            SchedulerViewHelper.DrawText(canvas, this.IndicatorTime.Value.ToString(settings.TimeIndicatorTextFormat), settings.TimeIndicatorStyle, new Rect(0, this.YPosition, dirtyRect.Width, 20), HorizontalAlignment.Center);
        }
    }

    /// <summary>
    /// Runs an appointment resize: which edge is dragged, the time it points at, and the appointment's new times when done.
    /// </summary>
    internal class AppointmentResizingController
    {
        readonly SfScheduler scheduler;
        /// <summary>
        /// Set only when a start event is not cancelled, and cleared by ProcessOnResizeDone.
        /// </summary>
        AppointmentViewInfo? resizingViewInfo;
        /// <summary>
        /// The last time a resizing event accepted; it stays null until one does, and while null
        /// ProcessOnResizeDone changes nothing.
        /// </summary>
        DateTime? resizedTime;
        /// <summary>
        /// Resource sent with the last accepted time and handed on to the end event.
        /// </summary>
        SchedulerResource? resizedResource;

        internal AppointmentResizingController(SfScheduler scheduler)
        {
            this.scheduler = scheduler;
        }

        /// <summary>
        /// Edge being dragged, set by the caller before ProcessOnResizeEnter; null blocks the
        /// start, and ProcessOnResizeDone sets it back to null.
        /// </summary>
        internal AppointmentResizeEdge? AppointmentResizeMode { get; set; }

        /// <summary>
        /// True from an accepted start until ProcessOnResizeDone; moves are ignored while it is
        /// false.
        /// </summary>
        internal bool IsAppointmentResizing { get; set; }

        /// <summary>
        /// Cleared by ProcessOnResizeDone together with the other resize state.
        /// </summary>
        internal bool IsAppointmentResizingInProgress { get; set; }

        /// <summary>
        /// Resource reported in the resize start event.
        /// </summary>
        internal SchedulerResource? OriginalResizeStartResource { get; set; }

        internal (AppointmentViewInfo? Start, AppointmentViewInfo? End) MonthAppointmentViewInfos { get; set; }

        internal List<AppointmentViewInfo>? SpanAppointmentInfos { get; set; }

        internal float AppointmentTopPosition { get; set; }

        internal float CellWidth { get; set; }

        internal float CellHeight { get; set; }

        internal double ViewWidth { get; set; }

        /// <summary>
        /// Can be set only through NotifyScrollOccurred.
        /// </summary>
        internal bool IsScrolled { get; private set; }

        internal void NotifyScrollOccurred(bool scrolled)
        {
            this.IsScrolled = scrolled;
        }

        /// <summary>
        /// Starts resizing the appointment under the pointer, unless the resize start event is cancelled.
        /// </summary>
        internal void ProcessOnResizeEnter(AppointmentViewInfo? appointmentViewInfo, Point point)
        {
            // A start needs both an appointment under the pointer and an edge; otherwise the call
            // is ignored and no start event is raised.
            if (appointmentViewInfo?.Appointment == null || this.AppointmentResizeMode == null)
            {
                return;
            }

            // Handlers of the start event can set Cancel to refuse the resize before any state
            // changes.
            var args = new AppointmentResizeStartEventArgs { Appointment = appointmentViewInfo.Appointment, Resource = this.OriginalResizeStartResource, ResizeEdge = this.AppointmentResizeMode };
            ((IDragAndDropInfo)this.scheduler).RaiseAppointmentResizeStartEvent(args);
            // A cancelled start leaves IsAppointmentResizing false, so the moves and release that
            // follow do nothing to the appointment.
            if (args.Cancel)
            {
                return;
            }

            this.resizingViewInfo = appointmentViewInfo;
            // Clearing the time keeps an accepted time from an earlier resize from being applied
            // to this one.
            this.resizedTime = null;
            this.IsAppointmentResizing = true;
        }

        /// <summary>
        /// The time under the dragged edge, passed to the resizing event.
        /// </summary>
        internal void ProcessOnResizing(Point point, bool isAllDay, SchedulerResource? resource, List<DateTime> visibleDates)
        {
            // Moves before an accepted start, or after the piece is gone, are ignored.
            if (!this.IsAppointmentResizing || this.resizingViewInfo?.Appointment == null)
            {
                return;
            }

            // The scheduler maps the point to a time; null means the point maps to none, so the
            // previously accepted time is kept.
            var time = ((IDragAndDropInfo)this.scheduler).GetResizePositionToDateTime(point);
            if (time == null)
            {
                return;
            }

            // ResizingTime goes to handlers, who can cancel this one move without ending the
            // resize.
            var args = new AppointmentResizingEventArgs { Appointment = this.resizingViewInfo.Appointment, Resource = resource, ResizeEdge = this.AppointmentResizeMode, ResizingTime = time.Value };
            ((IDragAndDropInfo)this.scheduler).RaiseAppointmentResizingEvent(args);
            // A cancelled move keeps the time and resource of the last accepted move.
            if (!args.Cancel)
            {
                this.resizedTime = time;
                this.resizedResource = resource;
            }
        }

        /// <summary>
        /// Gives the appointment its new start (top/left edge) or end (bottom/right edge) unless the end event is cancelled.
        /// </summary>
        internal void ProcessOnResizeDone()
        {
            var appointment = this.resizingViewInfo?.Appointment;
            // Nothing is written without an accepted start, a live appointment and at least one
            // accepted move; the clean-up below still runs.
            if (this.IsAppointmentResizing && appointment != null && this.resizedTime != null)
            {
                // ResizedTime is read back from the args after the event, so the time written is
                // the one the handlers leave there.
                var args = new AppointmentResizeEndEventArgs { Appointment = appointment, Resource = this.resizedResource, ResizeEdge = this.AppointmentResizeMode, ResizedTime = this.resizedTime.Value };
                ((IDragAndDropInfo)this.scheduler).RaiseAppointmentResizeEndEvent(args);
                if (!args.Cancel)
                {
                    // Top and Left move the start; any other edge moves the end.
                    if (this.AppointmentResizeMode == AppointmentResizeEdge.Top || this.AppointmentResizeMode == AppointmentResizeEdge.Left)
                    {
                        // The new start must stay before the end: with an end of 10:00, a resized
                        // time of 10:30 changes nothing rather than swapping the times.
                        if (args.ResizedTime < appointment.EndTime)
                        {
                            appointment.StartTime = args.ResizedTime;
                        }
                    }
                    else if (args.ResizedTime > appointment.StartTime)
                    {
                        appointment.EndTime = args.ResizedTime;
                    }
                }
            }

            ((IDragAndDropInfo)this.scheduler).RemoveResizeAppointmentView();
            ((IDragAndDropInfo)this.scheduler).RemoveAppointmentResizeIndicatorView();
            // The state is reset even after a cancelled or empty resize, so the next press starts
            // from nothing; the resize and indicator views are removed first.
            this.IsAppointmentResizing = false;
            this.IsAppointmentResizingInProgress = false;
            this.resizingViewInfo = null;
            this.resizedTime = null;
            this.AppointmentResizeMode = null;
        }
    }

    /// <summary>
    /// The dragged appointment and the time it would be dropped at.
    /// </summary>
    internal class DragAppointmentView : ContentView
    {
        /// <summary>
        /// Holds the dragged copy and the indicator label; the copy sits at index 0 so the label,
        /// added later, stays over it.
        /// </summary>
        readonly AbsoluteLayout layout = new AbsoluteLayout();
        readonly Label indicator = new Label();
        /// <summary>
        /// The view last passed to AddChild; null until then, so only the label moves.
        /// </summary>
        View? copy;

        internal DragAppointmentView(ISchedulerViewInfo viewInfo)
        {
            this.Content = this.layout;
            this.layout.Add(this.indicator);
        }

        internal void AddChild(View view)
        {
            this.copy = view;
            // Inserting at 0 keeps the label the last child, drawn on top.
            this.layout.Insert(0, view);
        }

        internal void UpdateDragItemIndicator(AppointmentViewInfo? appViewInfo, Rect newDraggedLocation, double xPosition = 0, string? indicatorText = null)
        {
            if (this.copy != null)
            {
                // The copy is placed at the dragged rectangle in this view's layout coordinates.
                AbsoluteLayout.SetLayoutBounds(this.copy, newDraggedLocation);
            }

            // Explicit text wins, then the appointment's subject, then empty text, so the label is
            // never null.
            this.indicator.Text = indicatorText ?? appViewInfo?.Appointment?.Subject ?? string.Empty;
            // The label sits 20 above the dragged rectangle's top at the given x, sized to its
            // text.
            AbsoluteLayout.SetLayoutBounds(this.indicator, new Rect(xPosition, newDraggedLocation.Y - 20, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
        }
    }

    /// <summary>
    /// Highlights the time slot, date or appointment under the mouse.
    /// </summary>
    internal class SchedulerMouseHoverView : SchedulerRectanglesView
    {
        internal SchedulerMouseHoverView(ISchedulerViewInfo schedulerViewInfo, List<DateTime>? visibleDates, int timeSlotCount = 0, bool isScheduleView = false, bool showWorkHours = true)
            : base(schedulerViewInfo, visibleDates, timeSlotCount)
        {
        }

        internal DateTime? HoveredDate { get; private set; }

        /// <summary>
        /// -1 until UpdateViewHeaderHover sets a position.
        /// </summary>
        internal int ViewHeaderHoverPosition { get; private set; } = -1;

        /// <summary>
        /// The hover look is drawn through the inherited rectangle drawing, filled with the
        /// scheduler's hover colour; null rectangles clear it.
        /// </summary>
        internal void UpdateMouseHover(DateTime? dateTime, List<Rect>? appointmentRects, bool isMouseOverHeader, object? selectedAllDayRegion = null, object? resourceId = null, bool isResourceView = false, double viewHeaderHeight = 0)
        {
            this.HoveredDate = dateTime;
            this.Rects = appointmentRects;
            this.FillColor = this.SchedulerViewInfo.SchedulerHoverColor;
            this.InvalidateDrawable();
        }

        /// <summary>
        /// Records the header position and date and redraws; the rectangles from the last
        /// UpdateMouseHover are kept.
        /// </summary>
        internal void UpdateViewHeaderHover(int xPosition, DateTime? dateTime = null, object? resourceId = null, bool isResourceView = false, double height = 0)
        {
            this.ViewHeaderHoverPosition = xPosition;
            this.HoveredDate = dateTime;
            this.InvalidateDrawable();
        }
    }

    /// <summary>
    /// Draws the selected time slot, cell or appointments.
    /// </summary>
    internal class SelectionView : SchedulerRectanglesView
    {
        internal SelectionView(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, DateTime? selectedDate = null, int timeSlotCount = 0)
            : base(schedulerViewInfo, visibleDates, timeSlotCount)
        {
            this.SelectedDate = selectedDate;
        }

        /// <summary>
        /// Set by the constructor and every UpdateSelection, null included.
        /// </summary>
        internal DateTime? SelectedDate { get; private set; }

        /// <summary>
        /// Every call replaces the rectangles and date, so passing none clears the appointment
        /// highlight.
        /// </summary>
        internal void UpdateSelection(DateTime? selectedDate = null, List<Rect>? appointmentRects = null, Color? appointmentSelectionColor = null, bool isAllDay = false, bool isResourceView = false)
        {
            this.SelectedDate = selectedDate;
            this.Rects = appointmentRects;
            // Without an appointment colour the selected cell background is converted to a colour.
            this.FillColor = appointmentSelectionColor ?? SchedulerViewHelper.BrushToColorConverter(this.SchedulerViewInfo.SelectedCellBackground);
            this.InvalidateDrawable();
        }

        /// <summary>
        /// Removes the highlight but keeps SelectedDate.
        /// </summary>
        internal void ClearAppointmentSelection()
        {
            this.Rects = null;
            this.InvalidateDrawable();
        }

        /// <summary>
        /// A custom selection look goes under the appointments, the default one over them.
        /// </summary>
        internal void UpdateDrawingOrder()
        {
            // A custom look is a cell selection view with a background or a template; either one
            // puts the selection below the content so the appointments stay readable over it.
            bool isCustom = this.SchedulerViewInfo.CellSelectionView.Background != null || this.SchedulerViewInfo.CellSelectionView.Template != null;
            this.DrawingOrder = isCustom ? DrawingOrder.BelowContent : DrawingOrder.AboveContent;
        }
    }

    /// <summary>
    /// The line at the current time in the time slot views.
    /// </summary>
    internal class CurrentTimeIndicatorView : SchedulerDrawableView
    {
        internal CurrentTimeIndicatorView(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, int timeSlotCount)
            : base(schedulerViewInfo, visibleDates, timeSlotCount)
        {
            // The line is drawn over slots and appointments but takes no touches.
            this.InputTransparent = true;
        }

        /// <summary>
        /// The position is computed in OnDraw, so invalidating alone moves the line to the current
        /// time.
        /// </summary>
        internal void UpdateCurrentTimeIndicator()
        {
            this.InvalidateDrawable();
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            var settings = SchedulerViewHelper.GetTimeSlotSettings(this.SchedulerViewInfo);
            // Nothing is drawn unless the helper allows the indicator for this view and zone and
            // one visible date is today's date.
            if (!SchedulerViewHelper.CanShowCurrentTimeIndicator(settings, this.SchedulerViewInfo.View, this.SchedulerViewInfo.TimeZone) || !this.VisibleDates.Any(d => d.Date == DateTime.Today))
            {
                return;
            }

            bool isTimeline = SchedulerViewHelper.IsTimelineView(this.SchedulerViewInfo.View);
            // In timelines a slot's width comes from TimeIntervalWidth spread over all slots of
            // all visible dates; in day views a slot's height comes from the view's height.
            float slotSize = isTimeline ? SchedulerViewHelper.GetTimeIntervalSize(this.SchedulerViewInfo.TimelineView.TimeIntervalWidth, this.SchedulerViewInfo.View, this.TotalWidth, this.TimeSlotCount * this.VisibleDates.Count) : this.GetTimeIntervalHeight(this.Height);
            // Offset within one day from the slot size, interval, start hour and zone.
            float position = SchedulerViewHelper.GetTimeIndicatorPosition(slotSize, SchedulerViewHelper.GetTimeInterval(settings), settings.StartHour, this.SchedulerViewInfo.TimeZone);
            canvas.StrokeColor = SchedulerViewHelper.BrushToColorConverter(settings.CurrentTimeIndicatorBrush);
            canvas.StrokeSize = 1;
            if (isTimeline)
            {
                // Along the timeline: today's slots follow those of the earlier dates; drawn less the arrange offset.
                position += (this.VisibleDates.FindIndex(d => d.Date == DateTime.Today) * this.TimeSlotCount * slotSize) - (float)this.Frame.X;
                canvas.DrawLine(position, 0, position, (float)this.Height);
                return;
            }

            // Day views draw a horizontal line across the full width at the offset.
            canvas.DrawLine(0, position, (float)this.Width, position);
        }
    }

    /// <summary>
    /// Holds the templated views of the special time regions.
    /// </summary>
    internal class SpecialTimeRegionTemplateView : SchedulerDrawableView
    {
        internal SpecialTimeRegionTemplateView(List<DateTime> visibleDates, List<DateTime> disabledDates, ISchedulerViewInfo schedulerViewInfo, int timeSlotCount)
            : base(schedulerViewInfo, visibleDates, timeSlotCount)
        {
            // Kept on the base view with the dates it cannot use.
            this.DisabledDates = disabledDates;
        }
    }

    /// <summary>
    /// Draws the time slots of the timeline views: a column per slot, and the header band above the appointments (the
    /// dates, and the slot times but in a month timeline). Drawn on the appointments' scale, less the arrange offset.
    /// </summary>
    internal class TimelineView : SchedulerDrawableView
    {
        internal TimelineView(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, List<DateTime> disabledDates, int timeSlotCount, Action<SemanticsNode> scrollTo, Action<SemanticsNode, bool> semanticsNodeClick, bool isCurrentView)
            : base(schedulerViewInfo, visibleDates, timeSlotCount)
        {
            // Stored on the base view; this drawing does not vary with them.
            this.DisabledDates = disabledDates;
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // Each date has at least one slot: a TimeSlotCount of 0 with 3 dates gives 3. Only no
            // visible dates gives 0.
            int slots = Math.Max(1, this.TimeSlotCount) * this.VisibleDates.Count;
            if (slots == 0)
            {
                return;
            }

            var settings = this.SchedulerViewInfo.TimelineView;
            // One width for every slot, from the interval width and the total width.
            float slotWidth = SchedulerViewHelper.GetTimeIntervalSize(settings.TimeIntervalWidth, this.SchedulerViewInfo.View, this.TotalWidth, slots);
            // The view is drawn on the appointments' scale; Frame.X is subtracted so content
            // positions land in this view.
            float left = (float)this.Frame.X;
            canvas.StrokeColor = SchedulerViewHelper.BrushToColorConverter(this.SchedulerViewInfo.CellBorderBrush);
            // Starting at 1 draws slots − 1 separators, with no line at the leading edge.
            for (int i = 1; i < slots; i++)
            {
                canvas.DrawLine((i * slotWidth) - left, 0, (i * slotWidth) - left, (float)this.Height);
            }

            var headerSettings = settings.ViewHeaderSettings;
            // Slots per date, used to find where each day starts.
            int daySlots = Math.Max(1, this.TimeSlotCount);
            double viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(this.SchedulerViewInfo.View, headerSettings.Height);
            // The header height left after the date band holds the slot times; zero or less means
            // no times are drawn.
            double timeRulerHeight = SchedulerViewHelper.GetTimelineHeaderLayoutHeight(this.SchedulerViewInfo) - viewHeaderHeight;
            for (int i = 0; i < slots; i++)
            {
                // Right to left the slots and days are placed from the right, as the pieces and taps are.
                double x = ((this.SchedulerViewInfo.IsRTLLayout ? slots - i - 1 : i) * slotWidth) - left;
                // A day's header is drawn once, at its first slot, for the date i / daySlots.
                if (i % daySlots == 0)
                {
                    var date = this.VisibleDates[i / daySlots];
                    // A right-to-left day spans its slots from the right: with 6 slots and 3 per
                    // day, i = 0 gives column 3, so the first date spans columns 3 to 5, and i = 3
                    // gives column 0.
                    double dayX = ((this.SchedulerViewInfo.IsRTLLayout ? slots - i - daySlots : i) * slotWidth) - left;
                    // The day name fills the top half of the date band and the date the bottom
                    // half; "%d" makes a lone d read as the day number, not the short date
                    // pattern.
                    SchedulerViewHelper.DrawText(canvas, date.ToString(string.IsNullOrEmpty(headerSettings.DayFormat) ? "ddd" : headerSettings.DayFormat), headerSettings.DayTextStyle, new Rect(dayX, 0, daySlots * slotWidth, viewHeaderHeight / 2));
                    SchedulerViewHelper.DrawText(canvas, date.ToString(string.IsNullOrEmpty(headerSettings.DateFormat) ? "%d" : headerSettings.DateFormat), headerSettings.DateTextStyle, new Rect(dayX, viewHeaderHeight / 2, daySlots * slotWidth, viewHeaderHeight / 2));
                }

                if (timeRulerHeight > 0)
                {
                    // The slot's time is the start hour plus its index within the day times the
                    // interval: start hour 8, interval 30 and index 3 give 9:30.
                    DateTime time = DateTime.Today.AddHours(settings.StartHour).AddMinutes((i % daySlots) * SchedulerViewHelper.GetTimeInterval(settings));
                    SchedulerViewHelper.DrawText(canvas, time.ToString(string.IsNullOrEmpty(settings.TimeFormat) ? "t" : settings.TimeFormat), settings.TimeRulerTextStyle, new Rect(x, viewHeaderHeight, slotWidth, timeRulerHeight));
                }
            }
        }
    }

    /// <summary>
    /// Draws the appointments of the timeline views from their view infos.
    /// </summary>
    internal class TimelineAppointmentView : SchedulerDrawableView
    {
        /// <summary>
        /// Pieces in draw order, replaced as a whole by UpdateVisibleAppointments.
        /// </summary>
        List<AppointmentViewInfo> appointmentViewsInfo = new List<AppointmentViewInfo>();

        internal TimelineAppointmentView(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, int timeSlotCount, Action<SemanticsNode> scrollTo, Action<SemanticsNode, bool> semanticsNodeClick, Func<double, double, List<SemanticsNode>> getTimelineSemanticsNodes)
            : base(schedulerViewInfo, visibleDates, timeSlotCount)
        {
        }

        internal void UpdateVisibleAppointments(List<AppointmentViewInfo> appointmentViewInfos)
        {
            // Null is stored as an empty list, so the lookups and drawing never meet null.
            this.appointmentViewsInfo = appointmentViewInfos ?? new List<AppointmentViewInfo>();
            this.InvalidateDrawable();
        }

        internal bool CanSelectAppointment(SchedulerAppointment appointment, out List<Rect>? rects, SchedulerResource? resource = null)
        {
            // Every piece of the appointment gives a rectangle; none means it cannot be selected
            // in this view.
            rects = this.appointmentViewsInfo.Where(i => i.Appointment == appointment).Select(i => i.AppointmentViewRect).ToList();
            return rects.Count > 0;
        }

        internal AppointmentViewInfo? GetAppointmentViewInfo(Point point)
        {
            // The last matching piece wins, which is the one drawn last and so on top where pieces
            // overlap.
            return this.appointmentViewsInfo.LastOrDefault(i => i.AppointmentViewRect.Contains(point));
        }

        internal AppointmentViewInfo? GetSelectedAppointmentView(Point point)
        {
            return this.GetAppointmentViewInfo(point);
        }

        internal void EnableAppointmentDragging()
        {
            // Without a controller the call does nothing.
            if (this.SchedulerViewInfo.DragAndDropController != null)
            {
                this.SchedulerViewInfo.DragAndDropController.IsAppointmentDragging = true;
            }
        }

        /// <summary>
        /// Hands a press on an appointment (the layout's point, the timeline's), the moves after it and the release to
        /// the drag and drop controller, which moves the appointment to the time under the release.
        /// </summary>
        internal void OnTouch(Point point, GestureStatus status)
        {
            // The same point serves as press and current point, with false and 0 where the all-day
            // view passes true and its Frame.X.
            DayAppointmentsView.OnTouch(this, this.GetAppointmentViewInfo, point, point, status, false, 0);
        }

        internal void OnAppointmentResizingTouch(Point point, GestureStatus status)
        {
            // Started opens the resize on the piece under the point, Running reports each move
            // without a resource, and Completed finishes; other statuses are ignored.
            if (status == GestureStatus.Started)
            {
                this.SchedulerViewInfo.AppointmentResizingController?.ProcessOnResizeEnter(this.GetAppointmentViewInfo(point), point);
            }
            else if (status == GestureStatus.Running)
            {
                this.SchedulerViewInfo.AppointmentResizingController?.ProcessOnResizing(point, false, null, this.VisibleDates);
            }
            else if (status == GestureStatus.Completed)
            {
                this.SchedulerViewInfo.AppointmentResizingController?.ProcessOnResizeDone();
            }
        }

        internal void UpdateAppointmentResizingState(bool isResizing)
        {
            this.InvalidateDrawable();
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // One style is built per draw and only its text colour is changed for each piece.
            var textStyle = AppointmentsViewHelper.GetAppointmentTextStyle(this.SchedulerViewInfo.AppointmentTextStyle, this.SchedulerViewInfo.AppointmentTextStyle.FontSize, false);
            foreach (var info in this.appointmentViewsInfo)
            {
                if (info.Appointment == null || !info.IsVisible)
                {
                    continue;
                }

                // Pieces hold content positions; a piece at X 1200 in a view framed at 1000 draws
                // at 200.
                var rect = info.AppointmentViewRect.Offset(-this.Frame.X, 0);
                canvas.FillColor = SchedulerViewHelper.BrushToColorConverter(info.Appointment.Background);
                canvas.FillRectangle(rect);
                // The text colour comes from the appointment's background and its text colour.
                textStyle.TextColor = AppointmentHelper.GetAppointmentForeground(info.Appointment.Background, info.Appointment.TextColor);
                SchedulerViewHelper.DrawText(canvas, info.Appointment.Subject, textStyle, rect);
            }
        }
    }

    /// <summary>
    /// Draws the month cells (dates) and the month view header.
    /// </summary>
    internal class MonthView : SchedulerDrawableView
    {
        /// <summary>
        /// Radius of today's circle; its diameter is also the height of each cell's date number
        /// band.
        /// </summary>
        readonly float todayCircleRadius;
        DateTime? selectedDate;
        DateTime? hoveredDate;

        internal MonthView(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, List<DateTime> disabledDates, double todayCircleRadius, bool isCurrentView, Action<SemanticsNode> semanticsNodeClick)
            : base(schedulerViewInfo, visibleDates)
        {
            this.DisabledDates = disabledDates;
            this.todayCircleRadius = (float)todayCircleRadius;
        }

        /// <summary>
        /// Accessibility nodes of the month cells, for the appointments view drawn over them.
        /// </summary>
        internal List<SemanticsNode>? GetSemanticsNodes(double width, double height, int index, bool isCurrentView)
        {
            // Passes on the width and height to the base nodes.
            return this.GetSemanticsNodes(width, height);
        }

        internal void UpdateSelectedDate(DateTime date)
        {
            this.selectedDate = date;
            this.InvalidateDrawable();
        }

        internal void UpdateHoveredDate(DateTime? date, object? resourceId = null)
        {
            this.hoveredDate = date;
            this.InvalidateDrawable();
        }

        internal void UpdateAppointmentChange()
        {
            this.InvalidateDrawable();
        }

        internal void CreateHorizontalViewHeaderTemplate()
        {
        }

        internal void CreateMonthCellTemplate()
        {
        }

        internal void RemoveMonthCellsHandler()
        {
        }

        internal void RemoveViewHeadercellsHandler()
        {
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            int columns = NonWorkingDaysHelper.GetVisibleColumnCount(this.SchedulerViewInfo.MonthView);
            // Rows are the dates divided by the columns, at least 1: 42 dates in 7 columns give 6.
            int rows = Math.Max(1, this.VisibleDates.Count / columns);
            var headerSettings = this.SchedulerViewInfo.MonthView.ViewHeaderSettings;
            // A vertically navigated month has no header band here, so the cells start at the top.
            float headerHeight = SchedulerViewHelper.IsMonthVerticalNavigationDirection(this.SchedulerViewInfo) ? 0 : SchedulerViewHelper.GetViewHeaderHeight(this.SchedulerViewInfo.View, headerSettings.Height);
            int resourceCount = SchedulerViewHelper.GetHorizontalResourceCount(this.SchedulerViewInfo);
            // Each horizontal resource gets a full block of columns.
            float cellWidth = dirtyRect.Width / (columns * resourceCount);
            float cellHeight = (dirtyRect.Height - headerHeight) / rows;
            var textStyle = this.SchedulerViewInfo.MonthView.CellStyle.TextStyle;
            canvas.StrokeColor = SchedulerViewHelper.BrushToColorConverter(this.SchedulerViewInfo.CellBorderBrush);
            canvas.StrokeSize = 0.5f;
            // With resources side by side, each resource's block of columns shows the whole month.
            for (int i = 0; i < this.VisibleDates.Count * resourceCount; i++)
            {
                // With 42 dates and 2 resources, i = 45 gives cell 3 in block 1, drawn at column 1
                // × 7 + 3 = 10.
                int cell = i % this.VisibleDates.Count;
                var date = this.VisibleDates[cell];
                var rect = new Rect(((i / this.VisibleDates.Count * columns) + (cell % columns)) * cellWidth, headerHeight + ((cell / columns) * cellHeight), cellWidth, cellHeight);
                // Only the first row of each block draws the day names, taken from those cells'
                // dates.
                if (cell < columns)
                {
                    SchedulerViewHelper.DrawText(canvas, date.ToString(headerSettings.DayFormat), headerSettings.DayTextStyle, new Rect(rect.X, 0, cellWidth, headerHeight), HorizontalAlignment.Center, VerticalAlignment.Center);
                }

                // Each cell draws its top and left border only.
                canvas.DrawLine((float)rect.X, (float)rect.Y, (float)rect.Right, (float)rect.Y);
                canvas.DrawLine((float)rect.X, (float)rect.Y, (float)rect.X, (float)rect.Bottom);
                // The date number sits 2 below the cell top in a band as high as today's circle.
                var numberRect = new Rect(rect.X, rect.Y + 2, cellWidth, this.todayCircleRadius * 2);
                // Today is checked against the machine's local date, and its circle is centred
                // over the number.
                if (date.Date == DateTime.Today)
                {
                    canvas.FillColor = SchedulerViewHelper.BrushToColorConverter(this.SchedulerViewInfo.TodayHighlightBrush);
                    canvas.FillEllipse((float)numberRect.Center.X - this.todayCircleRadius, (float)numberRect.Y, this.todayCircleRadius * 2, this.todayCircleRadius * 2);
                }

                SchedulerViewHelper.DrawText(canvas, date.Day.ToString(), date.Date == DateTime.Today ? this.SchedulerViewInfo.TodayTextStyle : textStyle, numberRect, HorizontalAlignment.Center, VerticalAlignment.Center);
            }
        }
    }

    /// <summary>
    /// Draws the day and date header of each visible date in the time slot views.
    /// </summary>
    internal class DayHeaderView : SchedulerDrawableView
    {
        internal DayHeaderView(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, List<DateTime> disabledDates, Action<SemanticsNode> semanticsNodeClick, bool isCurrentView)
            : base(schedulerViewInfo, visibleDates)
        {
            this.DisabledDates = disabledDates;
        }

        /// <summary>Week number of the first visible date.</summary>
        internal int WeekNumber => this.VisibleDates.Count == 0 ? 0 : SchedulerViewHelper.GetWeekNumber(this.SchedulerViewInfo.CalendarType, this.VisibleDates[0], this.SchedulerViewInfo.FirstDayOfWeek);

        /// <summary>Area of the week number, over the time ruler.</summary>
        internal Rect WeekNumberRect => new Rect(this.SchedulerViewInfo.IsRTLLayout ? this.Width - this.SchedulerViewInfo.DaysView.TimeRulerWidth : 0, 0, this.SchedulerViewInfo.DaysView.TimeRulerWidth, this.Height);

        internal void UpdateDisabledDatesChange(List<DateTime> disabledDates)
        {
            // Passes false for the flag of the base overload.
            this.UpdateDisabledDatesChange(disabledDates, false);
        }

        internal void RemoveViewHeaderTemplateHandler()
        {
        }

        internal void UpdateDayHeaderTemplateView()
        {
            this.InvalidateMeasure();
        }

        internal void UpdateIntialDayHeaderTemplateView()
        {
            this.InvalidateMeasure();
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // A single day's header is a column of its own beside the time slots, not over the ruler; with resources
            // side by side the header lies beside the ruler and shows the dates over each resource's block.
            double timeRulerWidth = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) || SchedulerViewHelper.IsSingleNumberOfDay(this.SchedulerViewInfo.View, this.SchedulerViewInfo.DaysView.NumberOfVisibleDays) ? 0 : this.SchedulerViewInfo.DaysView.TimeRulerWidth;
            int resourceCount = SchedulerViewHelper.GetHorizontalResourceCount(this.SchedulerViewInfo);
            // Column width is the base width for the remaining space shared by the horizontal
            // resources.
            double columnWidth = this.GetColumnWidth(dirtyRect.Width - timeRulerWidth) / resourceCount;
            var settings = this.SchedulerViewInfo.DaysView.ViewHeaderSettings;
            // Every resource block repeats all dates, so the date index wraps with i % the date
            // count.
            for (int i = 0; i < this.VisibleDates.Count * resourceCount; i++)
            {
                var date = this.VisibleDates[i % this.VisibleDates.Count];
                // Left to right a column starts after the ruler; right to left it ends (i + 1)
                // columns from the right edge, less the ruler: width 800, ruler 60, column 100 and
                // i = 0 give x 640.
                var rect = new Rect(this.SchedulerViewInfo.IsRTLLayout ? dirtyRect.Width - timeRulerWidth - ((i + 1) * columnWidth) : timeRulerWidth + (i * columnWidth), 0, columnWidth, dirtyRect.Height / 2);
                SchedulerViewHelper.DrawText(canvas, date.ToString(string.IsNullOrEmpty(settings.DayFormat) ? "ddd" : settings.DayFormat), settings.DayTextStyle, rect, HorizontalAlignment.Center);
                // The date text takes the lower half, under the day name, in the same column.
                SchedulerViewHelper.DrawText(canvas, date.ToString(string.IsNullOrEmpty(settings.DateFormat) ? "%d" : settings.DateFormat), settings.DateTextStyle, new Rect(rect.X, rect.Bottom, rect.Width, rect.Height), HorizontalAlignment.Center);
            }
        }
    }

    /// <summary>
    /// Draws the times of the time slots beside the day view.
    /// </summary>
    internal class DayViewTimeRulerView : SchedulerDrawableView
    {
        /// <summary>
        /// The indicator child shown while resizing; at most one is held.
        /// </summary>
        AppointmentResizeIndicatorView? resizeIndicatorView;
        /// <summary>
        /// A fixed slot height; 0 until UpdateViewPortHeight sets it, when the height is derived
        /// from the view instead.
        /// </summary>
        double timeSlotHeight;

        /// <summary>
        /// The slot count is the day view's horizontal line count.
        /// </summary>
        internal DayViewTimeRulerView(ISchedulerViewInfo schedulerViewInfo)
            : base(schedulerViewInfo, null, SchedulerViewHelper.GetHorizontalLinesCount(schedulerViewInfo.DaysView, schedulerViewInfo.View))
        {
        }

        internal void AddAppointmentResizeIndicatorView(AppointmentResizeIndicatorView view)
        {
            // Any earlier indicator is removed first, so only one is ever a child.
            this.RemoveAppointmentResizeIndicatorView();
            this.resizeIndicatorView = view;
            this.Add(view);
        }

        internal void RemoveAppointmentResizeIndicatorView()
        {
            if (this.resizeIndicatorView != null)
            {
                this.Remove(this.resizeIndicatorView);
                this.resizeIndicatorView = null;
            }
        }

        /// <summary>
        /// A slot height from the viewport replaces the one derived from the ruler's own height.
        /// </summary>
        internal void UpdateViewPortHeight(double timeSlotHeight)
        {
            this.timeSlotHeight = timeSlotHeight;
            this.InvalidateDrawable();
        }

        /// <summary>
        /// Draws the time of each slot line but the first, centred on the line, in the ruler column from x of the given width.
        /// </summary>
        internal static void DrawTimes(ICanvas canvas, ISchedulerViewInfo schedulerViewInfo, int timeSlotCount, float slotHeight, double x, double width)
        {
            var daysView = schedulerViewInfo.DaysView;
            double interval = SchedulerViewHelper.GetTimeInterval(daysView);
            // The first line is skipped, so the start hour gets no label: start hour 9, interval
            // 60 and slot height 50 put 10:00 in a 16-high band from 42 to 58.
            for (int i = 1; i < timeSlotCount; i++)
            {
                DateTime time = DateTime.Today.AddHours(daysView.StartHour).AddMinutes(i * interval);
                SchedulerViewHelper.DrawText(canvas, time.ToString(string.IsNullOrEmpty(daysView.TimeFormat) ? "t" : daysView.TimeFormat), daysView.TimeRulerTextStyle, new Rect(x, (i * slotHeight) - 8, width, 16), HorizontalAlignment.Center);
            }
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // The shared drawing fills this ruler from x 0 across its width, using the viewport's
            // slot height when set.
            DrawTimes(canvas, this.SchedulerViewInfo, this.TimeSlotCount, this.timeSlotHeight > 0 ? (float)this.timeSlotHeight : this.GetTimeIntervalHeight(dirtyRect.Height), 0, dirtyRect.Width);
        }
    }

    /// <summary>
    /// Holds the templated view headers of the day views.
    /// </summary>
    internal class DayViewViewHeaderTemplateView : SchedulerDrawableView
    {
        internal DayViewViewHeaderTemplateView(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates)
            : base(schedulerViewInfo, visibleDates)
        {
        }

        internal void RemoveViewHeaderTemplateHandler()
        {
        }
    }

    /// <summary>
    /// Holds the templated resource headers.
    /// </summary>
    internal class ResourceLayoutTemplateView : SchedulerDrawableView
    {
        internal ResourceLayoutTemplateView(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates)
            : base(schedulerViewInfo, visibleDates)
        {
        }

        internal void RemoveHandlers()
        {
        }
    }

    /// <summary>
    /// Lays out and draws the all-day (and spanned) appointments in rows above the time slots; rows beyond the
    /// collapsed height are shown when the all-day panel is expanded.
    /// </summary>
    internal class AllDayAppointmentsView : SchedulerDrawableView
    {
        /// <summary>
        /// Rows shown while collapsed until UpdateMaxSingleDayAppointmentCount sets a count from
        /// the header height.
        /// </summary>
        const int CollapsedRowCount = 2;
        readonly IDaysViewInteraction dayViewInteraction;
        List<SchedulerAppointment> visibleAppointments;
        List<AppointmentViewInfo> appointmentViewsInfo = new List<AppointmentViewInfo>();
        /// <summary>
        /// Kept and returned to the caller; this view does not fill it.
        /// </summary>
        List<MoreAppointmentsViewInfo> moreAppointmentsInfo = new List<MoreAppointmentsViewInfo>();
        /// <summary>
        /// The piece hit by the last tap, or null when it missed.
        /// </summary>
        AppointmentViewInfo? tappedAppointmentViewInfo;
        /// <summary>
        /// When true, pieces in every row are visible.
        /// </summary>
        bool isExpanded;
        /// <summary>
        /// Rows visible while collapsed, at least 1.
        /// </summary>
        int maxSingleDayCount = CollapsedRowCount;

        internal AllDayAppointmentsView(List<SchedulerAppointment> visibleAppointments, List<DateTime> visibleDates, ISchedulerViewInfo schedulerViewInfo, IDaysViewInteraction dayViewInteraction, Action<SemanticsNode, bool> semanticsNodeClick)
            : base(schedulerViewInfo, visibleDates)
        {
            // A null list is stored as empty so the layout can run.
            this.visibleAppointments = visibleAppointments ?? new List<SchedulerAppointment>();
            this.dayViewInteraction = dayViewInteraction;
            this.UpdateAppointmentViewsInfo();
        }

        /// <summary>
        /// One spacing line is added to each row: an appointment height of 25 puts rows at 0, 26
        /// and 52, each piece 25 high.
        /// </summary>
        double RowHeight => this.SchedulerViewInfo.DaysView.AllDayAppointmentHeight + 1;

        internal void UpdateVisibleAppointments(List<SchedulerAppointment> appointments)
        {
            this.visibleAppointments = appointments ?? new List<SchedulerAppointment>();
            this.UpdateAppointmentViewsInfo();
        }

        internal override void UpdateVisibleDates(List<DateTime> visibleDates, bool isCurrentView = false)
        {
            base.UpdateVisibleDates(visibleDates, isCurrentView);
            // The base dates are updated first, since the layout maps appointments to those dates.
            this.UpdateAppointmentViewsInfo();
        }

        /// <summary>
        /// Gives each all-day appointment the dates it covers and the first row free over all of them; with resources
        /// side by side, each resource's appointments take the date columns of its own block.
        /// </summary>
        internal void UpdateAppointmentViewsInfo()
        {
            // The layout is rebuilt from nothing, so rows are reassigned on every call.
            this.appointmentViewsInfo = new List<AppointmentViewInfo>();
            if (this.VisibleDates.Count == 0)
            {
                return;
            }

            // Resources are only used for the desktop horizontal resource view; with them null the
            // filter lets an appointment into every block the count gives.
            var resources = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) ? this.SchedulerViewInfo.SchedulerResources : null;
            int resourceCount = SchedulerViewHelper.GetHorizontalResourceCount(this.SchedulerViewInfo);
            var rows = new List<int[]>();
            // Each appointment is paired with every block whose resource it lists, in the helper's
            // order, so earlier appointments take the lower rows; with resources in use, one
            // without ResourceIds goes in no block.
            foreach (var (appointment, block) in AppointmentHelper.GetOrderedAppointments(this.visibleAppointments).SelectMany(a => Enumerable.Range(0, resourceCount).Where(r => resources == null || a.ResourceIds?.Contains(resources[r].Id) == true).Select(r => (a, r))))
            {
                // The days it covers, an all-day one's end day included, clipped to the visible ones; one wholly
                // outside them (or on a hidden day) is skipped.
                var lastDate = appointment.ActualStartTime.Date == appointment.ActualEndTime.Date ? appointment.ActualStartTime.Date : (appointment.IsAllDay ? appointment.ActualEndTime : appointment.ActualEndTime.AddTicks(-1)).Date;
                // Clipped to the visible dates: one starting before them begins at index 0.
                int start = this.VisibleDates.FindIndex(d => d.Date >= appointment.ActualStartTime.Date);
                // A timed appointment from 22:00 to the next midnight loses a tick and covers only
                // its start day, while an all-day one keeps its end day.
                int end = this.VisibleDates.FindLastIndex(d => d.Date <= lastDate);
                // Start -1 means it begins after every visible date; end < start means it ends
                // before them or falls only on days not shown.
                if (start == -1 || end < start)
                {
                    continue;
                }

                // Moves the indexes into the resource's block: with 7 dates, block 2 adds 14.
                start += block * this.VisibleDates.Count;
                end += block * this.VisibleDates.Count;
                // The first row with every column from start to end free: a piece over columns 2
                // to 4 skips row 0 if column 3 is taken there.
                int row = rows.FindIndex(r => Enumerable.Range(start, end - start + 1).All(i => r[i] == 0));
                if (row == -1)
                {
                    // A new row is sized for the columns of all blocks.
                    rows.Add(new int[this.VisibleDates.Count * resourceCount]);
                    row = rows.Count - 1;
                }

                for (int i = start; i <= end; i++)
                {
                    rows[row][i] = 1;
                }

                this.appointmentViewsInfo.Add(new AppointmentViewInfo(appointment, start, end, 0, start) { Position = row });
            }

            // Rectangles are computed with the current width and the view is redrawn.
            this.UpdateRects(this.Width);
            this.InvalidateDrawable();
        }

        void UpdateRects(double width)
        {
            // The day columns lie beside the time ruler, a single day's beside its header column (under desktop
            // horizontal resources the row itself lies beside the ruler).
            double timeRulerWidth = this.SchedulerViewInfo.DaysView.TimeRulerWidth;
            // The header column width is left of the day columns, and none in the desktop
            // horizontal resource view.
            double left = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) ? 0 : SchedulerViewHelper.GetTimeRulerBasedViewHeaderWidth(timeRulerWidth, this.SchedulerViewInfo.DaysView.NumberOfVisibleDays, this.SchedulerViewInfo.View, timeRulerWidth);
            // Width of one date column within one resource block.
            double cellWidth = this.GetColumnWidth(width - left) / SchedulerViewHelper.GetHorizontalResourceCount(this.SchedulerViewInfo);
            foreach (var info in this.appointmentViewsInfo)
            {
                // Cell width 100, left 60 and indexes 2 to 4 give x 260 and width 300.
                double x = left + (info.StartIndex * cellWidth);
                double w = (info.EndIndex - info.StartIndex + 1) * cellWidth;
                if (this.SchedulerViewInfo.IsRTLLayout)
                {
                    // Right to left the piece is mirrored: in a width of 800 that piece starts at
                    // 240.
                    x = width - x - w;
                }

                // Inset by one on each side, its width never below 0, and as high as one row less
                // the spacing line.
                info.AppointmentViewRect = new Rect(x + 1, info.Position * this.RowHeight, Math.Max(0, w - 2), this.RowHeight - 1);
                // Pieces in rows beyond the collapsed count show only when expanded; the drawing,
                // hit test and selection rectangles all read IsVisible.
                info.IsVisible = this.isExpanded || info.Position < this.maxSingleDayCount;
            }
        }

        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            // The rectangles follow the width being arranged before the children are laid out.
            this.UpdateRects(bounds.Width);
            return base.LayoutArrangeChildren(bounds);
        }

        internal (List<AppointmentViewInfo>, List<MoreAppointmentsViewInfo>) GetAppointmentViewsInfo()
        {
            // The same lists are returned, not copies, so the template view places its views from
            // this layout.
            return (this.appointmentViewsInfo, this.moreAppointmentsInfo);
        }

        internal void GetMoreAppointmentItemInfo(List<MoreAppointmentsViewInfo>? moreAppointmentsInfo)
        {
            this.moreAppointmentsInfo = moreAppointmentsInfo ?? new List<MoreAppointmentsViewInfo>();
        }

        internal AppointmentViewInfo? GetAppointmentViewInfo(Point point)
        {
            // Only visible pieces can be hit, so a hidden row takes no taps.
            return this.appointmentViewsInfo.FirstOrDefault(i => i.IsVisible && i.AppointmentViewRect.Contains(point));
        }

        internal AppointmentViewInfo? GetSelectedAppointmentViewInfo(bool isAppointmentInteracted, DateTime? dateTime, object? resourceId = null, int columnIndex = -1)
        {
            if (dateTime == null)
            {
                return null;
            }

            // A tapped appointment is the piece under the point; otherwise the first covering the date in the
            // resource's block (the only block without resources).
            int block = resourceId == null ? 0 : this.SchedulerViewInfo.SchedulerResources.FindIndex(r => Equals(r.Id, resourceId));
            // A piece's block is its StartIndex divided by the date count; an unknown resource id
            // gives -1, which no block matches, so null is returned.
            return isAppointmentInteracted ? this.tappedAppointmentViewInfo : this.appointmentViewsInfo.FirstOrDefault(i => i.Appointment != null && i.StartIndex / this.VisibleDates.Count == block && i.Appointment.ActualStartTime.Date <= dateTime.Value.Date && i.Appointment.ActualEndTime.Date >= dateTime.Value.Date);
        }

        internal bool CanSelectAppointment(SchedulerAppointment appointment, out List<Rect>? rects)
        {
            // Only visible pieces give rectangles, so an appointment in a hidden row cannot be
            // selected while collapsed.
            rects = this.appointmentViewsInfo.Where(i => i.Appointment == appointment && i.IsVisible).Select(i => i.AppointmentViewRect).ToList();
            return rects.Count > 0;
        }

        internal int GetMaxPosition()
        {
            // The number of rows in use, the highest row plus one, or 0 with no pieces.
            return this.appointmentViewsInfo.Count == 0 ? 0 : this.appointmentViewsInfo.Max(i => i.Position) + 1;
        }

        internal int GetMaximumAppointmentCount()
        {
            return this.GetMaxPosition();
        }

        internal bool IsExpandable()
        {
            // Expanding is offered only when more rows are in use than fit while collapsed.
            return this.GetMaxPosition() > this.maxSingleDayCount;
        }

        internal bool IsExpaned()
        {
            return this.isExpanded;
        }

        internal void UpdateIsExpaned()
        {
            this.isExpanded = !this.isExpanded;
            // Visibility is recomputed at once, so the toggle is drawn without a new layout pass.
            this.UpdateRects(this.Width);
            this.InvalidateDrawable();
        }

        internal void UpdateMaxSingleDayAppointmentCount(double viewHeaderHeight)
        {
            // Rows that fit the given height, at least 1: a height of 80 with rows 26 high gives
            // 3.
            this.maxSingleDayCount = Math.Max(1, (int)(viewHeaderHeight / this.RowHeight));
        }

        /// <summary>
        /// A tap on an appointment selects it; the result tells the caller whether one was hit.
        /// </summary>
        internal void OnTapGestureAction(Point point, bool isTapped, int tapCount, bool isRTL, out bool isAppointmentInteracted, SchedulerResource? resource = null, bool isRightTapped = false)
        {
            // The hit piece is kept for GetSelectedAppointmentViewInfo; a miss stores null.
            this.tappedAppointmentViewInfo = this.GetAppointmentViewInfo(point);
            isAppointmentInteracted = this.tappedAppointmentViewInfo != null;
        }

        /// <summary>
        /// Hands a press on a piece, the moves after it and the release to the drag and drop controller, as an all-day
        /// drag.
        /// </summary>
        internal void OnTouch(Point point, Point currentPoint, GestureStatus status)
        {
            // The all-day flag and the view's Frame.X go to the shared drag handling.
            DayAppointmentsView.OnTouch(this, this.GetAppointmentViewInfo, point, currentPoint, status, true, this.Frame.X);
        }

        internal void OnAppointmentResizingTouch(Point point, GestureStatus status)
        {
            // As in the timeline, the three gesture stages map to start, move and finish, here
            // marked all-day.
            if (status == GestureStatus.Started)
            {
                this.SchedulerViewInfo.AppointmentResizingController?.ProcessOnResizeEnter(this.GetAppointmentViewInfo(point), point);
            }
            else if (status == GestureStatus.Running)
            {
                this.SchedulerViewInfo.AppointmentResizingController?.ProcessOnResizing(point, true, null, this.VisibleDates);
            }
            else if (status == GestureStatus.Completed)
            {
                this.SchedulerViewInfo.AppointmentResizingController?.ProcessOnResizeDone();
            }
        }

        internal void UpdateAppointmentResizingState(bool isResizing)
        {
            this.InvalidateDrawable();
        }

        internal void EnableAppointmentDragging()
        {
            if (this.SchedulerViewInfo.DragAndDropController != null)
            {
                this.SchedulerViewInfo.DragAndDropController.IsAppointmentDragging = true;
            }
        }

        internal void RemoveAppointmentTemplateHandlers()
        {
        }

        internal void RemoveMoreTemplateHandlers()
        {
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // One style per draw; only its text colour changes per piece.
            var textStyle = AppointmentsViewHelper.GetAppointmentTextStyle(this.SchedulerViewInfo.AppointmentTextStyle, this.SchedulerViewInfo.AppointmentTextStyle.FontSize, false);
            foreach (var info in this.appointmentViewsInfo)
            {
                if (info.Appointment == null || !info.IsVisible)
                {
                    continue;
                }

                canvas.FillColor = SchedulerViewHelper.BrushToColorConverter(info.Appointment.Background);
                // Unlike the timeline, rectangles are drawn where they are, with no frame offset.
                canvas.FillRectangle(info.AppointmentViewRect);
                textStyle.TextColor = AppointmentHelper.GetAppointmentForeground(info.Appointment.Background, info.Appointment.TextColor);
                SchedulerViewHelper.DrawText(canvas, info.Appointment.Subject, textStyle, info.AppointmentViewRect);
            }
        }
    }

    /// <summary>
    /// Holds the templated all-day appointments, placed at the positions the all-day appointments view gives.
    /// </summary>
    internal class AllDayAppointmentsTemplateView : SchedulerDrawableView
    {
        /// <summary>
        /// The layout lists from the all-day appointments view, set through
        /// GetAppointmentViewsInfo.
        /// </summary>
        List<AppointmentViewInfo>? appointmentViewsInfo;
        List<MoreAppointmentsViewInfo>? moreAppointmentsInfo;
        List<SchedulerAppointment> visibleAppointments;

        internal AllDayAppointmentsTemplateView(List<SchedulerAppointment> visibleAppointments, List<DateTime> visibleDates, ISchedulerViewInfo schedulerViewInfo, IDaysViewInteraction dayViewInteraction)
            : base(schedulerViewInfo, visibleDates)
        {
            this.visibleAppointments = visibleAppointments;
        }

        internal void GetAppointmentViewsInfo(List<AppointmentViewInfo>? appointmentViewsInfo, List<MoreAppointmentsViewInfo>? moreAppointmentsInfo)
        {
            // Despite the name, this call stores the given lists.
            this.appointmentViewsInfo = appointmentViewsInfo;
            this.moreAppointmentsInfo = moreAppointmentsInfo;
        }

        internal List<MoreAppointmentsViewInfo> GetMoreAppointmentViewsInfo()
        {
            // An empty list is returned while none has been stored.
            return this.moreAppointmentsInfo ?? new List<MoreAppointmentsViewInfo>();
        }

        internal void UpdateVisibleAppointments(List<SchedulerAppointment> appointments)
        {
            this.visibleAppointments = appointments;
        }

        /// <summary>
        /// One templated view per visible appointment piece.
        /// </summary>
        internal void UpdateAllDayAppointmentsTemplateView()
        {
            // Old views are removed before the check, so with no template or layout the panel is
            // left empty.
            this.Children.Clear();
            var template = this.SchedulerViewInfo.DaysView.AllDayAppointmentTemplate;
            if (template == null || this.appointmentViewsInfo == null)
            {
                return;
            }

            // One templated view per visible piece, so an appointment split over resource blocks
            // gets one per block.
            foreach (var info in this.appointmentViewsInfo.Where(i => i.IsVisible && i.Appointment != null))
            {
                var view = SchedulerViewHelper.CreateTemplateView(template, info.Appointment!, this.SchedulerViewInfo.IsRTLLayout);
                if (view != null)
                {
                    this.Add(view);
                }
            }
        }

        internal void RemoveAppointmentTemplateHandlers()
        {
        }

        internal void RemoveMoreTemplateHandlers()
        {
        }
    }

    /// <summary>
    /// The expand and collapse icon of the all-day panel.
    /// </summary>
    internal class ExpandedIcon : SchedulerDrawableView
    {
        List<SchedulerAppointment> visibleAppointments;

        internal ExpandedIcon(List<SchedulerAppointment> visibleAppointments, ISchedulerViewInfo schedulerViewInfo, DayViewControl dayViewControl, Action<SemanticsNode, bool> semanticsNodeClick)
            : base(schedulerViewInfo, null)
        {
            this.visibleAppointments = visibleAppointments;
        }

        internal void UpdateVisibleAppointments(List<SchedulerAppointment> appointments)
        {
            this.visibleAppointments = appointments;
            this.InvalidateDrawable();
        }

        /// <summary>
        /// The area of the icon: the bottom of the time ruler column.
        /// </summary>
        internal Rect GetExpandableRect()
        {
            double width = this.SchedulerViewInfo.DaysView.TimeRulerWidth;
            // A band 20 high at the bottom of the ruler column; a view lower than 20 puts the band
            // at 0.
            return new Rect(0, Math.Max(0, this.Height - 20), width, 20);
        }
    }

    /// <summary>
    /// The day names above the month view when it scrolls vertically.
    /// </summary>
    internal class VerticalMonthViewHeader : SchedulerDrawableView
    {
        internal VerticalMonthViewHeader(ISchedulerViewInfo schedulerViewInfo)
            : base(schedulerViewInfo, null)
        {
        }

        internal void RefreshVerticalViewHeaderTemplate()
        {
            // Measure and drawing are both invalidated so a changed header height and its text
            // take effect.
            this.InvalidateMeasure();
            this.InvalidateDrawable();
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            int columns = NonWorkingDaysHelper.GetVisibleColumnCount(this.SchedulerViewInfo.MonthView);
            float cellWidth = dirtyRect.Width / columns;
            var names = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
            for (int i = 0; i < columns; i++)
            {
                // The day index wraps from FirstDayOfWeek: Monday (1) with i = 6 gives 0, Sunday,
                // the first entry of the culture's abbreviated names.
                int day = ((int)this.SchedulerViewInfo.FirstDayOfWeek + i) % 7;
                // Names come from the current culture, not from the culture set on the scheduler
                // resources.
                SchedulerViewHelper.DrawText(canvas, names[day], this.SchedulerViewInfo.MonthView.ViewHeaderSettings.DayTextStyle, new Rect(i * cellWidth, 0, cellWidth, dirtyRect.Height), HorizontalAlignment.Center, VerticalAlignment.Center);
            }
        }
    }

    /// <summary>
    /// Previous and next buttons of the header.
    /// </summary>
    internal class SchedulerHeaderArrow : HorizontalStackLayout, IDisposable
    {
        readonly IHeader headerInfo;
        readonly Button previousButton = new Button { Text = "<" };
        readonly Button nextButton = new Button { Text = ">" };

        internal SchedulerHeaderArrow(IHeader headerInfo)
        {
            this.headerInfo = headerInfo;
            // The buttons only forward the clicks to the header, which moves the dates.
            this.previousButton.Clicked += (s, e) => this.headerInfo.Backward();
            this.nextButton.Clicked += (s, e) => this.headerInfo.Forward();
            this.Add(this.previousButton);
            this.Add(this.nextButton);
            // The enabled state is set once here and again whenever the visible dates change.
            this.UpdateNavigationButtonState();
        }

        internal void UpdateHeaderArrow()
        {
            this.IsVisible = this.headerInfo.ShowNavigationArrows;
        }

        internal void UpdateNavigationButtonState()
        {
            var dates = this.headerInfo.VisibleDates;
            // With no visible dates the buttons keep their current state.
            if (dates == null || dates.Count == 0)
            {
                return;
            }

            // Each direction is enabled only while the helper finds dates to move to within the
            // minimum and maximum.
            this.previousButton.IsEnabled = SchedulerViewHelper.IsValidPreviousDatesNavigation(dates, this.headerInfo.View, this.headerInfo.NumberOfVisibleWeeks, this.headerInfo.MinimumDateTime);
            this.nextButton.IsEnabled = SchedulerViewHelper.IsValidNextDatesNavigation(dates, this.headerInfo.View, this.headerInfo.NumberOfVisibleWeeks, this.headerInfo.MaximumDateTime);
        }

        internal void UpdateHeaderArrowInteraction(bool isBusy)
        {
            // While busy, taps pass through and the buttons cannot be used.
            this.InputTransparent = isBusy;
        }

        internal void UpdateStyle()
        {
            this.previousButton.TextColor = this.nextButton.TextColor = this.headerInfo.HeaderView.TextStyle.TextColor;
        }

        internal View? GetNextFocusableButton(View? currentButton, bool isPrevious)
        {
            if (currentButton == null)
            {
                // With nothing focused, moving forward lands on previous and moving back on next.
                return isPrevious ? this.nextButton : this.previousButton;
            }

            if (currentButton == this.previousButton)
            {
                // Moving back from previous, or forward from next below, leaves this group, shown
                // by null.
                return isPrevious ? null : this.nextButton;
            }

            if (currentButton == this.nextButton)
            {
                return isPrevious ? this.previousButton : null;
            }

            return null;
        }

        public void Dispose()
        {
            this.Clear();
        }
    }

    /// <summary>
    /// Header text that opens the calendar drop down.
    /// </summary>
    internal class HeaderPopUpView : ContentView, IDisposable
    {
        readonly IHeader headerInfo;
        readonly Button headerButton = new Button();

        internal HeaderPopUpView(IHeader headerInfo)
        {
            this.headerInfo = headerInfo;
            // A click asks the header to open the calendar drop down.
            this.headerButton.Clicked += (s, e) => this.headerInfo.OpenCalendarView();
            this.Content = this.headerButton;
        }

        internal void UpdateHeaderText(string text)
        {
            this.headerButton.Text = text;
        }

        internal double HeaderLabelViewWidth()
        {
            // The width the text wants with no limits.
            return this.headerButton.Measure(double.PositiveInfinity, double.PositiveInfinity).Width;
        }

        internal void MeasureHeaderTextLabel(double width, double height)
        {
            this.headerButton.Measure(width, height);
        }

        internal void UpdateStyle()
        {
            this.headerButton.TextColor = this.headerInfo.HeaderView.TextStyle.TextColor;
            this.headerButton.FontSize = this.headerInfo.HeaderView.TextStyle.FontSize;
        }

        internal void UpdatePopUpView()
        {
            this.UpdateStyle();
        }

        internal void UpdatePopUpViewBackground(Color? backgroundColor)
        {
            this.headerButton.BackgroundColor = backgroundColor;
        }

        internal void UpdateHeaderPopUpViewInteraction(bool isBusy)
        {
            this.InputTransparent = isBusy;
        }

        internal void ClearHeaderPopUpView()
        {
            this.headerButton.Text = string.Empty;
        }

        internal View? GetNextFocusableButton(View? currentButton, bool isPrevious)
        {
            // The single button is focused from anywhere else; from itself focus leaves the group.
            return currentButton == this.headerButton ? null : this.headerButton;
        }

        public void Dispose()
        {
            this.Content = null;
        }
    }

    /// <summary>
    /// The header's allowed views (buttons, or one drop down button when narrow) and its today button.
    /// </summary>
    internal class HeaderAllowedViews : HorizontalStackLayout, IDisposable
    {
        readonly IHeader headerInfo;
        Button? todayButton;

        internal HeaderAllowedViews(IHeader headerInfo)
        {
            this.headerInfo = headerInfo;
            this.UpdateAllowedViews();
        }

        internal void UpdateAllowedViews()
        {
            this.Clear();
            this.UpdateTodayButton();
            // One button per allowed view, labelled with the view's name, whose click passes that
            // view on.
            foreach (var allowedView in SchedulerViewHelper.GetAllowedViewCollection(this.headerInfo.AllowedViews))
            {
                var button = new Button { Text = allowedView.ToString() };
                button.Clicked += (s, e) => this.headerInfo.AllowedViewsSelectionChanged(allowedView);
                this.Add(button);
            }
        }

        internal void UpdateTodayButton()
        {
            // The button is made only once and inserted at 0 so it leads the views; "Today" has no
            // built-in text, so without a resource the key itself is shown.
            if (this.headerInfo.ShowTodayButton && this.todayButton == null)
            {
                this.todayButton = new Button { Text = SfSchedulerResources.GetLocalizedString("Today") };
                this.todayButton.Clicked += (s, e) => this.headerInfo.MoveToToday();
                this.Insert(0, this.todayButton);
            }
            else if (!this.headerInfo.ShowTodayButton)
            {
                // Turning the setting off removes the button and forgets it.
                this.RemoveTodayIconButton();
            }
        }

        internal void RemoveTodayIconButton()
        {
            if (this.todayButton != null)
            {
                this.Remove(this.todayButton);
                this.todayButton = null;
            }
        }

        internal void UpdateResponsiveView()
        {
            this.InvalidateMeasure();
        }

        internal void InvalidateHeaderAllowedViews()
        {
            this.InvalidateMeasure();
        }

        internal void UpdateComboBox()
        {
            this.UpdateAllowedViews();
        }

        internal void UpdateDropDownButtonBackground(Color? backgroundColor)
        {
            this.BackgroundColor = backgroundColor;
        }

        internal void UpdateAllowedViewLayoutInteraction(bool isBusy)
        {
            this.InputTransparent = isBusy;
        }

        internal void UpdateStyle()
        {
            // Only Button children get the text colour.
            foreach (var child in this.Children.OfType<Button>())
            {
                child.TextColor = this.headerInfo.HeaderView.TextStyle.TextColor;
            }
        }

        internal View? GetNextFocusableButton(View? currentButton, bool isPrevious)
        {
            var buttons = this.Children.OfType<View>().ToList();
            // A view not among the children gives -1, so moving forward lands on the first one.
            int index = currentButton == null ? -1 : buttons.IndexOf(currentButton);
            int next = isPrevious ? index - 1 : index + 1;
            // Past either end null is returned, moving focus out of the group.
            return next >= 0 && next < buttons.Count ? buttons[next] : null;
        }

        public void Dispose()
        {
            this.Clear();
        }
    }

    /// <summary>
    /// One week of the agenda view: a month header when a month starts in it, the week's header, then each date's
    /// appointments in rows (a "no events" row for an empty date).
    /// </summary>
    internal class AgendaWeekViewLayout : SfView, ITapGestureListener
    {
        /// <summary>
        /// Height of each appointment row, and of the single row of an empty date.
        /// </summary>
        const double ItemHeight = 50;
        /// <summary>
        /// Height of the week's date range header.
        /// </summary>
        const double WeekHeaderHeight = 30;
        readonly IAgendaViewInfo agendaInfo;
        /// <summary>
        /// True when the week opens a month, putting a month header on top.
        /// </summary>
        readonly bool isMonthStart;
        /// <summary>
        /// True when a month starts inside the week, putting a month header before its 1st.
        /// </summary>
        readonly bool isMonthChange;
        List<SchedulerAppointment> appointments;
        DateTime displayDate;

        internal AgendaWeekViewLayout(DateTime startDate, DateTime endDate, DateTime viewStartDate, DateTime viewEndDate, DateTime displayDate, IAgendaViewInfo agendaInfo, List<SchedulerAppointment> appointments, bool isMonthStart, bool isMonthChange, bool isDesktopUI, IAgendaScrollYPosition scrollTo)
        {
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.ViewStartDate = viewStartDate;
            this.ViewEndDate = viewEndDate;
            this.displayDate = displayDate;
            this.agendaInfo = agendaInfo;
            this.appointments = appointments ?? new List<SchedulerAppointment>();
            this.isMonthStart = isMonthStart;
            this.isMonthChange = isMonthChange;
            // Drawn over the content, so the canvas rows are not hidden by child views.
            this.DrawingOrder = DrawingOrder.AboveContent;
            // The layout handles its own taps through OnTap.
            this.AddGestureListener(this);
        }

        double MonthHeaderHeight => this.agendaInfo.AgendaView.MonthHeaderSettings.Height;

        internal DateTime StartDate { get; }

        internal DateTime EndDate { get; }

        internal DateTime ViewStartDate { get; private set; }

        internal DateTime ViewEndDate { get; private set; }

        /// <summary>
        /// Top of the header of the month the week ends in: 0 when the week starts a month, after the dates of the
        /// start month when the week crosses into a new month, and past the week when it stays in one month.
        /// </summary>
        internal double MonthHeaderPosition
        {
            get
            {
                if (this.isMonthStart)
                {
                    return 0;
                }

                if (!this.isMonthChange)
                {
                    return this.GetHeight();
                }

                // The last day before the month EndDate is in; measuring from ViewStartDate to it
                // gives the week header plus those dates' rows, for example 30 + 50 + 100 + 50 =
                // 230 for three dates where one holds two appointments.
                var lastOfStartMonth = new DateTime(this.EndDate.Year, this.EndDate.Month, 1).AddDays(-1);
                return this.GetHeight(this.ViewStartDate, lastOfStartMonth);
            }
        }

        internal List<SchedulerAppointment> GetAppointments()
        {
            return this.appointments;
        }

        internal void UpdateAppointments(List<SchedulerAppointment> appointments, DateTime? viewStartDate = null, DateTime? viewEndDate = null)
        {
            this.appointments = appointments ?? new List<SchedulerAppointment>();
            this.ViewStartDate = viewStartDate ?? this.ViewStartDate;
            this.ViewEndDate = viewEndDate ?? this.ViewEndDate;
            this.InvalidateMeasure();
            this.InvalidateDrawable();
        }

        List<SchedulerAppointment> GetDateAppointments(DateTime date)
        {
            // An appointment is listed on every date from its start date to its end date; the list
            // is rebuilt on each call.
            return AppointmentHelper.GetOrderedAppointments(this.appointments.Where(a => a.ActualStartTime.Date <= date && a.ActualEndTime.Date >= date)).ToList();
        }

        /// <summary>
        /// Height of the dates from start to end: a header per week (and month start, or the 1st of a month the week
        /// crosses into), a row per appointment (one for empty days).
        /// </summary>
        internal double GetHeight(DateTime? from = null, DateTime? to = null)
        {
            DateTime start = (from ?? this.ViewStartDate).Date;
            DateTime end = (to ?? this.ViewEndDate).Date;
            // The top month header is counted only when measuring from the view's start, so
            // partial heights from a given date leave it out.
            double height = (this.isMonthStart && from == null ? this.MonthHeaderHeight : 0) + WeekHeaderHeight;
            for (DateTime date = start; date <= end; date = date.AddDays(1))
            {
                // Each date adds its rows, at least one, plus a month header on the 1st of a
                // crossed-into month: two appointments give 100, none gives 50.
                height += (this.isMonthChange && date.Day == 1 ? this.MonthHeaderHeight : 0) + (Math.Max(this.GetDateAppointments(date).Count, 1) * ItemHeight);
            }

            return height;
        }

        internal bool UpdateDisplayDate(DateTime date)
        {
            this.displayDate = date;
            // True when the date falls within the week's StartDate to EndDate.
            return date.Date >= this.StartDate.Date && date.Date <= this.EndDate.Date;
        }

        internal void UpdateTodayStyle()
        {
            this.InvalidateDrawable();
        }

        internal void UpdateAgendaWeekViewLayout()
        {
            this.InvalidateMeasure();
            this.InvalidateDrawable();
        }

        internal void InvalidateAppointmentDrawable(SchedulerAppointment appointment, bool isNeedToDraw)
        {
            // Only a week holding the appointment is redrawn.
            if (isNeedToDraw && this.appointments.Contains(appointment))
            {
                this.InvalidateDrawable();
            }
        }

        internal void UpdateAppointmentID(SchedulerAppointment appointment, object? oldValue, string propertyName)
        {
            this.InvalidateDrawable();
        }

        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // An unbounded width measures as 0; the height is the full computed height.
            return new Size(double.IsFinite(widthConstraint) ? widthConstraint : 0, this.GetHeight());
        }

        /// <summary>
        /// A tap on a date's day header (its leading 64) or on one of its appointments raises the scheduler's tap.
        /// </summary>
        void ITapGestureListener.OnTap(TapEventArgs e)
        {
            // The position walk follows OnDraw: optional month header, week header, then per date
            // an optional month header and its rows.
            double y = (this.isMonthStart ? this.MonthHeaderHeight : 0) + WeekHeaderHeight;
            for (DateTime date = this.ViewStartDate.Date; date <= this.ViewEndDate.Date; date = date.AddDays(1))
            {
                y += this.isMonthChange && date.Day == 1 ? this.MonthHeaderHeight : 0;
                var dateAppointments = this.GetDateAppointments(date);
                // Row within the current date's band; taps above it give a negative row and are
                // never matched.
                int row = (int)Math.Floor((e.TapPoint.Y - y) / ItemHeight);
                if (row >= 0 && row < Math.Max(dateAppointments.Count, 1))
                {
                    // The first 64 units are the day label column, so a tap there counts as the
                    // date's header.
                    if (e.TapPoint.X < 64)
                    {
                        this.agendaInfo.TriggerSchedulerInteractionEvent(true, e.TapCount, date, SchedulerElement.ViewHeader, null, true);
                    }
                    else if (row < dateAppointments.Count)
                    {
                        this.agendaInfo.TriggerSchedulerInteractionEvent(true, e.TapCount, date, SchedulerElement.Appointment, new List<object> { dateAppointments[row] });
                    }

                    // Only the first date whose band holds the tap is handled.
                    return;
                }

                y += Math.Max(dateAppointments.Count, 1) * ItemHeight;
            }
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            var agendaView = this.agendaInfo.AgendaView;
            double y = 0;
            if (this.isMonthStart)
            {
                // The top month header shows the week start's month in the month header format.
                SchedulerViewHelper.DrawText(canvas, this.StartDate.ToString(agendaView.MonthHeaderSettings.DateFormat), agendaView.MonthHeaderSettings.TextStyle, new Rect(0, y, dirtyRect.Width, this.MonthHeaderHeight), HorizontalAlignment.Left, VerticalAlignment.Center);
                y += this.MonthHeaderHeight;
            }

            // The week header shows the week's first and last dates, for example "Mar 03 - Mar
            // 09".
            SchedulerViewHelper.DrawText(canvas, this.StartDate.ToString("MMM dd") + " - " + this.EndDate.ToString("MMM dd"), agendaView.WeekHeaderSettings.TextStyle, new Rect(0, y, dirtyRect.Width, WeekHeaderHeight), HorizontalAlignment.Left, VerticalAlignment.Center);
            y += WeekHeaderHeight;
            var textStyle = AppointmentsViewHelper.GetAppointmentTextStyle(this.agendaInfo.AppointmentTextStyle, this.agendaInfo.AppointmentTextStyle.FontSize, false);
            for (DateTime date = this.ViewStartDate.Date; date <= this.ViewEndDate.Date; date = date.AddDays(1))
            {
                if (this.isMonthChange && date.Day == 1)
                {
                    SchedulerViewHelper.DrawText(canvas, date.ToString(agendaView.MonthHeaderSettings.DateFormat), agendaView.MonthHeaderSettings.TextStyle, new Rect(0, y, dirtyRect.Width, this.MonthHeaderHeight), HorizontalAlignment.Left, VerticalAlignment.Center);
                    y += this.MonthHeaderHeight;
                }

                var dateAppointments = this.GetDateAppointments(date);
                // The date label sits in a 60-wide column at the top of its first row.
                SchedulerViewHelper.DrawText(canvas, date.ToString("ddd dd"), agendaView.DayHeaderSettings.DateTextStyle, new Rect(0, y, 60, ItemHeight), HorizontalAlignment.Center, VerticalAlignment.Center);
                if (dateAppointments.Count == 0)
                {
                    // The localized "NoEvents" text, "No Events" by default, fills the row beside
                    // the label.
                    SchedulerViewHelper.DrawText(canvas, SfSchedulerResources.GetLocalizedString("NoEvents"), agendaView.NoEventsTextStyle, new Rect(64, y, dirtyRect.Width - 64, ItemHeight), HorizontalAlignment.Left, VerticalAlignment.Center);
                    y += ItemHeight;
                    continue;
                }

                foreach (var appointment in dateAppointments)
                {
                    // Each appointment card starts at x 64 and leaves 4 on the right, with 2 above
                    // and below, drawn with 4 radius corners.
                    var rect = new Rect(64, y + 2, Math.Max(0, dirtyRect.Width - 68), ItemHeight - 4);
                    canvas.FillColor = SchedulerViewHelper.BrushToColorConverter(appointment.Background);
                    canvas.FillRoundedRectangle(rect, 4d);
                    textStyle.TextColor = AppointmentHelper.GetAppointmentForeground(appointment.Background, appointment.TextColor);
                    SchedulerViewHelper.DrawText(canvas, appointment.Subject, textStyle, new Rect(rect.X + 4, rect.Y, rect.Width - 8, rect.Height), HorizontalAlignment.Left, VerticalAlignment.Center);
                    y += ItemHeight;
                }
            }
        }
    }
}
