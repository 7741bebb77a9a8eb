/*
 * Shows one page of a horizontal timeline. A TimelineViewLayout child draws the slots, and this
 * control works out the appointment pieces and hands them to that child. Most scheduler
 * notifications are passed straight to the child. Those that change the appointments, the slot
 * count, the header height or the fitted width lay the pieces out again through
 * GetAppointmentViewInfos. Horizontal scrolling shifts the child left by a scroll offset, which
 * ShowFromScrollOffset keeps within the timeline's end. Drag and resize points arrive in the
 * child's timeline coordinates and are turned into dates with the same slot width used for layout.
 */
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// One page of the timeline views: the timeline layout (slots left to right) and the appointment pieces laid
    /// out along it, one row per overlapping appointment.
    /// </summary>
    internal class TimelineViewControl : SchedulerLayout, INotifySchedulerLayout, INotifyTimeSlotLayout, ITimelineScrollTo
    {
        /// <summary>
        /// Created once in the constructor as the first child; it does the drawing, selection and
        /// interaction for the page.
        /// </summary>
        readonly TimelineViewLayout timelineViewLayout;
        List<DateTime> disabledDates;
        /// <summary>
        /// Appointments that feed GetAppointmentViewInfos; UpdateVisibleAppointments replaces this
        /// list and swaps null for an empty list, so it is never null.
        /// </summary>
        List<SchedulerAppointment> visibleAppointments = new List<SchedulerAppointment>();
        /// <summary>
        /// Slots per visible day, recomputed by UpdateTimeSlotCount; both the x position maths and
        /// the timeline widths depend on it.
        /// </summary>
        int timeSlotCount;
        /// <summary>
        /// Distance in timeline points from the timeline's left edge to the page's left edge,
        /// measured left to right and never negative.
        /// </summary>
        double scrollOffset;
        /// <summary>
        /// Direction the current offset was made for; arrange mirrors the offset whenever this
        /// differs from the current layout direction.
        /// </summary>
        bool isRTLScrollOffset;
        /// <summary>
        /// Page width at which the pieces were last laid out when slots are fitted to the width, so
        /// arrange can tell when that width has changed.
        /// </summary>
        double appointmentsWidth;

        internal TimelineViewControl(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, List<DateTime> disabledDates, DateTime? selectedDate, bool isCurrentView)
        {
            this.SchedulerViewInfo = schedulerViewInfo;
            this.VisibleDates = visibleDates;
            this.disabledDates = disabledDates;
            // Worked out before the child layout is built, because its constructor takes the
            // count.
            this.timeSlotCount = SchedulerViewHelper.GetHorizontalLinesCount(schedulerViewInfo.TimelineView, schedulerViewInfo.View);
            this.timelineViewLayout = new TimelineViewLayout(schedulerViewInfo, visibleDates, disabledDates, selectedDate, this.timeSlotCount, this, isCurrentView);
            this.Add(this.timelineViewLayout);
            // The child is wider than the page and shifted left by the offset, so clipping hides
            // whatever falls outside the page.
            this.ClipToBounds = true;
        }

        public List<DateTime> VisibleDates { get; private set; }

        public ISchedulerViewInfo SchedulerViewInfo { get; }

        bool IsTimelineMonth => this.SchedulerViewInfo.View == SchedulerView.TimelineMonth;

        /// <summary>
        /// Math.Max keeps the total slot count at least 1 when there are no visible dates.
        /// </summary>
        double SlotWidth => SchedulerViewHelper.GetTimeIntervalSize(this.SchedulerViewInfo.TimelineView.TimeIntervalWidth, this.SchedulerViewInfo.View, this.Width, this.timeSlotCount * Math.Max(1, this.VisibleDates.Count));

        double TotalWidth => SchedulerViewHelper.GetTimelineTotalWidth(this.SchedulerViewInfo, this.Width, this.timeSlotCount, this.VisibleDates.Count);

        /// <summary>
        /// X position of a date and time along the timeline; in a month timeline the edge of its day cell (the cell's
        /// far edge for an end time).
        /// </summary>
        double GetXPosition(DateTime dateTime, bool isMaxDate = false)
        {
            // Matches on the calendar day only, so any time on a visible day finds that day's
            // index.
            int dayIndex = this.VisibleDates.FindIndex(d => d.Date == dateTime.Date);
            if (dayIndex == -1)
            {
                // Times outside the page pin to its start (0) or its end (TotalWidth); callers
                // must make sure VisibleDates is not empty.
                return dateTime.Date < this.VisibleDates[0].Date ? 0 : this.TotalWidth;
            }

            if (this.IsTimelineMonth)
            {
                return SchedulerViewHelper.FindDateTimeHorizontalPosition((float)this.SlotWidth, dateTime, dayIndex, this.SchedulerViewInfo.TimelineView, true, isMaxDate);
            }

            var settings = this.SchedulerViewInfo.TimelineView;
            // Minutes past the start hour, clamped to the visible hours. Example: start hour 9 and
            // 10:30 give 90 minutes; with a 30-minute interval that is 3 slots, and on day index 1
            // with 16 slots per day the x is (16 + 3) × SlotWidth.
            double minutes = Math.Clamp(dateTime.TimeOfDay.TotalMinutes - (settings.StartHour * 60), 0, SchedulerViewHelper.GetVisibleDuration(settings) * 60);
            return ((dayIndex * this.timeSlotCount) + (minutes / SchedulerViewHelper.GetTimeInterval(settings))) * this.SlotWidth;
        }

        /// <summary>
        /// The appointment pieces of the page: each from its start to end time, in the first row free for its span.
        /// </summary>
        internal List<AppointmentViewInfo> GetAppointmentViewInfos()
        {
            var infos = new List<AppointmentViewInfo>();
            // An empty page returns no pieces before any VisibleDates[0] or [^1] lookup.
            if (this.VisibleDates.Count == 0)
            {
                return infos;
            }

            double height = SchedulerViewHelper.GetTimelineAppointmentHeight(this.SchedulerViewInfo.TimelineView.AppointmentHeight, this.SchedulerViewInfo.View);
            double top = SchedulerViewHelper.GetTimelineHeaderLayoutHeight(this.SchedulerViewInfo);
            // For each row, the right end of the last piece placed in it; rows are filled
            // first-fit.
            var rowEnds = new List<double>();
            // With resources, the appointments of a resource's id are laid out in its row, below the rows before it
            // (one with two ids in both rows).
            var resources = ResourceViewHelper.CanShowResourceView(this.SchedulerViewInfo) ? this.SchedulerViewInfo.SchedulerResources : null;
            // The first-fit rows below depend on the order of this list.
            var appointments = AppointmentHelper.GetOrderedAppointments(this.visibleAppointments);
            double headerHeight = top;
            int rowsResourceIndex = -1;
            // Yields each appointment with resource index -1, or, with resources, once for every
            // resource whose id it contains, grouped resource by resource. An appointment with
            // null ResourceIds is left out when resources are shown.
            foreach (var (appointment, resourceIndex) in resources == null ? appointments.Select(a => (a, -1)) : resources.SelectMany((r, i) => appointments.Where(a => a.ResourceIds?.Contains(r.Id) == true).Select(a => (a, i))))
            {
                // Without resources the index stays -1, which equals the starting value, so this
                // block never runs and resources! is never reached.
                if (resourceIndex != rowsResourceIndex)
                {
                    // Each resource starts its own rows below the header and the rows above it.
                    // Example: a header of 50 and two earlier rows of 60 give a top of 170 for
                    // index 2.
                    top = headerHeight + resources!.Take(resourceIndex).Sum(r => ResourceViewHelper.GetResourceRowHeight(this.SchedulerViewInfo, r));
                    rowEnds.Clear();
                    rowsResourceIndex = resourceIndex;
                }

                // A piece that starts before the page is drawn from the page's first date.
                double start = this.GetXPosition(appointment.ActualStartTime < this.VisibleDates[0] ? this.VisibleDates[0] : appointment.ActualStartTime);
                // All-day appointments, and those ending after the page, end at the last tick of
                // their end day or of the page's last day; isMaxDate makes a month cell use its
                // far edge.
                double end = appointment.IsAllDay || appointment.ActualEndTime.Date > this.VisibleDates[^1].Date
                    ? this.GetXPosition(appointment.ActualEndTime.Date > this.VisibleDates[^1].Date ? this.VisibleDates[^1].Date.AddDays(1).AddTicks(-1) : appointment.ActualEndTime.Date.AddDays(1).AddTicks(-1), true)
                    : this.GetXPosition(appointment.ActualEndTime, true);
                // Guarantees a width of at least 2, so a zero-length appointment is still visible
                // and still blocks its row for a piece starting at the same x.
                end = Math.Max(end, start + 2);
                // Pieces that only touch can share a row. Example: rowEnds [300, 120] and start
                // 120 pick row 1.
                int row = rowEnds.FindIndex(e => e <= start);
                if (row == -1)
                {
                    rowEnds.Add(end);
                    row = rowEnds.Count - 1;
                }
                else
                {
                    rowEnds[row] = end;
                }

                // In right-to-left layout the span is mirrored across the whole timeline width.
                double x = this.SchedulerViewInfo.IsRTLLayout ? this.TotalWidth - end : start;
                infos.Add(new AppointmentViewInfo(appointment, 0, 0, row, 0) { Position = row, AppointmentViewRect = new Rect(x, top + (row * height), end - start, height) });
            }

            return infos;
        }

        internal void AddAppointmentResizingView(AppointmentResizeView appointmentResizeView, bool isAllDay, AppointmentResizeRectangle appointmentResizeRectangle)
        {
            this.timelineViewLayout.AddAppointmentResizeView(appointmentResizeView, appointmentResizeRectangle);
        }

        internal void AddAppointmentResizeIndicatorView(AppointmentResizeIndicatorView appointmentResizeIndicatorView)
        {
            // The check keeps the indicator from being added as a second child.
            if (!this.Contains(appointmentResizeIndicatorView))
            {
                this.Add(appointmentResizeIndicatorView);
            }
        }

        internal void RemoveAppointmentResizeIndicatorView()
        {
            // ToList copies the children first, because removing views while enumerating Children
            // directly would change the collection mid-loop.
            foreach (var view in this.Children.OfType<AppointmentResizeIndicatorView>().ToList())
            {
                this.Remove(view);
            }
        }

        internal void InvalidateLayoutMeasure()
        {
            this.timelineViewLayout.InvalidateLayoutMeasure();
            // Invalidates both levels, because this control's measure sizes the child from the
            // viewport.
            this.InvalidateMeasure();
        }

        /// <summary>
        /// A vertical scroll of the timeline scrolls the resource rows.
        /// </summary>
        void IScrollYPosition.ScrollTo(double yPosition, double nodeHeight)
        {
            // Only resource rows scroll vertically, so the y position goes to the scheduler's
            // resource scroll.
            this.SchedulerViewInfo.UpdateResourceScrollChange(yPosition, false);
        }

        void ITimelineScrollTo.ScrollTo(Rect bounds)
        {
            // A negative x is treated as the timeline's start.
            this.scrollOffset = Math.Max(0, bounds.X);
            this.ShowFromScrollOffset();
        }

        /// <summary>
        /// Shows the timeline from the scroll offset at the page's left edge (the layout's own points stay those of the
        /// timeline), its drawn pages laid out again around it when it moved.
        /// </summary>
        void ShowFromScrollOffset()
        {
            // Once the page's width is known the offset stays within the timeline's end (a scroll or a late date fills the
            // page to its right edge).
            if (this.Width > 0)
            {
                // Example: with a total width of 2400 and a page of 800, the offset is capped at
                // 1600. Before the width is known, arrange applies this cap later.
                this.scrollOffset = Math.Min(this.scrollOffset, Math.Max(0, this.TotalWidth - this.Width));
            }

            // The child gets the offset even when the translation stays the same.
            this.timelineViewLayout.UpdateScrollOffset(this.scrollOffset);
            // Re-measures only when the translation actually changes, so repeated calls with the
            // same offset cost nothing.
            if (this.timelineViewLayout.TranslationX != -this.scrollOffset)
            {
                this.timelineViewLayout.TranslationX = -this.scrollOffset;
                this.timelineViewLayout.InvalidateLayoutMeasure();
            }
        }

        public void UpdateVisibleDatesChange(List<DateTime> visibleDates, bool isCurrentView = false)
        {
            // Stored before forwarding, so later x positions and date lookups use the new dates.
            this.VisibleDates = visibleDates;
            this.timelineViewLayout.UpdateVisibleDatesChange(visibleDates, isCurrentView);
        }

        public void UpdateDisabledDatesChange(List<DateTime> disabledDates, bool isCurrentView = false)
        {
            this.disabledDates = disabledDates;
            this.timelineViewLayout.UpdateDisabledDatesChange(disabledDates);
        }

        void INotifySchedulerLayout.UpdateVisibleAppointments(List<SchedulerAppointment> appointments, bool isCurrentView)
        {
            this.visibleAppointments = appointments ?? new List<SchedulerAppointment>();
            // Pieces are worked out from the new list straight away and replace those in the
            // child.
            this.timelineViewLayout.UpdateVisibleAppointments(this.GetAppointmentViewInfos());
        }

        bool INotifySchedulerLayout.UpdateSelection(DateTime? selectedDate, SchedulerAppointment? appointment, SchedulerResource? selectedResource)
        {
            if (appointment != null)
            {
                // An appointment selection wins over a date selection; the child reports whether
                // it applied.
                return this.timelineViewLayout.UpdateAppointmentSelection(appointment, selectedResource);
            }

            this.timelineViewLayout.UpdateSelection(selectedDate);
            // Reports success only when a date is being selected.
            return selectedDate != null;
        }

        void INotifySchedulerLayout.UpdateSelection(Point tapPoint, bool isTapped, int tapCount, bool isAllday, bool showContextMenu)
        {
            // The child always gets false for the all-day flag.
            this.timelineViewLayout.OnInteractionEvent(tapPoint, isTapped, tapCount, false, showContextMenu);
        }

        void INotifySchedulerLayout.UpdateTodayTimer()
        {
            this.timelineViewLayout.UpdateTodayTimer();
        }

        void INotifySchedulerLayout.UpdateViewHeader(bool isHeightChange, bool isCurrentView)
        {
            this.timelineViewLayout.InvalidateLayoutMeasure();
            if (isHeightChange)
            {
                // Piece tops start below the header, so a change in header height moves every
                // piece.
                this.timelineViewLayout.UpdateVisibleAppointments(this.GetAppointmentViewInfos());
            }
        }

        void INotifySchedulerLayout.InvalidateAppointmentsDraw()
        {
            this.timelineViewLayout.InvalidateAppointmentsDraw();
        }

        void INotifySchedulerLayout.InvalidateDrawView(string? propertyName)
        {
            this.timelineViewLayout.InvalidateDrawView();
        }

        void INotifySchedulerLayout.InvalidateLayout()
        {
            this.timelineViewLayout.InvalidateLayout();
        }

        void INotifySchedulerLayout.UpdateTodayStyleChange()
        {
            this.timelineViewLayout.InvalidateTimeSlotDraw();
        }

        void INotifySchedulerLayout.UpdateLayoutInteraction(bool showBusyIndicator)
        {
            // While the busy indicator shows, input passes through this control.
            this.InputTransparent = showBusyIndicator;
        }

        void INotifySchedulerLayout.RemoveAppointmentResizingView()
        {
            this.timelineViewLayout.RemoveAppointmentView();
        }

        void INotifySchedulerLayout.OnKeyDown(KeyEventArgs args, DateTime oldSelectedDate, bool isAfterSwipe, SchedulerResource? schedulerResource)
        {
            double interval = SchedulerViewHelper.GetTimeInterval(this.SchedulerViewInfo.TimelineView);
            var (date, _) = KeyNavigationHelper.GetDaysKeyNavigationDate(this.SchedulerViewInfo, args, oldSelectedDate, interval, this.VisibleDates, schedulerResource);
            // A key-navigated date outside this page leaves the selection unchanged here.
            if (date != null && this.VisibleDates.Any(d => d.Date == date.Value.Date))
            {
                this.timelineViewLayout.UpdateSelection(date);
            }
        }

        void INotifySchedulerLayout.UpdateScrollOnDrag(AutoScrollPosition autoScrollPosition)
        {
            this.ScrollBy(autoScrollPosition);
        }

        void INotifySchedulerLayout.UpdateScrollOnResizing(AutoScrollPosition autoScrollPosition)
        {
            this.ScrollBy(autoScrollPosition);
        }

        void ScrollBy(AutoScrollPosition autoScrollPosition)
        {
            // Moves one slot per call. Example: a slot of 100 and an offset of 50 scrolling left
            // give max(0, −50) = 0.
            double step = autoScrollPosition == AutoScrollPosition.Left ? -this.SlotWidth : autoScrollPosition == AutoScrollPosition.Right ? this.SlotWidth : 0;
            this.scrollOffset = Math.Max(0, this.scrollOffset + step);
            this.ShowFromScrollOffset();
        }

        /// <summary>
        /// The time (and resource) at the dragged appointment's new start edge (its right edge right to left).
        /// </summary>
        (DateTime dateTime, SchedulerResource resource) INotifySchedulerLayout.GetPositionToDateTime(Rect appViewRect, Point dragStartPoint, Point draggingPoint)
        {
            // Released past the timeline's end (its left right to left), the edge is kept within its last slot.
            double x = draggingPoint.X - (dragStartPoint.X - appViewRect.X);
            // Subtracting the grab offset gives the piece's new left edge. Right to left, its
            // right edge is kept at least 1; left to right, the x is kept at most TotalWidth − 1.
            x = this.SchedulerViewInfo.IsRTLLayout ? Math.Max(x + appViewRect.Width, 1) : Math.Min(x, this.TotalWidth - 1);
            DateTime? time = this.GetDateTime(x);
            var resource = ResourceViewHelper.GetSelectedResource(this.SchedulerViewInfo, draggingPoint.Y, this.Height);
            // A position that maps to no time falls back to the page's first date; the resource is
            // passed on as returned, null included.
            return (time ?? this.VisibleDates[0], resource!);
        }

        DateTime? INotifySchedulerLayout.GetResizePositionToDateTime(Point resizingPoint)
        {
            return this.GetDateTime(resizingPoint.X);
        }

        DateTime? GetDateTime(double x)
        {
            // Clamps x to 0 and uses the same slot width as the piece layout, so dates map back to
            // the positions they were drawn at.
            return SelectionHelper.GetTimelineSelectedDateTime(Math.Max(0, x), 0, this.SchedulerViewInfo.TimelineView, this.timeSlotCount, this.VisibleDates, this.SlotWidth, this.SchedulerViewInfo.IsRTLLayout, this.IsTimelineMonth, this.timelineViewLayout.GetVisibleTimeRegions(), null);
        }

        AutoScrollPosition INotifySchedulerLayout.GetAutoScrollPosition(AppointmentViewInfo appViewInfo, Point dragStartPoint, Point draggingPoint)
        {
            // A drag not yet moved past its threshold has no dragging point (zero) and scrolls nothing.
            return draggingPoint == Point.Zero ? AutoScrollPosition.None : this.GetAutoScrollPosition(draggingPoint);
        }

        AutoScrollPosition INotifySchedulerLayout.GetAutoScrollPositionResize(AppointmentViewInfo appViewInfo, Point resizingPoint)
        {
            return this.GetAutoScrollPosition(resizingPoint);
        }

        /// <summary>
        /// Scrolls when the layout's point (the timeline's) is near the edge of the page, which shows the timeline from
        /// the scroll offset.
        /// </summary>
        AutoScrollPosition GetAutoScrollPosition(Point point)
        {
            // Width of the band, in points, at each page edge that triggers auto-scroll.
            const double edge = 20;
            // Turns a timeline x into a page x. Example: an offset of 400, a page of 800 and a
            // point at 1190 give 790, which is more than 780, so the result is Right.
            double x = point.X - this.scrollOffset;
            if (x < edge)
            {
                return AutoScrollPosition.Left;
            }

            return x > this.Width - edge ? AutoScrollPosition.Right : AutoScrollPosition.None;
        }

        void INotifySchedulerLayout.UpdateSemanticsNodes(bool isCurrentView)
        {
            this.timelineViewLayout.UpdateSemanticsNodes(isCurrentView);
        }

        void INotifyTimeSlotLayout.UpdateCurrentTimeIndicator()
        {
            this.timelineViewLayout.UpdateCurrentTimeIndicator();
        }

        void INotifyTimeSlotLayout.UpdateTimeSlotCount(bool isViewChange)
        {
            // A new count changes slot widths and x positions, so the pieces are laid out again
            // after the child is told.
            this.timeSlotCount = SchedulerViewHelper.GetHorizontalLinesCount(this.SchedulerViewInfo.TimelineView, this.SchedulerViewInfo.View);
            this.timelineViewLayout.UpdateTimeSlotCount(this.timeSlotCount, isViewChange);
            this.timelineViewLayout.UpdateVisibleAppointments(this.GetAppointmentViewInfos());
        }

        void INotifyTimeSlotLayout.UpdateTimeRegions()
        {
            this.timelineViewLayout.UpdateTimeRegions();
        }

        /// <summary>
        /// Scrolls to the display date's time (or the given offset).
        /// </summary>
        void INotifyTimeSlotLayout.UpdateScrollPosition(DateTime? displayDate, double? scrollOffset, double? timelineVerticalOffset)
        {
            // An explicit offset wins; otherwise the display date's x is used, or 0 when the page
            // has no dates.
            this.scrollOffset = scrollOffset ?? (displayDate != null && this.VisibleDates.Count > 0 ? this.GetXPosition(displayDate.Value) : 0);
            // The offset is made left to right; right to left it is mirrored at arrange, where the width is known.
            this.isRTLScrollOffset = false;
            this.ShowFromScrollOffset();
        }

        void INotifyTimeSlotLayout.UpdateScrollOrientation()
        {
            this.timelineViewLayout.InvalidateLayoutMeasure();
        }

        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            // With no width limit the control asks for the whole timeline's width.
            double width = double.IsFinite(widthConstraint) ? widthConstraint : this.TotalWidth;
            double height = double.IsFinite(heightConstraint) ? heightConstraint : 0;
            // The child gets its viewport size before it is measured.
            this.timelineViewLayout.UpdateViewPortSize(new Size(width, height));
            ((IView)this.timelineViewLayout).Measure(width, height);
            return new Size(width, height);
        }

        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            // An offset made for the other direction is mirrored (the page shows the same span), and one set before
            // the width was known is kept within the timeline's end now.
            if (this.Width > 0 && this.isRTLScrollOffset != this.SchedulerViewInfo.IsRTLLayout)
            {
                // Shows the same span from the other side. Example: a total of 2400, a width of
                // 800 and an offset of 300 become 1300.
                this.scrollOffset = Math.Max(0, this.TotalWidth - this.scrollOffset - this.Width);
                this.isRTLScrollOffset = this.SchedulerViewInfo.IsRTLLayout;
                this.ShowFromScrollOffset();
            }
            else if (this.scrollOffset > Math.Max(0, this.TotalWidth - this.Width))
            {
                // Caps an offset set before the width was known.
                this.ShowFromScrollOffset();
            }

            // Slots fitted to the width lay the pieces out again when the width is first known or changes.
            if (this.SchedulerViewInfo.TimelineView.TimeIntervalWidth == -1 && this.Width != this.appointmentsWidth)
            {
                // Recorded first, so only a further change in width triggers another layout of the
                // pieces.
                this.appointmentsWidth = this.Width;
                this.timelineViewLayout.UpdateVisibleAppointments(this.GetAppointmentViewInfos());
            }

            ((IView)this.timelineViewLayout).Arrange(new Rect(bounds.X, bounds.Y, Math.Max(bounds.Width, this.TotalWidth), bounds.Height));
            // Resize indicators sit in page coordinates, not shifted by the offset.
            foreach (var view in this.Children.OfType<AppointmentResizeIndicatorView>())
            {
                ((IView)view).Arrange(bounds);
            }

            // Reports the page size even though the child is arranged at the full timeline width.
            return bounds.Size;
        }
    }
}
