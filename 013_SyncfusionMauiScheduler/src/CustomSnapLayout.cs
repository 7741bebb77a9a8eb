/*
 * Shows three scheduler views as a carousel. The child at CurrentChildIndex is on screen, and its
 * two neighbours hold the date ranges before and after it. A swipe, a Navigate call or a key press
 * slides or fades to a neighbour, then refills the slot that has become the far side. Three date
 * lists stay bound to child slots 0, 1 and 2, and visibleDates points at the current slot's list;
 * GetNextViewVisibleDate and GetVisibleDateForView map a slot to its list. Most update methods
 * pass a settings change to the children through the INotify layout interfaces, then reapply
 * selection or reload appointments. Two timers, reached through a proxy that holds the layout
 * weakly, move the current time indicator every minute and refresh today's highlight at day
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// The layout is its own pan listener, registered only while EnableSwipeNavigation is on, and
    /// it reports the pans it receives as handled.
    /// </summary>
    internal class CustomSnapLayout : SnapLayout, IPanGestureListener
    {
        #region init
        /// <summary>
        /// When previousView is given, it becomes currentSchedulerView instead of the scheduler's
        /// View, so a later view change can report the view being left. No children are created
        /// here; LayoutMeasure builds them on its first pass, when Children is empty.
        /// </summary>
        internal CustomSnapLayout(IScheduler schedulerInfo, SchedulerView? previousView = null)
        {
            // Flow direction is pinned to left-to-right so the x offsets computed in
            // LayoutArrangeChildren are not mirrored. Right-to-left order comes instead from
            // swapping the previous and next date ranges in UpdateVisibleDates.
            this.FlowDirection = Microsoft.Maui.FlowDirection.LeftToRight;
            this.schedulerInfo = schedulerInfo;
            // The proxy must exist before InitializeTimeIndicatorTimer runs, because that method
            // starts the today timer and subscribes the proxy's handler at once.
            this.proxy = new SfCustomSnapLayoutProxy(this);
            this.currentSchedulerView = previousView == null ? schedulerInfo.View : (SchedulerView)previousView;
            this.InitializeTimeIndicatorTimer();
            // Slot 1 starts as the on-screen child, with slot 2 arranged after it and slot 0
            // before it.
            this.CurrentChildIndex = 1;
            this.Position = 0;
            this.IsClippedToBounds = true;

            if (this.schedulerInfo.EnableSwipeNavigation)
            {
                this.AddGestureListener(this);
            }

            // Both the days and timeline region sets are refreshed for the scheduler time zone up
            // front, since either can be shown after a view change.
            TimeRegionHelper.UpdateTimeRegions(this.schedulerInfo.TimeZone, this.schedulerInfo.DaysView.TimeRegions);
            TimeRegionHelper.UpdateTimeRegions(this.schedulerInfo.TimeZone, this.schedulerInfo.TimelineView.TimeRegions);
            // Size changes recompute resource row heights or the timeline layout. Dispose and
            // OnHandlerChanged remove this handler again.
            this.SizeChanged += OnCustomSnapLayoutSizeChanged;
        }
        #endregion

        #region field
        /// <summary>
        /// Index, 0 to 2, of the child shown on screen. The child at (CurrentChildIndex + 1) % 3 is
        /// arranged after it and the child at (CurrentChildIndex + 2) % 3 before it.
        /// </summary>
        internal int CurrentChildIndex;

        /// <summary>
        /// Offset added to each child's x, or y for vertical month navigation, when arranging. 0
        /// means the current child fills the bounds; negative values slide toward the next child
        /// and positive values toward the previous one.
        /// </summary>
        internal double Position;

        /// <summary>
        /// Number of child slots. LayoutArrangeChildren and InvalidateResourceHeaderLayout index
        /// this many children, so they need all three to be present.
        /// </summary>
        const int ChildCount = 3;
        /// <summary>
        /// Disabled dates for each visible date list. The key is the List&lt;DateTime&gt; instance,
        /// compared by reference, so a lookup succeeds only with the same list object held in the
        /// slot fields. Entries for lists other than the new current one are dropped on each
        /// navigation.
        /// </summary>
        Dictionary<List<DateTime>, List<DateTime>> disabledDatesDictionary = new Dictionary<List<DateTime>, List<DateTime>>();

        /// <summary>
        /// Refers to whichever slot list belongs to the current child. It is reassigned rather than
        /// copied, so the disabled dates cache can find it by reference.
        /// </summary>
        List<DateTime> visibleDates = new List<DateTime>();

        /// <summary>
        /// Date list bound to child slot 1. The three slot fields keep their slot binding while
        /// CurrentChildIndex rotates, so after navigation this one may hold the earlier or the
        /// later range.
        /// </summary>
        List<DateTime> currentViewVisibleDates = new List<DateTime>();

        /// <summary>
        /// Date list bound to child slot 0. In a left-to-right layout it starts as the range before
        /// the current one.
        /// </summary>
        List<DateTime> previousViewVisibleDates = new List<DateTime>();

        /// <summary>
        /// Date list bound to child slot 2. In a left-to-right layout it starts as the range after
        /// the current one.
        /// </summary>
        List<DateTime> nextViewVisibleDates = new List<DateTime>();

        /// <summary>
        /// Appointments of the current range. Only the current child receives them, and the Tab key
        /// search runs over this list.
        /// </summary>
        List<SchedulerAppointment> visibleAppointments = new List<SchedulerAppointment>();

        /// <summary>
        /// Pointer position where the drag began. It is null between gestures and is reset in
        /// TouchCompleted.
        /// </summary>
        Point? touchDownPoint = null;

        /// <summary>
        /// Ticks every minute to move the current time indicator. It is null when the indicator was
        /// off at construction, and after the handler is detached.
        /// </summary>
        System.Timers.Timer currentTimeIndicatorTimer;

        /// <summary>
        /// Refreshes today's highlight at day change. The proxy replaces this instance after its
        /// first tick, so code must read the field each time instead of keeping the object.
        /// </summary>
        System.Timers.Timer todayTimer;

        /// <summary>
        /// Set while appointments load. It disables the layout and makes OnPan ignore every event.
        /// </summary>
        bool showBusyIndicator = false;

        /// <summary>
        /// Receives both timers' Elapsed events on behalf of this layout.
        /// </summary>
        SfCustomSnapLayoutProxy proxy;

        IScheduler schedulerInfo;

        /// <summary>
        /// View type the three date lists were built for. UpdateVisibleDates refreshes it, so
        /// callers read it first to report the view being left.
        /// </summary>
        SchedulerView currentSchedulerView;

        /// <summary>
        /// First appointment of the last selection report. The Enter, Tab, arrow and Delete key
        /// handling acts on it.
        /// </summary>
        SchedulerAppointment selectedAppointment;
        #endregion

        #region internal properties

        /// <summary>
        /// Hides the base member of the same name. Navigate and NavigateWithOpacity set it, and the
        /// code that completes each navigation clears it.
        /// </summary>
        internal new bool IsAnimationRunning { get; set; }

        bool IGestureListener.IsTouchHandled => true;

        #endregion

        #region gesture methods

        /// <summary>
        /// The children follow the finger by changing Position, and the date limits are checked on
        /// every move. On release, TouchCompleted either finishes the swipe or springs back.
        /// </summary>
        void IPanGestureListener.OnPan(PanEventArgs e)
        {
            // A busy indicator, an appointment drag or an appointment resize suppresses swiping
            // completely.
            if (this.showBusyIndicator || AppointmentsViewHelper.IsAppointmentDragging(this.schedulerInfo.DragAndDropController) || AppointmentsViewHelper.IsAppointmentResizing(this.schedulerInfo.AppointmentResizingController))
                return;

            // Only a month view with vertical navigation swipes along y; every other view swipes
            // along x.
            bool isVerticalDirection = this.schedulerInfo.View == SchedulerView.Month && this.schedulerInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical;
            if (e.Status == GestureStatus.Started)
            {
                // Started only records the anchor. Nothing moves until a Running event arrives.
                this.touchDownPoint = new Point(e.TouchPoint.X, e.TouchPoint.Y);
                return;
            }

            if (e.Status == GestureStatus.Running)
            {
                // Each Running event recomputes direction and limits from the anchor, so dragging
                // back across the start point switches the target neighbour during the drag.
                if (this.touchDownPoint != null)
                {
                    // Movement beyond half a unit on either axis closes an open context menu, so
                    // tiny jitter during a tap does not close it.
                    double threshold = 0.5;
                    double xDifference = e.TouchPoint.X - this.touchDownPoint.Value.X;
                    double yDifference = e.TouchPoint.Y - this.touchDownPoint.Value.Y;
                    if (Math.Abs(xDifference) > threshold || Math.Abs(yDifference) > threshold)
                    {
                        this.schedulerInfo.HideContextMenu();
                    }

                    // A finger moving left, or up in vertical month navigation, gives a negative
                    // difference and targets the next range. For example, going from x 300 to x
                    // 220 gives -80 and isNextView true.
                    bool isNextView = isVerticalDirection ? yDifference < 0 : xDifference < 0;
                    int numberOfVisibleWeeks = SchedulerViewHelper.GetNumberOfVisibleWeeks(this.schedulerInfo.MonthView);
                    // At the minimum or maximum date the method returns before Position changes,
                    // so the views stay still instead of revealing a range outside the limits.
                    if ((!isNextView && !SchedulerViewHelper.IsValidPreviousDatesNavigation(this.visibleDates, this.schedulerInfo.View, numberOfVisibleWeeks, this.schedulerInfo.MinimumDateTime)) ||
                        (isNextView && !SchedulerViewHelper.IsValidNextDatesNavigation(this.visibleDates, this.schedulerInfo.View, numberOfVisibleWeeks, this.schedulerInfo.MaximumDateTime)))
                        return;

                    // The neighbour about to be revealed gets its disabled dates cached and its
                    // today and current time state refreshed now, so it looks right while sliding
                    // in. Repeated calls reuse the cache entry.
                    var nextVisibleDates = GetNextViewVisibleDate(isNextView);
                    GetDisabledDates(nextVisibleDates);
                    // The target slot wraps modulo three: from slot 2 the next slot is 0, and from
                    // slot 0 the previous slot is (3 + 0 - 1) % 3 = 2.
                    this.UpdateCurrentTimeHighlights(isNextView ? (this.CurrentChildIndex + 1) % ChildCount : (ChildCount + this.CurrentChildIndex - 1) % ChildCount);
                }

                // If no Started event set the anchor, the first Running event becomes it and this
                // move gives Position 0.
                if (this.touchDownPoint == null)
                {
                    this.touchDownPoint = new Point(e.TouchPoint.X, e.TouchPoint.Y);
                }

                // Position is the raw distance from the anchor along the swipe axis, so the
                // children track the finger one to one.
                this.Position = isVerticalDirection ? e.TouchPoint.Y - this.touchDownPoint.Value.Y : e.TouchPoint.X - this.touchDownPoint.Value.X;
                // Arranging directly, instead of requesting a layout pass, moves the children
                // within this same event.
                this.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, this.Width, this.Height));
                return;
            }

            if (e.Status == GestureStatus.Completed || e.Status == GestureStatus.Canceled)
            {
                // A lift and a cancel both go through TouchCompleted, so a cancelled drag still
                // completes or springs back.
                this.TouchCompleted(isVerticalDirection, e.Velocity);
            }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Adds or removes this layout as its own pan listener to match EnableSwipeNavigation.
        /// </summary>
        internal void UpdateSwipeNavigationEnableState()
        {
            if (this.schedulerInfo.EnableSwipeNavigation)
            {
                this.AddGestureListener(this);
                return;
            }

            this.RemoveGestureListener(this);
        }

        /// <summary>
        /// Stores the appointment list, drops any remembered appointment selection, and passes the
        /// appointments to the current child only. Before the children exist, only the storing and
        /// clearing happen.
        /// </summary>
        internal void UpdateVisibleAppointment(List<SchedulerAppointment> visibleAppointments)
        {
            this.visibleAppointments = visibleAppointments;
            if (this.selectedAppointment != null)
                SetSelectedAppointment(null);
            if (this.Children.Count > 0)
                (this.Children[this.CurrentChildIndex] as INotifySchedulerLayout).UpdateVisibleAppointments(visibleAppointments, true);
        }

        /// <summary>
        /// Rebuilds or reuses the children after the scheduler view changes. With
        /// isAllowViewNavigation the scheduler's DisplayDate is used; otherwise a display date is
        /// derived from the dates now shown.
        /// </summary>
        internal void UpdateViewChange(bool isAllowViewNavigation)
        {
            var index = this.CurrentChildIndex;
            var displayDate = isAllowViewNavigation ? this.schedulerInfo.DisplayDate : SchedulerDateTimeHelper.GetDisplayDateForViewChange(this.schedulerInfo,this.visibleDates);

            // The old dates and view are captured before UpdateVisibleDates replaces them, so the
            // scheduler and resource layout can be told what was left.
            var visibleDates = this.visibleDates;
            var schedulerView = this.currentSchedulerView;
            // Update the view related variables
            this.UpdateVisibleDates(displayDate);
            this.StartBusyIndicator();
            // Day controls are reused when switching among vertical time slot views. The old
            // current child loses its appointments, every child gets new dates, and a horizontal
            // resource layout on desktop also rescrolls and relays out its headers.
            if (this.Children[0] is DayViewControl && SchedulerViewHelper.IsVerticalTimeSlotView(this.schedulerInfo.View))
            {
                this.ClearSchedulerViewAppointment(index);
                this.UpdateVisibleDatesChange(schedulerView, visibleDates);
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerInfo))
                {
                    UpdateScrollPosition();
                    InvalidateResourceHeaderLayout();
                }
            }
            else
            {
                // Any other case removes the children, last to first, and builds three new ones of
                // the right type.
                for (int i = this.Children.Count - 1; i >= 0; i--)
                {
                    var view = this.Children[i];
                    // Removing from the end keeps the lower indexes valid while the loop runs.
                    this.Remove(view);
                    // Explicitly arrange the interface since handler disconnection is delayed to the end of the task execution.
                    if (view.Handler != null && (view.Handler as IElementHandler).PlatformView != null)
                    {
                        view.DisconnectHandlers();
                    }
                }

                this.schedulerInfo.UpdateVisibleDates(this.visibleDates, visibleDates, schedulerView, GetNextViewVisibleDate(true), GetNextViewVisibleDate(false));
                // The current list must be cached here before AddScrollViewChildren, because
                // GetSchedulerView reads that cache entry with the indexer.
                this.GetDisabledDates(this.visibleDates);
                this.AddScrollViewChildren();
                this.UpdateScrollViewLayoutInteraction();
                this.UpdateCurrentViewVisibleAppointments();
                // When the display date was derived rather than set, the time slots scroll to it.
                if (!isAllowViewNavigation)
                    UpdateScrollPosition(displayDate);
            }

            this.schedulerInfo.UpdateResourceLayout(schedulerView);
            this.UpdateSelection();
            this.InvalidateMeasure();
            // The layout then fades from opacity 0 to 1 over 800 ms.
            this.UpdateOpacityAnimation("ViewSwitchingAnimation");
        }

        /// <summary>
        /// Views showing one day, timeline day and timeline month do not depend on the first day of
        /// the week, so their dates are left as they are.
        /// </summary>
        internal void UpdateFirstDayOfWeekChange()
        {
            if (SchedulerViewHelper.IsSingleNumberOfDay(this.schedulerInfo.View, this.schedulerInfo.DaysView.NumberOfVisibleDays) ||
                this.schedulerInfo.View == SchedulerView.TimelineDay ||
                this.schedulerInfo.View == SchedulerView.TimelineMonth)
                return;

            this.UpdateSchedulerVisibleDates();
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Rebuilds the ranges for the new calendar type and relays out every child. Timeline
        /// children are also fully redrawn.
        /// </summary>
        internal void UpdateCalendarTypeChanged()
        {
            this.UpdateSchedulerVisibleDates();
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifySchedulerLayout child)
                {
                    child.InvalidateLayout();
                    if (SchedulerViewHelper.IsTimelineView(this.schedulerInfo.View))
                    {
                        child.InvalidateDrawView(null);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the three ranges around the current period, then forces each child to relay out
        /// and redraw completely.
        /// </summary>
        internal void UpdateLayout()
        {
            this.UpdateSchedulerVisibleDates();
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifySchedulerLayout child)
                {
                    child.InvalidateLayout();
                    child.InvalidateDrawView(null);
                }
            }
        }

        /// <summary>
        /// Day controls rebuild for the new grouping before every child redraws. Appointments are
        /// then pushed again so they are placed under the new grouping.
        /// </summary>
        internal void UpdateResourceGroupType()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is DayViewControl dayViewControl)
                    dayViewControl.UpdateResourcegroupType();

                if (this.Children[i] is INotifySchedulerLayout child)
                    child.InvalidateDrawView("ResourceGroupType");
            }
            UpdateVisibleAppointment(this.visibleAppointments);
        }

        /// <summary>
        /// Loops over the fixed slot count rather than Children.Count, so it expects all three
        /// children to exist.
        /// </summary>
        internal void InvalidateResourceHeaderLayout()
        {
            for (int i = 0; i < ChildCount; i++)
            {
                if (this.Children[i] is DayViewControl dayViewControl)
                {
                    dayViewControl.InvalidateResourceHeaderLayout();
                }
            }
        }

        /// <summary>
        /// With no visible appointments there is nothing to restyle; otherwise only the current
        /// child redraws its appointments.
        /// </summary>
        internal void UpdateAppointmentTextStyleChange()
        {
            if (this.visibleAppointments == null || this.visibleAppointments.Count == 0)
                return;

            (this.Children[this.CurrentChildIndex] as INotifySchedulerLayout)?.InvalidateAppointmentsDraw();
        }

        /// <summary>
        /// Each child redraws with TimeRulerWidth as the reason.
        /// </summary>
        internal void UpdateTimeRulerWidthChange()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifySchedulerLayout child)
                    child.InvalidateDrawView("TimeRulerWidth");
            }
        }

        /// <summary>
        /// Each child redraws with TimeRulerHeight as the reason.
        /// </summary>
        internal void UpdateTimeRulerHeightChange()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifySchedulerLayout child)
                    child.InvalidateDrawView("TimeRulerHeight");
            }
        }

        /// <summary>
        /// Every child updates its header. The second argument tells a child whether it is the one
        /// on screen.
        /// </summary>
        internal void UpdateViewHeader(bool isHeightChange)
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifySchedulerLayout child)
                    child.UpdateViewHeader(isHeightChange, i == this.CurrentChildIndex);
            }
        }

        /// <summary>
        /// Month children drop and re-add their horizontal header template, which rebuilds it from
        /// the current setting.
        /// </summary>
        internal void RefreshHorizontalViewHeaderTemplate()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifyMonthLayout child)
                {
                    child.RemoveHorizontalViewHeaderTemplate();
                    child.AddHorizontalViewHeaderTemplate();
                }
            }
        }

        /// <summary>
        /// Recomputes the three ranges around a display date derived from the dates now shown. The
        /// old view and dates are captured first for the scheduler notification. Because
        /// UpdateVisibleDates resets CurrentChildIndex to 1, every child is given the dates of its
        /// slot again.
        /// </summary>
        internal void UpdateSchedulerVisibleDates()
        {
            var updatedDisplayDate = SchedulerDateTimeHelper.GetDisplayDateForViewChange(this.schedulerInfo, this.visibleDates);
            var previousVisibleDates = this.visibleDates;
            SchedulerView previousSchedulerView = this.currentSchedulerView;
            this.UpdateVisibleDates(updatedDisplayDate);
            this.UpdateVisibleDatesChange(previousSchedulerView, previousVisibleDates);
            this.UpdateSelection();
        }

        /// <summary>
        /// Reacts to a changed minimum or maximum date. currentMinDate and oldMinMaxDate are the
        /// two values tested against the three ranges.
        /// </summary>
        internal void UpdateMinMaxDateChange(DateTime currentMinDate, DateTime oldMinMaxDate)
        {
            var minDate = this.schedulerInfo.MinimumDateTime;
            var maxDate = this.visibleDates.LastOrDefault();
            maxDate = maxDate.Date;
            // When the whole shown range lies outside the limits, the layout moves to
            // currentMinDate, which UpdateDisplayDate clamps into range. For example, with dates
            // Jan 1 to Jan 7, a minimum of Jan 9 is after Jan 8 and causes the move. An empty date
            // list gives default dates in this test.
            if (minDate > maxDate.AddDays(1) || this.schedulerInfo.MaximumDateTime < this.visibleDates.FirstOrDefault())
            {
                this.UpdateDisplayDate(currentMinDate, true);
                return;
            }

            // Otherwise the children redraw only if either date falls inside one of the three
            // built ranges, since those are the only cells that exist.
            if (this.currentViewVisibleDates.Contains(currentMinDate.Date) ||
                       this.currentViewVisibleDates.Contains(oldMinMaxDate.Date) ||
                       this.previousViewVisibleDates.Contains(currentMinDate.Date) ||
                       this.previousViewVisibleDates.Contains(oldMinMaxDate.Date) ||
                       this.nextViewVisibleDates.Contains(currentMinDate.Date) ||
                       this.nextViewVisibleDates.Contains(oldMinMaxDate.Date))
            {
                // Every child redraws with MinimumDateTime as the reason, whichever limit changed.
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is INotifySchedulerLayout child)
                        child.InvalidateDrawView("MinimumDateTime");
                }

                // The same list is passed as both the new and the old dates, so the scheduler gets
                // the neighbours again without a range change.
                this.schedulerInfo.UpdateVisibleDates(this.visibleDates, this.visibleDates
                                    , this.currentSchedulerView
                                    , GetNextViewVisibleDate(true)
                                    , GetNextViewVisibleDate(false));
                this.UpdateSelection();
            }
        }

        /// <summary>
        /// Moves to a new display date. The date is clamped between MinimumDateTime and
        /// MaximumDateTime, the current child's appointments are cleared, and all three ranges are
        /// rebuilt and pushed to the children. Selection is then reapplied, and the time slots
        /// scroll to the date if needed.
        /// </summary>
        internal void UpdateDisplayDate(DateTime displayDate, bool needToUpdateScrollPosition = true)
        {
            displayDate = SchedulerViewHelper.GetDisplayDate(displayDate, this.schedulerInfo.MinimumDateTime, this.schedulerInfo.MaximumDateTime);
            var previousVisibleDates = this.visibleDates;
            SchedulerView previousSchedulerView = this.currentSchedulerView;
            // Appointments are cleared on the old current slot before UpdateVisibleDates resets
            // CurrentChildIndex to 1; after the reset, that index could point at another child.
            this.ClearSchedulerViewAppointment(this.CurrentChildIndex);
            this.UpdateVisibleDates(displayDate);
            this.UpdateVisibleDatesChange(previousSchedulerView, previousVisibleDates);
            this.UpdateSelection();

            if (needToUpdateScrollPosition)
                this.UpdateScrollPosition(displayDate);

            this.InvalidateMeasure();
        }

        /// <summary>
        /// Appointments reload and both region sets are recomputed for the new time zone. Month and
        /// timeline month show no time slots, so only other views update their children's regions.
        /// </summary>
        internal void UpdateTimeZoneChange()
        {
            this.schedulerInfo.UpdateVisibleAppointment();
            TimeRegionHelper.UpdateTimeRegions(this.schedulerInfo.TimeZone, this.schedulerInfo.DaysView.TimeRegions);
            TimeRegionHelper.UpdateTimeRegions(this.schedulerInfo.TimeZone, this.schedulerInfo.TimelineView.TimeRegions);
            if (this.schedulerInfo.View == SchedulerView.Month || this.schedulerInfo.View == SchedulerView.TimelineMonth)
                return;

            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifyTimeSlotLayout child)
                    child.UpdateTimeRegions();
            }
        }

        /// <summary>
        /// The children draw the cell borders, so each one redraws, and the selection is drawn
        /// again afterwards.
        /// </summary>
        internal void UpdateCellBorderColorChange()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifySchedulerLayout child)
                    child.InvalidateDrawView("CellBorderBrush");
            }
            this.UpdateSelection();
        }

        /// <summary>
        /// Today comes from the local clock. The children restyle only when one of the three ranges
        /// contains it.
        /// </summary>
        internal void UpdateTodayStyles()
        {
            var today = DateTime.Now.Date;
            if (this.currentViewVisibleDates.Contains(today) ||
                       this.previousViewVisibleDates.Contains(today) ||
                       this.nextViewVisibleDates.Contains(today))
            {
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is INotifySchedulerLayout child)
                        child.UpdateTodayStyleChange();
                }
            }
        }

        /// <summary>
        /// Every child redraws completely so the disabled date look is applied, and the selection
        /// is drawn again afterwards.
        /// </summary>
        internal void UpdateDisableDatesStyle()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifySchedulerLayout child)
                    child.InvalidateDrawView(null);
            }
            this.UpdateSelection();
        }

        /// <summary>
        /// Redraws the selection only when the selected date belongs to the current range and the
        /// current child exists.
        /// </summary>
        internal void UpdateSelectionBorderBrushChange()
        {
            if (this.schedulerInfo != null && this.schedulerInfo.SelectedDate.HasValue && this.visibleDates.Contains(this.schedulerInfo.SelectedDate.Value.Date))
            {
                if (Children == null || Children.Count <= CurrentChildIndex)
                {
                    return;
                }

                var selectionView = this.Children[CurrentChildIndex] as INotifySchedulerLayout;
                if (selectionView != null)
                {
                    selectionView.UpdateSelection(this.schedulerInfo.SelectedDate, null, null);
                }
            }
        }

        /// <summary>
        /// Month view only. An appointment change either removes the appointment views when the
        /// display mode is None, returning before selection is reapplied, or pushes the
        /// appointments again to the current child. A settings change relays out every child and
        /// drops month cell templates once CellTemplate is null. With isSettingsChanged, it also
        /// redraws the current child and pushes its appointments.
        /// </summary>
        internal void UpdateMonthViewSettingsChange(bool isAppointmentChange = false, bool isSettingsChanged = false)
        {
            if (schedulerInfo.View != SchedulerView.Month)
                return;
            if (isAppointmentChange)
            {
                if (this.schedulerInfo.MonthView.AppointmentDisplayMode == SchedulerMonthAppointmentDisplayMode.None)
                {
                    if (this.Children[CurrentChildIndex] is MonthViewLayout monthViewLayout)
                        monthViewLayout.RemoveAppointmentViewsInView();
                    return;
                }
                else
                {
                    if (this.Children[CurrentChildIndex] is INotifySchedulerLayout child)
                        child.UpdateVisibleAppointments(this.visibleAppointments, false);
                }
            }
            else
            {
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is INotifySchedulerLayout child)
                        child.InvalidateLayout();

                    if (this.schedulerInfo.MonthView.CellTemplate == null)
                    {
                        if (this.Children[i] is INotifyMonthLayout layout)
                            layout.RemoveMonthCellTemplate();
                    }
                }

                if (isSettingsChanged)
                {
                    if (this.Children[this.CurrentChildIndex] is INotifySchedulerLayout child)
                        child.InvalidateDrawView(null);
                    if (this.Children[this.CurrentChildIndex] is INotifySchedulerLayout schedulerLayout)
                        schedulerLayout.UpdateVisibleAppointments(this.visibleAppointments, false);
                }
            }
            this.UpdateSelection();
        }

        /// <summary>
        /// Applies an inline appointment view style change to month children. It is skipped unless
        /// the month view shows appointments inline.
        /// </summary>
        internal void UpdateMonthAppointmentInlineViewSettingsChange(string propertyName)
        {
            if (this.schedulerInfo.View != SchedulerView.Month || !this.schedulerInfo.MonthView.ShowAppointmentsInline)
                return;

            foreach (var child in this.Children)
            {
                if (child is MonthViewLayout monthViewLayout)
                    monthViewLayout.UpdateInlineAppointmentViewStyle(propertyName);
            }
        }

        /// <summary>
        /// Derives a display date suited to the new week count from the current dates and moves
        /// there, scrolling included.
        /// </summary>
        internal void UpdateNumberOfVisibleWeeksChange()
        {
            var updatedDisplayDate = SchedulerDateTimeHelper.GetDisplayDateForNumberOfVisibleWeekChange(this.schedulerInfo, this.visibleDates);
            this.UpdateDisplayDate(updatedDisplayDate, true);
        }

        /// <summary>
        /// Each month child removes its horizontal header template; AddMonthViewHeaderTemplate
        /// restores it.
        /// </summary>
        internal void RemoveMonthViewHeaderTemplate()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifyMonthLayout child)
                    child.RemoveHorizontalViewHeaderTemplate();
            }
        }

        internal void AddMonthViewHeaderTemplate()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifyMonthLayout child)
                    child.AddHorizontalViewHeaderTemplate();
            }
        }

        /// <summary>
        /// Only children implementing INotifyMonthLayout update their resource header view.
        /// </summary>
        internal void UpdateResourceHeaderView()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifyMonthLayout child)
                    child.UpdateResourceHeaderView();
            }
        }

        /// <summary>
        /// Decides, child by child, whether an appointment change touches that child's range. For
        /// Reset, and for the current child, the caller's isCurrentViewUpdated decides. Other
        /// children test the new appointment, the old appointment, or the changed property against
        /// their dates.
        /// </summary>
        internal void UpdateMonthAppointmentChange(SchedulerAppointment appointment, SchedulerAppointment oldAppointment, string action, bool isCurrentViewUpdated, string propertyName = null, object oldPropertyValue = null)
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                bool isCurrentView = false;

                // Reset applies the caller's flag to every child without any date test.
                if (action == "Reset")
                {
                    isCurrentView = isCurrentViewUpdated;
                }
                else if (i == this.CurrentChildIndex)
                {
                    isCurrentView = isCurrentViewUpdated;
                }
                else
                {
                    // A neighbour has nothing to test without an appointment, so it is left alone.
                    if (appointment == null)
                        continue;

                    var visibleDates = GetVisibleDateForView(i);
                    var startDate = visibleDates.FirstOrDefault();
                    // The range runs from the first date to the last second of the last date; with
                    // dates Mar 1 to Apr 11, the end is Apr 11 23:59:59.
                    var endDate = visibleDates.Last().AddHours(23).AddMinutes(59).AddSeconds(59);

                    if (action == "PropertyChange")
                    {
                        // For a property change, the helper reports whether the appointment lies
                        // in this child's dates before or after the edit.
                        AppointmentHelper.EnsureCurrentViewPropertyChange(visibleDates, appointment, propertyName, oldPropertyValue, out var appEditedInView, out var oldAppEditedInView, this.schedulerInfo.FirstDayOfWeek);
                        if (appEditedInView || oldAppEditedInView)
                            isCurrentView = true;
                    }
                    else if (AppointmentHelper.IsAppointmentWithinVisibleDates(appointment, startDate, endDate))
                    {
                        isCurrentView = true;
                    }
                    else if (oldAppointment != null && AppointmentHelper.IsAppointmentWithinVisibleDates(oldAppointment, startDate, endDate))
                    {
                        isCurrentView = true;
                    }
                }

                if (isCurrentView)
                {
                    if (this.Children[i] is INotifyMonthLayout child)
                        child.UpdateAppointmentChange();
                }
            }
        }

        /// <summary>
        /// Routes a time slot setting change by property name, where isTimelinePropertyChange says
        /// which settings changed. Each named case updates only what it affects and returns. A null
        /// or empty name refreshes time regions and falls through to the full path at the end, as
        /// does any name not listed. The full path recounts time slots, relays out the children,
        /// refreshes resource rows for timelines and reloads appointments.
        /// </summary>
        internal void UpdateTimeSlotSettingsChange(string propertyName = null, bool isTimelinePropertyChange = false)
        {
            if (propertyName == "CurrentTimeIndicatorBrush")
            {
                // A brush change while the relevant indicator is hidden needs no redraw.
                if ((isTimelinePropertyChange && !this.schedulerInfo.TimelineView.ShowCurrentTimeIndicator) ||
                    (!isTimelinePropertyChange && !this.schedulerInfo.DaysView.ShowCurrentTimeIndicator))
                    return;
            }

            // Minimum duration, and appointment height on a timeline, change only how appointments
            // are drawn.
            if (propertyName == "MinimumAppointmentDuration" ||
                (isTimelinePropertyChange && propertyName == "AppointmentHeight"))
            {
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is INotifySchedulerLayout child)
                        child.InvalidateAppointmentsDraw();
                }
                return;
            }
            else if (propertyName == "CurrentTimeIndicatorBrush" || propertyName == "ShowCurrentTimeIndicator")
            {
                // Only time slot children carry a current time indicator to update.
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is INotifyTimeSlotLayout timeSlotLayout)
                        timeSlotLayout.UpdateCurrentTimeIndicator();
                }
                return;
            }
            else if (propertyName == "TimeFormat" || propertyName == "TimeRulerTextStyle")
            {
                // Time text changes need a full redraw of every child but no relayout.
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is INotifySchedulerLayout child)
                        child.InvalidateDrawView(null);
                }
                return;
            }
            else if (propertyName == "StartHour" || propertyName == "EndHour")
            {
                // A changed hour range changes every child's slot count and layout. Appointments
                // then reload, since the shown hours differ.
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is INotifyTimeSlotLayout child)
                        child.UpdateTimeSlotCount(false);

                    if (this.Children[i] is INotifySchedulerLayout child2)
                        child2.InvalidateLayout();
                }

                this.schedulerInfo.UpdateVisibleAppointment();
                return;
            }
            else if (propertyName == "TimeInterval")
            {
                // A new interval changes the slot count and layout only; appointments are not
                // reloaded.
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is INotifyTimeSlotLayout child)
                        child.UpdateTimeSlotCount(false);

                    if (this.Children[i] is INotifySchedulerLayout child2)
                        child2.InvalidateLayout();
                }
                return;
            }
            else if (propertyName == "ViewHeaderSettings")
            {
                // Headers are rebuilt with a height change. A timeline that shows resources also
                // refreshes its resource rows.
                this.UpdateViewHeader(true);
                if (isTimelinePropertyChange && ResourceViewHelper.CanShowResourceView(this.schedulerInfo))
                {
                    this.schedulerInfo.UpdateResourceViewSettingsChanged(true, false, false);
                }
                return;
            }
            else if (propertyName == "NonWorkingDays" || propertyName == "HideNonWorkingDays")
            {
                // Non-working day changes move to a display date derived from the current range.
                // The time slots scroll only when the timeline settings changed.
                var updatedDisplayDate = SchedulerDateTimeHelper.GetDisplayDateForViewChange(this.schedulerInfo, this.visibleDates);
                this.UpdateDisplayDate(updatedDisplayDate, isTimelinePropertyChange);
                return;
            }
            else if (propertyName == "NumberOfVisibleDays")
            {
                // Timeline month always shows a month range, so the visible days count does not
                // apply to it.
                if (this.schedulerInfo.View == SchedulerView.TimelineMonth)
                    return;

                if (propertyName == "NumberOfVisibleDays")
                { 
                    // The week number view is refreshed before moving to the recomputed display
                    // date.
                    this.schedulerInfo.UpdateWeekNumberView(); 
                }

                var updatedDisplayDate = SchedulerDateTimeHelper.GetDisplayDateForViewChange(this.schedulerInfo, this.visibleDates);              
                this.UpdateDisplayDate(updatedDisplayDate, isTimelinePropertyChange);
                return;
            }
            else if (propertyName == "TimeRegions")
            {
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is INotifyTimeSlotLayout child)
                        child.UpdateTimeRegions();
                }
                return;
            }
            else if (string.IsNullOrEmpty(propertyName))
            {
                //When the time slot view settings and scheduler view property is is changed, the all the children need update the updated time slot view settings.
                TimeRegionHelper.UpdateTimeRegions(this.schedulerInfo.TimeZone, isTimelinePropertyChange ? this.schedulerInfo.TimelineView.TimeRegions : this.schedulerInfo.DaysView.TimeRegions);
                // Work week views depend on non-working days, so they move to a recomputed display
                // date before the common refresh below.
                if (this.schedulerInfo.View == SchedulerView.WorkWeek || this.schedulerInfo.View == SchedulerView.TimelineWorkWeek)
                {
                    var updatedDisplayDate = SchedulerDateTimeHelper.GetDisplayDateForViewChange(this.schedulerInfo, this.visibleDates);
                    this.UpdateDisplayDate(updatedDisplayDate, true);
                }
            }

            // Reached for an empty property name and for any name not matched above.
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is INotifyTimeSlotLayout child)
                    child.UpdateTimeSlotCount(false);
                if (this.Children[i] is INotifySchedulerLayout child2)
                    child2.InvalidateLayout();
            }

            if (isTimelinePropertyChange && ResourceViewHelper.CanShowResourceView(this.schedulerInfo))
            {
                this.schedulerInfo.UpdateResourceViewSettingsChanged(true, false, false);
            }
            this.schedulerInfo.UpdateVisibleAppointment();
        }

        /// <summary>
        /// Scrolls time slot children; month views have none and return. Without scrollOffset,
        /// timeline children all scroll, the current one to displayDate and the rest to their
        /// default, while vertical views scroll the current child only. With scrollOffset, the
        /// neighbours copy that offset, so a swipe reveals them at the same scroll as the current
        /// child.
        /// </summary>
        internal void UpdateScrollPosition(DateTime? displayDate = null, double? scrollOffset = null)
        {
            if (this.schedulerInfo.View == SchedulerView.Month)
                return;
            // The work is queued on the dispatcher, so CurrentChildIndex and the children are read
            // when the queued call runs, not when it was queued.
            this.Dispatcher.Dispatch(() =>
            {
                if (scrollOffset == null)
                {

                    if (SchedulerViewHelper.IsTimelineView(this.schedulerInfo.View))
                    {
                        for (int i = 0; i < this.Children.Count; i++)
                        {
                            if (i == CurrentChildIndex)
                            {
                                if (this.Children[i] is INotifyTimeSlotLayout child)
                                    child.UpdateScrollPosition(displayDate);
                            }
                            else
                            {
                                if (this.Children[i] is INotifyTimeSlotLayout child)
                                    child.UpdateScrollPosition();
                            }
                        }
                    }
                    else if (SchedulerViewHelper.IsVerticalTimeSlotView(this.schedulerInfo.View))
                    {
                        if (this.Children[this.CurrentChildIndex] is INotifyTimeSlotLayout child)
                            child.UpdateScrollPosition(displayDate);
                    }
                }
                else
                {
                    for (int i = 0; i < this.Children.Count; i++)
                    {
                        if (i != this.CurrentChildIndex)
                        {
                            if (this.Children[i] is INotifyTimeSlotLayout child)
                                child.UpdateScrollPosition(null, scrollOffset);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Auto-scroll while dragging applies to the current child only.
        /// </summary>
        internal void UpdateScrollOnDrag(AutoScrollPosition autoScrollPosition)
        {
            if (this.Children[this.CurrentChildIndex] is INotifySchedulerLayout child)
                child.UpdateScrollOnDrag(autoScrollPosition);
        }

        /// <summary>
        /// Auto-scroll while resizing applies to the current child only.
        /// </summary>
        internal void UpdateScrollOnresizing(AutoScrollPosition autoScrollPosition)
        {
            if (this.Children[this.CurrentChildIndex] is INotifySchedulerLayout child)
                child.UpdateScrollOnResizing(autoScrollPosition);
        }

        /// <summary>
        /// Keeps resource rows aligned vertically. When the header was scrolled, every child
        /// follows; otherwise the current child is the one that scrolled and only the others copy
        /// verticalOffset. monthResourceView chooses the month or the time slot interface.
        /// </summary>
        internal void UpdateResourceVerticalScrollPosition(double verticalOffset, bool isHeaderScrolled, bool monthResourceView)
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (isHeaderScrolled || i != this.CurrentChildIndex)
                {
                    if (monthResourceView)
                    {
                        if (this.Children[i] is INotifyMonthLayout child)
                            child.UpdateScrollPosition(verticalOffset);
                    }

                    else
                    {
                        if (this.Children[i] is INotifyTimeSlotLayout child)
                            child.UpdateScrollPosition(null, null, verticalOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Only stores the flag; UpdateScrollViewLayoutInteraction applies it.
        /// </summary>
        internal void SetBusyIndicatorState(bool showBusyIndicator)
        {
            this.showBusyIndicator = showBusyIndicator;
        }

        /// <summary>
        /// While busy, this layout is disabled and the current child's interaction is switched off;
        /// both come back when the flag clears.
        /// </summary>
        internal void UpdateScrollViewLayoutInteraction()
        {
            this.IsEnabled = !this.showBusyIndicator;
            if (this.Children.Count > 0)
            {
                if (this.Children[this.CurrentChildIndex] is INotifySchedulerLayout child)
                    child.UpdateLayoutInteraction(this.showBusyIndicator);
            }
        }

        /// <summary>
        /// Adds the resize preview to the current child according to its concrete type. The resize
        /// indicator is added only to day and timeline controls.
        /// </summary>
        internal void AddAppointmentResizingView(AppointmentResizeView appointmentResizeView, bool isAllDay, AppointmentResizeRectangle appointmentResizeRectangle, AppointmentResizeIndicatorView appointmentResizeIndicatatorView)
        {
            if (Children.Count > 0)
            {
                if (this.Children[this.CurrentChildIndex] is DayViewControl dayViewControl)
                    dayViewControl.AddAppointmentResizingView(appointmentResizeView, isAllDay, appointmentResizeRectangle);

                if (this.Children[this.CurrentChildIndex] is TimelineViewControl timelineViewControl)
                    timelineViewControl.AddAppointmentResizingView(appointmentResizeView, isAllDay, appointmentResizeRectangle);

                if (this.Children[this.CurrentChildIndex] is MonthViewLayout monthViewLayout)
                    monthViewLayout.AddAppointmentResizingView(appointmentResizeView, isAllDay, appointmentResizeRectangle);

                if (appointmentResizeIndicatatorView != null)
                {
                    if (this.Children[this.CurrentChildIndex] is DayViewControl child6)
                        child6.AddAppointmentResizeIndicatorView(appointmentResizeIndicatatorView);

                    if (this.Children[this.CurrentChildIndex] is TimelineViewControl child7)
                        child7.AddAppointmentResizeIndicatorView(appointmentResizeIndicatatorView);
                }
            }
        }

        /// <summary>
        /// The resize indicator exists only on day and timeline controls, so only those remove it.
        /// </summary>
        internal void RemoveAppointmentResizeIndicatorView()
        {
            if (Children.Count > 0)
            {
                if (this.Children[this.CurrentChildIndex] is DayViewControl dayViewControl)
                    dayViewControl.RemoveAppointmentResizeIndicatorView();

                if (this.Children[this.CurrentChildIndex] is TimelineViewControl timelineViewControl)
                    timelineViewControl.RemoveAppointmentResizeIndicatorView();
            }
        }

        /// <summary>
        /// Removes the resize preview from the current child once a resize ends.
        /// </summary>
        internal void RemoveAppointmentResizingView()
        {
            if (Children.Count > 0)
            {
                if (this.Children[this.CurrentChildIndex] is INotifySchedulerLayout child)
                    child.RemoveAppointmentResizingView();
            }
        }

        /// <summary>
        /// The busy indicator starts only when CanRaiseQueryAppointments is false.
        /// UpdateCurrentViewVisibleAppointments reloads under the same condition.
        /// </summary>
        internal void StartBusyIndicator()
        {
            if (!this.schedulerInfo.CanRaiseQueryAppointments())
                ((IAppointmentViewInfo)this.schedulerInfo).StartBusyIndicator();
        }

        /// <summary>
        /// Stops the busy indicator under the same condition StartBusyIndicator uses to start it.
        /// </summary>
        internal void StopBusyIndicator()
        {
            if (!this.schedulerInfo.CanRaiseQueryAppointments())
                this.schedulerInfo.StopBusyIndicator();
        }

        /// <summary>
        /// Month children rebuild their horizontal resource layout before relaying out; other
        /// children only relay out.
        /// </summary>
        internal void UpdateResourceSettingsChange()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is MonthViewLayout monthViewLayout)
                {
                    monthViewLayout.UpdateHorizontalResourceViewLayout();
                    if (this.Children[i] is INotifySchedulerLayout monthLayout)
                        monthLayout.InvalidateLayout();
                }
                else
                {
                    if (this.Children[i] is INotifySchedulerLayout child)
                        child.InvalidateLayout();
                }
            }

            //In the days view, the resource header height changes when setting the ResourceHeaderHeight property.
            //After that, the ResourceHeaderContentHeight changes, such as the resource appointment height, so we need to update it.
            UpdateVisibleAppointment(this.visibleAppointments);
        }

        /// <summary>
        /// Only timeline controls remeasure; other child types are skipped.
        /// </summary>
        internal void UpdateTimelineViewLayout()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is TimelineViewControl timelineView)
                {
                    timelineView.InvalidateLayoutMeasure();
                }
            }
        }

        /// <summary>
        /// Runs only when slot 0 holds a timeline control, since only time slot children have a
        /// scroll orientation to change.
        /// </summary>
        internal void UpdateTimeSlotScrollOrientation()
        {
            if (this.Children.Count > 0 && this.Children[0] is TimelineViewControl)
            {
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is INotifyTimeSlotLayout child)
                        child.UpdateScrollOrientation();
                }
            }
        }

        /// <summary>
        /// Slides to the neighbouring slot at index in 400 ms of 16 ms frames, then
        /// AnimationFinsihed rotates the slots. Calling it with the current index does nothing.
        /// </summary>
        internal void Navigate(int index)
        {
            if (this.CurrentChildIndex == index)
                return;

            bool isVerticalDirection = this.schedulerInfo.View == SchedulerView.Month && this.schedulerInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical;
            // index is the previous slot when one step forward from it reaches the current slot.
            // With current slot 0, index 2 gives (2 + 1) % 3 = 0 and a previous animation, while
            // index 1 gives a next animation.
            bool isPreviousAnimation = (index + 1) % ChildCount == this.CurrentChildIndex;
            // The target range caches its disabled dates and refreshes its today state before the
            // slide starts, so it looks right while entering.
            var visibleDates = GetNextViewVisibleDate(!isPreviousAnimation);
            GetDisabledDates(visibleDates);
            this.UpdateCurrentTimeHighlights(index);
            if (isPreviousAnimation)
            {
                var startPosition = isVerticalDirection ? this.Height : this.Width;
                this.IsAnimationRunning = true;
                // The previous animation moves Position from 0 up to the full width or height, so
                // the child arranged before the current one slides into view.
                this.Animate("PreviousViewNavigation", (value) =>
                {
                    var position = (int)(startPosition * value);
                    // Frames that round to the same whole position are skipped, so unchanged
                    // children are not arranged again.
                    if (position == (int)this.Position)
                        return;

                    this.Position = position;
                    this.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, this.Width, this.Height));
                }, 0, 1, 16, 400, Microsoft.Maui.Easing.Linear, (value, isFinished) => this.AnimationFinsihed(false, index));
            }
            else
            {
                var startPosition = isVerticalDirection ? this.Height : this.Width;
                this.IsAnimationRunning = true;
                // The next animation moves Position from 0 down to minus the width or height.
                this.Animate("NextViewNavigation", (value) =>
                {
                    var position = -(int)(startPosition * value);
                    if (position == this.Position)
                        return;

                    this.Position = position;
                    this.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, this.Width, this.Height));
                }, 0, 1, 16, 400, Microsoft.Maui.Easing.Linear, (value, isFinished) => this.AnimationFinsihed(true, index));
            }
        }

        /// <summary>
        /// Cell taps are handled by the current child.
        /// </summary>
        internal void UpdateCellSelection(Point tapPoint, bool isTapped, int tapCount, bool isAllday, bool showContextMenu = false)
        {
            if (this.Children[this.CurrentChildIndex] is INotifySchedulerLayout child)
                child.UpdateSelection(tapPoint, isTapped, tapCount, isAllday, showContextMenu);
        }

        /// <summary>
        /// Switches to the neighbouring slot without sliding. The dates and the current slot change
        /// at once, Position is reset, and the layout fades in. Calling it with the current index
        /// does nothing.
        /// </summary>
        internal void NavigateWithOpacity(int index)
        {
            if (this.CurrentChildIndex == index)
                return;

            bool isPreviousAnimation = (index + 1) % ChildCount == this.CurrentChildIndex;
            var visibleDates = GetNextViewVisibleDate(!isPreviousAnimation);
            GetDisabledDates(visibleDates);
            this.UpdateCurrentTimeHighlights(index);
            this.IsAnimationRunning = true;
            // The old current list is kept so the scheduler can compare it with the new one.
            var oldVisibleDates = this.visibleDates;
            string animation = string.Empty;
            if (isPreviousAnimation)
            {
                // The date lists are updated while CurrentChildIndex still holds the old slot,
                // because both methods choose their target list from it.
                this.UpdateCurrentViewVisibleDates();
                this.UpdatePreviousViewVisibleDates();
                animation = "PreviousViewNavigation";
            }
            else
            {
                this.UpdateCurrentViewVisibleDates(true);
                this.UpdateNextViewVisibleDates();
                animation = "NextViewNavigation";
            }

            // Position is reset and the new slot made current before arranging, so the target
            // child lands at 0 immediately.
            this.Position = 0;
            var prevIndex = this.CurrentChildIndex;
            this.CurrentChildIndex = index;
            // With a month cell template, the fade runs first, and the refilled slot gets its new
            // dates only when the fade ends.
            if (this.schedulerInfo.View == SchedulerView.Month && this.schedulerInfo.MonthView.CellTemplate != null)
            {
                UpdateMonthOpacityAnimation(isPreviousAnimation, prevIndex, oldVisibleDates, animation);
            }
            else
            {
                // Without one, the refilled slot is updated before the fade, and appointments load
                // and the old current child is emptied in this same call.
                this.UpdateVisibleDatesChange(isPreviousAnimation, prevIndex);
                this.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, this.Width, this.Height));
                this.UpdateOpacityAnimation(animation);
                this.schedulerInfo.UpdateVisibleDates(this.visibleDates, oldVisibleDates
                                    , this.currentSchedulerView
                                    , GetNextViewVisibleDate(true)
                                    , GetNextViewVisibleDate(false));

                this.StartBusyIndicator();
                this.UpdateCurrentViewVisibleAppointments();
                this.ClearSchedulerViewAppointment(prevIndex);
                this.UpdateSelection();
                // IsAnimationRunning is cleared right away, while the fade is still running.
                this.IsAnimationRunning = false;
            }
        }

        /// <summary>
        /// Fades this layout from opacity 0 to 1 over 800 ms. For the slot navigation names, each
        /// frame also arranges the children again.
        /// </summary>
        internal void UpdateOpacityAnimation(string animation)
        {
            this.Animate(animation
                       , (value) =>
                       {
                           this.Opacity = value;
                           if (animation == "PreviousViewNavigation" || animation == "NextViewNavigation")
                               this.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, this.Width, this.Height));
                       }
                       , 0, 1, 16, 800, Microsoft.Maui.Easing.Linear
                       );
        }

        /// <summary>
        /// Releases the date lists, the disabled dates cache, the size handler, both timers and the
        /// children. Each timer is stopped and unsubscribed before it is disposed.
        /// </summary>
        internal void Dispose()
        {
            this.visibleDates.Clear();
            this.disabledDatesDictionary.Clear();
            this.currentViewVisibleDates.Clear();
            this.previousViewVisibleDates.Clear();
            this.nextViewVisibleDates.Clear();
            this.visibleAppointments.Clear();
            this.SizeChanged -= OnCustomSnapLayoutSizeChanged;

            if (this.currentTimeIndicatorTimer != null)
            {
                this.currentTimeIndicatorTimer.Stop();
                this.currentTimeIndicatorTimer.Elapsed -= this.proxy.OnCurrentTimeIndicatorElapsed;
                this.currentTimeIndicatorTimer.Dispose();
            }

            if (this.todayTimer != null)
            {
                this.StopTodayTimerElapsed();
                this.todayTimer.Dispose();
            }

            this.Clear();
            GC.SuppressFinalize(this);
        }

        #endregion

        #region layout methods
        /// <summary>
        /// Places the three children in a row, or in a column for vertical month navigation. The
        /// current child goes at Position, the next one a full size after it and the previous one a
        /// full size before it. For example, with width 400, current slot 1 and Position -100, slot
        /// 1 goes to x -100, slot 2 to 300 and slot 0 to -500.
        /// </summary>
        internal override Microsoft.Maui.Graphics.Size LayoutArrangeChildren(Microsoft.Maui.Graphics.Rect bounds)
        {
            if (this.schedulerInfo.View == SchedulerView.Month && this.schedulerInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical)
            {
                double topPosition = 0;
                for (int i = 0; i < ChildCount; i++)
                {
                    // Iteration starts at the current slot, so i = 0, 1, 2 visits the current,
                    // next and previous children.
                    var index = (i + this.CurrentChildIndex) % ChildCount;
                    var left = 0;
                    this.Children[index].Arrange(new Microsoft.Maui.Graphics.Rect(left, topPosition + this.Position, bounds.Width, bounds.Height));
                    // After the next child, the running offset jumps to minus one size, which
                    // places the third, previous child before the current one.
                    topPosition = i == 1 ? -bounds.Height : topPosition + bounds.Height;
                }
            }
            else
            {
                double leftPosition = 0;
                for (int i = 0; i < ChildCount; i++)
                {
                    var index = (i + this.CurrentChildIndex) % ChildCount;
                    this.Children[index].Arrange(new Microsoft.Maui.Graphics.Rect(leftPosition + this.Position, 0, bounds.Width, bounds.Height));
                    leftPosition = i == 1 ? -bounds.Width : leftPosition + bounds.Width;
                }
            }
            return bounds.Size;
        }

        /// <summary>
        /// Infinite constraints become 0. The first measure with no children does the initial
        /// build: ranges around the clamped display date, three children, appointments, the busy
        /// indicator and the first scroll. Every child is then measured at the full constraint
        /// size, and that size is returned.
        /// </summary>
        internal override Microsoft.Maui.Graphics.Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            var width = double.IsFinite(widthConstraint) ? widthConstraint : 0;
            var height = double.IsFinite(heightConstraint) ? heightConstraint : 0;
            if (this.Children.Count == 0)
            {
                var previousVisibleDates = this.visibleDates;
                var schedulerView = this.currentSchedulerView;
                var displayDate = SchedulerViewHelper.GetDisplayDate(this.schedulerInfo.DisplayDate, this.schedulerInfo.MinimumDateTime, this.schedulerInfo.MaximumDateTime);
                UpdateVisibleDates(displayDate);
                UpdateVisibleDatesChange(schedulerView, previousVisibleDates);
                this.AddScrollViewChildren();
                this.UpdateVisibleAppointment(this.visibleAppointments);
                ((IAppointmentViewInfo)this.schedulerInfo).StartBusyIndicator();
                this.UpdateScrollPosition(displayDate);
            }
            for (int i = 0; i < this.Children.Count; i++)
            {
                this.Children[i].Measure(width, height);
            }
            return new Microsoft.Maui.Graphics.Size(width, height);
        }

        /// <summary>
        /// When the handler is detached, the timers are stopped, disposed and set to null, so a
        /// later Dispose skips them.
        /// </summary>
        protected override void OnHandlerChanged()
        {
            base.OnHandlerChanged();

            // Release the timers and the size changed hook once the handler is detached.
            if (this.Handler == null)
            {
                this.SizeChanged -= OnCustomSnapLayoutSizeChanged;
                if (this.currentTimeIndicatorTimer != null)
                {
                    this.currentTimeIndicatorTimer.Stop();
                    this.currentTimeIndicatorTimer.Elapsed -= proxy.OnCurrentTimeIndicatorElapsed;
                    this.currentTimeIndicatorTimer.Dispose();
                    this.currentTimeIndicatorTimer = null;
                }

                if (this.todayTimer != null)
                {
                    this.StopTodayTimerElapsed();
                    this.todayTimer.Dispose();
                    this.todayTimer = null;
                }
            }
        }

        /// <summary>
        /// Returns the list bound to the slot after the current one when isNextView is true,
        /// otherwise the list of the slot before it. With current slot 1, the next list is
        /// nextViewVisibleDates; with current slot 0, it is currentViewVisibleDates.
        /// </summary>
        private List<DateTime> GetNextViewVisibleDate(bool isNextView)
        {
            if (isNextView)
            {
                if (this.CurrentChildIndex == 0)
                    return this.currentViewVisibleDates;
                else if (this.CurrentChildIndex == 1)
                    return this.nextViewVisibleDates;
                else
                    return this.previousViewVisibleDates;
            }
            else
            {
                if (this.CurrentChildIndex == 0)
                    return this.nextViewVisibleDates;
                else if (this.CurrentChildIndex == 1)
                    return this.previousViewVisibleDates;
                else
                    return this.currentViewVisibleDates;
            }
        }

        /// <summary>
        /// Completes a slide, and the order of steps matters. visibleDates is taken from the
        /// neighbour and the far slot is refilled while CurrentChildIndex still holds the old slot.
        /// Only then is Position reset, the new slot made current, and the scheduler, selection and
        /// children updated. For example, a next step from slot 1 makes slot 2 current and refills
        /// slot 0 with the range after slot 2.
        /// </summary>
        private void AnimationFinsihed(bool isNextView, int index)
        {
            // The old current list is kept to tell the scheduler what was left.
            var oldVisibleDates = this.visibleDates;
            if (isNextView)
            {
                this.UpdateCurrentViewVisibleDates(true);
                this.UpdateNextViewVisibleDates();
            }
            else
            {
                this.UpdateCurrentViewVisibleDates();
                this.UpdatePreviousViewVisibleDates();
            }

            this.Position = 0;
            var prevIndex = this.CurrentChildIndex;
            this.CurrentChildIndex = index;
            this.schedulerInfo.UpdateVisibleDates(this.visibleDates, oldVisibleDates
                                    , this.currentSchedulerView
                                    , GetNextViewVisibleDate(true)
                                    , GetNextViewVisibleDate(false));
            this.UpdateSelection();
            // Vertical time slot views are arranged again right away at Position 0.
            if (SchedulerViewHelper.IsVerticalTimeSlotView(this.schedulerInfo.View))
            {
                this.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, this.Width, this.Height));
            }
            // Only the refilled slot receives new dates. The old current child keeps its dates but
            // loses its appointments.
            this.UpdateVisibleDatesChange(!isNextView, prevIndex);
            this.ClearSchedulerViewAppointment(prevIndex);
            this.StartBusyIndicator();
            this.UpdateCurrentViewVisibleAppointments();
            this.IsAnimationRunning = false;
        }

        /// <summary>
        /// Finishes a drag. A drag past one seventh of the width or height, or a nonzero drag
        /// released with an axis velocity above 1000, completes the swipe; anything else springs
        /// back to 0. With width 700 the limit is 100: Position -150 animates on to -700 over 400
        /// ms and the next slot becomes current, while Position 60 with a slow release returns to
        /// 0.
        /// </summary>
        private void TouchCompleted(bool isVerticalDirection, Point velocity)
        {
            // A release while a completing swipe is still animating is ignored.
            if (this.AnimationIsRunning("Navigation"))
                return;

            // The anchor is cleared so the next drag starts fresh.
            touchDownPoint = null;
            var isVelocity = Position != 0 &&
                                   (
                                   (isVerticalDirection && Math.Abs(velocity.Y) > 1000) ||
                                   (!isVerticalDirection && Math.Abs(velocity.X) > 1000)
                                   );

            var actualWidthOrHeight = isVerticalDirection ? Height : Width;
            if (Math.Abs(Position) > actualWidthOrHeight / 7 | isVelocity)
            {
                // difference is the distance still to travel; width 700 and Position -150 leave
                // 550.
                var difference = actualWidthOrHeight - Math.Abs(Position);
                var startPosition = this.Position;
                // A negative Position means the next range was being revealed, so the slide
                // continues in that direction.
                var isNextView = startPosition <= 0;

                this.Animate("Navigation"
                           , (value) =>
                           {
                               this.Position = isNextView? startPosition - (difference * value): startPosition + (difference * value);
                               this.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, this.Width, this.Height));
                           }
                           , 0, 1, 16, 400, Microsoft.Maui.Easing.Linear
                           , (value, isFinished) =>
                           {
                               // The target slot wraps: from slot 2 the next slot is 0, and from
                               // slot 0 the previous slot is 2.
                               var targetindex = isNextView ? (this.CurrentChildIndex + 1) % 3 : (ChildCount + this.CurrentChildIndex - 1) % 3;
                               AnimationFinsihed(isNextView, targetindex);
                           }
                           );
            }
            else
            {
                // Springing back moves Position linearly from its current value to 0 over 400 ms,
                // without changing slots or dates.
                var startPosition = this.Position;

                this.Animate("ResetNavigation"
                           , (value) =>
                           {
                               this.Position = startPosition - (startPosition * value);
                               this.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, this.Width, this.Height));
                           }
                           , 0, 1, 16, 400, Microsoft.Maui.Easing.Linear,
                           (value, isFinished) =>
                           {
                               this.Position = 0;
                           }
                           );
            }
        }

        /// <summary>
        /// Handles month navigation with a cell template. The scheduler, appointments and selection
        /// update first, then the layout fades in over 800 ms. Only when the fade ends does the
        /// refilled slot get its dates, the old current child lose its appointments, and
        /// IsAnimationRunning clear.
        /// </summary>
        private void UpdateMonthOpacityAnimation(bool isPreviousAnimation, int previousIndex, List<DateTime> oldVisibleDates, string animation)
        {
            this.schedulerInfo.UpdateVisibleDates(this.visibleDates, oldVisibleDates
                                    , this.currentSchedulerView
                                    , GetNextViewVisibleDate(true)
                                    , GetNextViewVisibleDate(false));
            this.StartBusyIndicator();
            this.UpdateCurrentViewVisibleAppointments();
            this.UpdateSelection();
            this.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, this.Width, this.Height));
            this.Animate(animation
                       , (value) =>
                       {
                           this.Opacity = value;
                           this.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, this.Width, this.Height));
                       }
                       , 0, 1, 16, 800, Microsoft.Maui.Easing.Linear, (value, isCanceled) =>
                       {
                           this.UpdateVisibleDatesChange(isPreviousAnimation, previousIndex);
                           this.ClearSchedulerViewAppointment(previousIndex);
                           this.IsAnimationRunning = false;
                       });
        }

        /// <summary>
        /// With a resource view, the rows share the height left after the timeline header: height
        /// 600 with an 80 header leaves 520, and a height not above the header leaves 0. A plain
        /// timeline view updates its timeline layout instead. Both updates require existing
        /// children.
        /// </summary>
        private void OnCustomSnapLayoutSizeChanged(object sender, EventArgs e)
        {
            if (this.Children.Count > 0 && ResourceViewHelper.CanShowResourceView(this.schedulerInfo))
            {
                var maximumHeight = this.Height;
                var timelineHeaderLayoutHeight = SchedulerViewHelper.GetTimelineHeaderLayoutHeight(this.schedulerInfo);
                var actualHeight = maximumHeight > timelineHeaderLayoutHeight ? maximumHeight - timelineHeaderLayoutHeight : 0;
                ResourceViewHelper.UpdateResourceHeightsInfo(this.schedulerInfo, this.schedulerInfo.ResourceAppointmentsCountInfo, actualHeight, false);
                ((IResourceViewInfo)this.schedulerInfo).UpdateResourceViewSettingsChanged(true, true, false);
            }
            else if (this.Children.Count > 0 && SchedulerViewHelper.IsTimelineView(this.schedulerInfo.View))
            {
                ((ISchedulerViewInfo)this.schedulerInfo).UpdateTimelineView(true);
            }

            // A remembered appointment selection causes a selection refresh, which also clears the
            // remembered appointment.
            if (this.selectedAppointment != null)
            {
                this.UpdateSelection();
            }
        }
        #endregion

        #region TimeIndicator Initializing method

        /// <summary>
        /// The minute timer is created only if the current time indicator is shown at construction;
        /// it is started later, when the current child shows today. The today timer is created and
        /// started here.
        /// </summary>
        private void InitializeTimeIndicatorTimer()
        {
            if (SchedulerViewHelper.GetTimeSlotSettings(this.schedulerInfo).ShowCurrentTimeIndicator)
            {
                this.currentTimeIndicatorTimer = new System.Timers.Timer(60000);
            }

            // The first tick comes 100 ms before midnight. For example, at 22:00 the interval is
            // 7,200,000 - 100 = 7,199,900 ms; within those last 100 ms it is 1 ms, the tick at once.
            // Later intervals are 24 h minus 100 ms.
            var now = DateTime.Now;
            var span = now.Date.AddDays(1) - now;
            var context = Math.Max(1, span.TotalMilliseconds - 100);
            this.todayTimer = new System.Timers.Timer(context);
            this.StartTodayTimerElapsed();
        }

        #endregion

        #region Update methods

        /// <summary>
        /// Refreshes the today state of the child at index. For time slot views with the indicator
        /// on, it also starts or stops the minute timer depending on whether that child shows
        /// today.
        /// </summary>
        private void UpdateCurrentTimeHighlights(int index)
        {
            if (this.Children.Count > 0)
                (this.Children[index] as INotifySchedulerLayout).UpdateTodayTimer();

            //The current time indicator only appears in day, week, workweek, timeline day, timeline week, and work week views.
            if (this.schedulerInfo.View == SchedulerView.Month || this.schedulerInfo.View == SchedulerView.TimelineMonth)
                return;

            // With the indicator off in the current settings, the minute timer is left as it is.
            if (!SchedulerViewHelper.GetTimeSlotSettings(this.schedulerInfo).ShowCurrentTimeIndicator)
                return;

            this.TriggerCurrentTimeIndicatorTimerElapsed(index);
        }

        /// <summary>
        /// The minute timer runs only while the child at index shows today and the indicator can be
        /// shown for this view and time zone; it stops once that child no longer shows today. It is
        /// started before its handler is attached, and the Enabled checks keep the handler from
        /// being attached twice.
        /// </summary>
        private void TriggerCurrentTimeIndicatorTimerElapsed(int index)
        {
            if (this.currentTimeIndicatorTimer == null)
                return;
            var isVisibleDate = GetVisibleDateForView(index).Contains(DateTime.Today.Date);
            if (SchedulerViewHelper.CanShowCurrentTimeIndicator(SchedulerViewHelper.GetTimeSlotSettings(this.schedulerInfo), this.schedulerInfo.View, this.schedulerInfo.TimeZone) && isVisibleDate && !this.currentTimeIndicatorTimer.Enabled)
            {
                this.currentTimeIndicatorTimer.Start();
                this.currentTimeIndicatorTimer.Elapsed += this.proxy.OnCurrentTimeIndicatorElapsed;
            }
            else if (this.currentTimeIndicatorTimer.Enabled && !isVisibleDate)
            {
                this.currentTimeIndicatorTimer.Elapsed -= proxy.OnCurrentTimeIndicatorElapsed;
                this.currentTimeIndicatorTimer.Stop();
            }
        }

        /// <summary>
        /// Starting and subscribing happen together behind the Enabled guard, so repeated calls
        /// attach a single handler.
        /// </summary>
        private void StartTodayTimerElapsed()
        {
            if (this.todayTimer != null && !this.todayTimer.Enabled)
            {
                this.todayTimer.Start();
                this.todayTimer.Elapsed += this.proxy.OnTodayTimerElapsed;
            }
        }

        /// <summary>
        /// Unsubscribing and stopping happen together behind the Enabled guard, so a stopped timer
        /// is left untouched.
        /// </summary>
        private void StopTodayTimerElapsed()
        {
            if (this.todayTimer != null && this.todayTimer.Enabled)
            {
                this.todayTimer.Elapsed -= proxy.OnTodayTimerElapsed;
                this.todayTimer.Stop();
            }
        }

        /// <summary>
        /// Moves the current time indicator on the on-screen child when it is a time slot layout.
        /// </summary>
        private void OnCurrentTimeIndicatorElapsed(object sender, ElapsedEventArgs e)
        {
            if (this.Children[this.CurrentChildIndex] is INotifyTimeSlotLayout child)
                child.UpdateCurrentTimeIndicator();
        }

        #endregion

        #region visiible date helper method

        /// <summary>
        /// Rebuilds all three ranges around displayDate and makes slot 1 current at Position 0. In
        /// a left-to-right layout, slot 0 receives the range from the previous view start and slot
        /// 2 the range from the next view start. In right-to-left they are swapped, so the earlier
        /// range is arranged after the current child.
        /// </summary>
        private void UpdateVisibleDates(DateTime displayDate)
        {
            // currentSchedulerView is updated here, which is why callers read it beforehand to
            // keep the old view.
            this.currentSchedulerView = this.schedulerInfo.View;
            var viewSetting = SchedulerViewHelper.GetTimeSlotSettings(this.schedulerInfo);
            var monthSettings = this.schedulerInfo.MonthView;
            var firstDayOfWeek = this.schedulerInfo.FirstDayOfWeek;
            // The display date loses its time of day before the range helpers use it.
            var displayDate_ = new DateTime(displayDate.Year, displayDate.Month, displayDate.Day);
            DateTime nextDate_, previousDate_;
            var monthWeekCount = SchedulerViewHelper.GetNumberOfVisibleWeeks(monthSettings);
            if (this.schedulerInfo.IsRTLLayout)
            {
                previousDate_ = SchedulerDateTimeHelper.GetPreviousViewStartDate(this.currentSchedulerView, viewSetting.NumberOfVisibleDays, monthWeekCount, displayDate_, SchedulerViewHelper.GetNonWorkingDays(this.schedulerInfo.View, viewSetting, monthSettings));
                nextDate_ = SchedulerDateTimeHelper.GetNextViewStartDate(this.currentSchedulerView, viewSetting.NumberOfVisibleDays, monthWeekCount, displayDate_, SchedulerViewHelper.GetNonWorkingDays(this.schedulerInfo.View, viewSetting, monthSettings));
            }
            else
            {
                nextDate_ = SchedulerDateTimeHelper.GetPreviousViewStartDate(this.currentSchedulerView, viewSetting.NumberOfVisibleDays, monthWeekCount, displayDate_, SchedulerViewHelper.GetNonWorkingDays(this.schedulerInfo.View, viewSetting, monthSettings));
                previousDate_ = SchedulerDateTimeHelper.GetNextViewStartDate(this.currentSchedulerView, viewSetting.NumberOfVisibleDays, monthWeekCount, displayDate_, SchedulerViewHelper.GetNonWorkingDays(this.schedulerInfo.View, viewSetting, monthSettings));
            }
            var weekDays = SchedulerViewHelper.GetNonWorkingDays(this.currentSchedulerView, viewSetting, monthSettings);
            // All three ranges share one date count, taken from the view, the number of visible
            // days, the week count and the non-working days.
            var visibleDatesCount = SchedulerDateTimeHelper.GetViewDatesCount(this.currentSchedulerView, viewSetting.NumberOfVisibleDays, monthWeekCount, SchedulerViewHelper.GetNonWorkingDays(this.schedulerInfo.View, viewSetting, monthSettings));
            var hideNonworkingDays = SchedulerViewHelper.IsNonWorkingDaysHidden(this.schedulerInfo);
            this.currentViewVisibleDates = SchedulerDateTimeHelper.GetVisibleDates(displayDate_, weekDays, firstDayOfWeek, visibleDatesCount, this.schedulerInfo, hideNonworkingDays);
            this.previousViewVisibleDates = SchedulerDateTimeHelper.GetVisibleDates(nextDate_, weekDays, firstDayOfWeek, visibleDatesCount, this.schedulerInfo, hideNonworkingDays);
            this.nextViewVisibleDates = SchedulerDateTimeHelper.GetVisibleDates(previousDate_, weekDays, firstDayOfWeek, visibleDatesCount, this.schedulerInfo, hideNonworkingDays);
            // For timeline month, each range keeps only the dates GetCurrentMonthDates returns.
            if (this.currentSchedulerView == SchedulerView.TimelineMonth)
            {
                this.currentViewVisibleDates = SchedulerDateTimeHelper.GetCurrentMonthDates(this.currentViewVisibleDates);
                this.previousViewVisibleDates = SchedulerDateTimeHelper.GetCurrentMonthDates(this.previousViewVisibleDates);
                this.nextViewVisibleDates = SchedulerDateTimeHelper.GetCurrentMonthDates(this.nextViewVisibleDates);
            }

            // visibleDates becomes the slot 1 list object itself, so reference lookups in the
            // disabled dates cache match it.
            this.visibleDates = this.currentViewVisibleDates;
            this.CurrentChildIndex = 1;
            this.Position = 0;
        }

        /// <summary>
        /// Computes the range following the new visibleDates and stores it in the slot after the
        /// new current one, while CurrentChildIndex still holds the old slot. From old slot 0 the
        /// new current is 1 and slot 2 is filled; from 1, slot 0; from 2, slot 1. In right-to-left
        /// layouts the preceding range is computed instead, matching the swapped order.
        /// </summary>
        private void UpdateNextViewVisibleDates()
        {
            var schedulerView = this.schedulerInfo.View;
            var viewSetting = SchedulerViewHelper.GetTimeSlotSettings(this.schedulerInfo);
            var monthSettings = this.schedulerInfo.MonthView;
            var firstDayOfWeek = this.schedulerInfo.FirstDayOfWeek;
            var oldVisibleDates = this.visibleDates;
            // The step starts from the first date of the new current range.
            var displayDate = oldVisibleDates[0];
            var monthWeekCount = SchedulerViewHelper.GetNumberOfVisibleWeeks(monthSettings);
            if (schedulerView == SchedulerView.Month && monthWeekCount == 6)
            {
                // For a six-week month, the middle date, such as index 21 of 42 dates, anchors the
                // step instead of the first date.
                displayDate = oldVisibleDates[oldVisibleDates.Count / 2];
            }
            DateTime nextDate_;
            if (this.schedulerInfo.IsRTLLayout)
            {
                nextDate_ = SchedulerDateTimeHelper.GetPreviousViewStartDate(schedulerView, viewSetting.NumberOfVisibleDays, monthWeekCount, displayDate, SchedulerViewHelper.GetNonWorkingDays(this.schedulerInfo.View, viewSetting, monthSettings));
            }
            else
            {
                nextDate_ = SchedulerDateTimeHelper.GetNextViewStartDate(schedulerView, viewSetting.NumberOfVisibleDays, monthWeekCount, displayDate, viewSetting.NonWorkingDays);
            }
            var weekDays = SchedulerViewHelper.GetNonWorkingDays(schedulerView, viewSetting, monthSettings);
            var hideNonworkingDays = SchedulerViewHelper.IsNonWorkingDaysHidden(this.schedulerInfo);
            var visibleDates = SchedulerDateTimeHelper.GetVisibleDates(nextDate_, weekDays, firstDayOfWeek, SchedulerDateTimeHelper.GetViewDatesCount(schedulerView, viewSetting.NumberOfVisibleDays, monthWeekCount, SchedulerViewHelper.GetNonWorkingDays(this.schedulerInfo.View, viewSetting, monthSettings)), this.schedulerInfo, hideNonworkingDays);
            if (schedulerView == SchedulerView.TimelineMonth)
            {
                visibleDates = SchedulerDateTimeHelper.GetCurrentMonthDates(visibleDates);
            }
            if (this.CurrentChildIndex == 0)
            {
                this.nextViewVisibleDates = visibleDates;
            }
            else if (this.CurrentChildIndex == 1)
            {
                this.previousViewVisibleDates = visibleDates;
            }
            else
            {
                this.currentViewVisibleDates = visibleDates;
            }
        }

        /// <summary>
        /// Counterpart of UpdateNextViewVisibleDates for a backward step. From old slot 0 the new
        /// current is 2 and slot 1 is filled; from 1, slot 2; from 2, slot 0.
        /// </summary>
        private void UpdatePreviousViewVisibleDates()
        {
            var scheduleView = this.schedulerInfo.View;
            var viewSetting = SchedulerViewHelper.GetTimeSlotSettings(this.schedulerInfo);
            var monthSettings = this.schedulerInfo.MonthView;
            var firstDayOfWeek = this.schedulerInfo.FirstDayOfWeek;
            var oldVisibleDates = this.visibleDates;
            var displayDate = oldVisibleDates[0];
            var monthWeekCount = SchedulerViewHelper.GetNumberOfVisibleWeeks(monthSettings);
            if (scheduleView == SchedulerView.Month && monthWeekCount == 6)
            {
                displayDate = oldVisibleDates[oldVisibleDates.Count / 2];
            }
            DateTime nextDate_;
            if (this.schedulerInfo.IsRTLLayout)
            {
                nextDate_ = SchedulerDateTimeHelper.GetNextViewStartDate(scheduleView, viewSetting.NumberOfVisibleDays, monthWeekCount, displayDate, SchedulerViewHelper.GetNonWorkingDays(this.schedulerInfo.View, viewSetting, monthSettings));
            }
            else
            {
                nextDate_ = SchedulerDateTimeHelper.GetPreviousViewStartDate(scheduleView, viewSetting.NumberOfVisibleDays, monthWeekCount, displayDate, SchedulerViewHelper.GetNonWorkingDays(this.schedulerInfo.View, viewSetting, monthSettings));
            }
            var weekDays = SchedulerViewHelper.GetNonWorkingDays(scheduleView, viewSetting, monthSettings);
            var hideNonworkingDays = SchedulerViewHelper.IsNonWorkingDaysHidden(this.schedulerInfo);
            var visibleDates = SchedulerDateTimeHelper.GetVisibleDates(nextDate_, weekDays, firstDayOfWeek, SchedulerDateTimeHelper.GetViewDatesCount(scheduleView, viewSetting.NumberOfVisibleDays, monthWeekCount, SchedulerViewHelper.GetNonWorkingDays(this.schedulerInfo.View, viewSetting, monthSettings)), this.schedulerInfo, hideNonworkingDays);
            if (scheduleView == SchedulerView.TimelineMonth)
            {
                visibleDates = SchedulerDateTimeHelper.GetCurrentMonthDates(visibleDates);
            }

            if (this.CurrentChildIndex == 0)
            {
                this.currentViewVisibleDates = visibleDates;
            }
            else if (this.CurrentChildIndex == 1)
            {
                this.nextViewVisibleDates = visibleDates;
            }
            else
            {
                this.previousViewVisibleDates = visibleDates;
            }
        }

        /// <summary>
        /// After a slot rotation, only the slot refilled by UpdateNextViewVisibleDates or
        /// UpdatePreviousViewVisibleDates gets new dates. For example, a previous step from old
        /// slot 1 pushes nextViewVisibleDates to child 2. Nothing is pushed unless all three
        /// children exist, but every child's semantics nodes are told whether that child is
        /// current.
        /// </summary>
        void UpdateVisibleDatesChange(bool isPreviousAnimation, int previousCurrentIndex)
        {
            if (isPreviousAnimation)
            {
                if (previousCurrentIndex == 0)
                {
                    if (this.Children.Count == 3)
                        (this.Children[1] as INotifySchedulerLayout)?.UpdateVisibleDatesChange(currentViewVisibleDates, false);
                }
                else if (previousCurrentIndex == 1)
                {
                    if (this.Children.Count == 3)
                        (this.Children[2] as INotifySchedulerLayout)?.UpdateVisibleDatesChange(nextViewVisibleDates, false);
                }
                else
                {
                    if (this.Children.Count == 3)
                        (this.Children[0] as INotifySchedulerLayout)?.UpdateVisibleDatesChange(previousViewVisibleDates, false);
                }
            }
            else
            {
                if (previousCurrentIndex == 0)
                {
                    if (this.Children.Count == 3)
                        (this.Children[2] as INotifySchedulerLayout)?.UpdateVisibleDatesChange(nextViewVisibleDates, false);
                }
                else if (previousCurrentIndex == 1)
                {
                    if (this.Children.Count == 3)
                        (this.Children[0] as INotifySchedulerLayout)?.UpdateVisibleDatesChange(previousViewVisibleDates, false);
                }
                else
                {
                    if (this.Children.Count == 3)
                        (this.Children[1] as INotifySchedulerLayout)?.UpdateVisibleDatesChange(currentViewVisibleDates, false);
                }
            }

            for (int i = 0; i < this.Children.Count; i++)
            {
                (this.Children[i] as INotifySchedulerLayout)?.UpdateSemanticsNodes(i == this.CurrentChildIndex);
            }
        }

        /// <summary>
        /// Points visibleDates at a neighbour list chosen from the still-old CurrentChildIndex. It
        /// then removes every cache entry for another list, so only the new current list stays
        /// cached until the neighbours are computed again.
        /// </summary>
        private void UpdateCurrentViewVisibleDates(bool isNextView = false)
        {
            if (isNextView)
            {
                if (this.CurrentChildIndex == 0)
                    this.visibleDates = this.currentViewVisibleDates;
                else if (this.CurrentChildIndex == 1)
                    this.visibleDates = this.nextViewVisibleDates;
                else
                    this.visibleDates = this.previousViewVisibleDates;
            }
            else
            {
                if (this.CurrentChildIndex == 0)
                    this.visibleDates = this.nextViewVisibleDates;
                else if (this.CurrentChildIndex == 1)
                    this.visibleDates = this.previousViewVisibleDates;
                else
                    this.visibleDates = this.currentViewVisibleDates;
            }

            foreach (var key in disabledDatesDictionary.Keys)
            {
                if (this.visibleDates != key)
                    disabledDatesDictionary.Remove(key);
            }
        }

        /// <summary>
        /// Full refresh after all three ranges were rebuilt. It covers today and indicator state
        /// for the current slot, and it tells the scheduler the old view and dates. Every child
        /// gets its slot's dates, the current list's disabled dates are cached, and appointments
        /// reload.
        /// </summary>
        void UpdateVisibleDatesChange(SchedulerView oldScheduleView, List<DateTime> oldVisibleDates)
        {
            this.UpdateCurrentTimeHighlights(this.CurrentChildIndex);
            this.schedulerInfo.UpdateVisibleDates(this.visibleDates, oldVisibleDates
                                    , oldScheduleView
                                    , GetNextViewVisibleDate(true)
                                    , GetNextViewVisibleDate(false));

            // Each child receives the list for its own slot and a flag saying whether it is
            // current.
            for (int i = 0; i < this.Children.Count; i++)
            {
                (this.Children[i] as INotifySchedulerLayout)?.UpdateVisibleDatesChange(this.GetVisibleDateForView(i), i == this.CurrentChildIndex);
            }
            GetDisabledDates(this.visibleDates);
            this.UpdateCurrentViewVisibleAppointments();
        }

        /// <summary>
        /// Adds the children to an empty child list in slot order, so Children[i] is slot i.
        /// </summary>
        void AddScrollViewChildren()
        {
            for (int i = 0; i < ChildCount; i++)
            {
                var schedulerView = GetSchedulerView(i);
                this.Add(schedulerView);
            }
        }

        private void UpdateCurrentViewVisibleAppointments()
        {
            if (this.schedulerInfo.CanRaiseQueryAppointments())
                return;

            this.schedulerInfo.UpdateVisibleAppointment();
        }

        /// <summary>
        /// Builds the child for slot index as a timeline, day or month control, depending on the
        /// view. Only the current slot gets its disabled dates, the selected date and, for day
        /// controls, the appointments. The disabled dates of visibleDates must already be cached.
        /// </summary>
        private SchedulerLayout GetSchedulerView(int index)
        {
            var currentSchedulerView = this.schedulerInfo.View;
            var disabledDates = this.CurrentChildIndex == index ? this.disabledDatesDictionary[this.visibleDates] : new List<DateTime>();
            var selectedDate = this.CurrentChildIndex == index ? this.schedulerInfo.SelectedDate : null;
            if (SchedulerViewHelper.IsTimelineView(currentSchedulerView))
            {
                return new TimelineViewControl(this.schedulerInfo, this.GetVisibleDateForView(index), disabledDates, selectedDate, index == this.CurrentChildIndex);
            }
            else if (currentSchedulerView != SchedulerView.Month)
            {
                return new DayViewControl(this.schedulerInfo, this.GetVisibleDateForView(index), disabledDates, this.CurrentChildIndex == index ? this.visibleAppointments : new List<SchedulerAppointment>(), selectedDate, index == this.CurrentChildIndex);
            }
            else
            {
                return new MonthViewLayout(this.schedulerInfo, this.GetVisibleDateForView(index), disabledDates, selectedDate, index == this.CurrentChildIndex);
            }
        }

        /// <summary>
        /// Maps a slot to its list: the current slot to visibleDates, the slot after it to the next
        /// list, and the remaining slot to the previous list.
        /// </summary>
        private List<DateTime> GetVisibleDateForView(int index)
        {
            if (index == this.CurrentChildIndex)
                return this.visibleDates;
            else if ((this.CurrentChildIndex + 1) % ChildCount == index)
                return GetNextViewVisibleDate(true);
            else
                return GetNextViewVisibleDate(false);
        }

        /// <summary>
        /// Caches disabled dates for a list the first time it is seen. Dates failing
        /// IsSelectableDayPredicate are disabled, and with no predicate the list is empty. A list
        /// already cached returns without any work.
        /// </summary>
        private void GetDisabledDates(List<DateTime> visibleDates)
        {
            if (!this.disabledDatesDictionary.ContainsKey(visibleDates))
            {
                var disabledDates = new List<DateTime>();
                for (int i = 0; i < visibleDates.Count; i++)
                {
                    if (this.schedulerInfo.IsSelectableDayPredicate != null && !this.schedulerInfo.IsSelectableDayPredicate(visibleDates[i]))
                        disabledDates.Add(visibleDates[i]);
                }

                this.disabledDatesDictionary.Add(visibleDates, disabledDates);

                // Only children holding this very list object receive the result, with a flag for
                // the current one.
                for (int i = 0; i < this.Children.Count; i++)
                {
                    var childView = (INotifySchedulerLayout)this.Children[i];
                    if (childView.VisibleDates == visibleDates)
                        childView.UpdateDisabledDatesChange(disabledDates, i == this.CurrentChildIndex);
                }
            }
        }

        /// <summary>
        /// Returns the cached disabled dates of the current list. The entry has to exist, since the
        /// indexer looks keys up by list reference.
        /// </summary>
        internal List<DateTime> GetDisabledDates()
        {
            return this.disabledDatesDictionary[this.visibleDates];
        }

        /// <summary>
        /// Caches the list if needed, then returns its disabled dates.
        /// </summary>
        internal List<DateTime> GetMonthDisabledDates(List<DateTime> visibleDates)
        {
            this.GetDisabledDates(visibleDates);
            return this.disabledDatesDictionary[visibleDates];
        }

        /// <summary>
        /// Drag and resize queries go to the current child. With no children, these methods return
        /// defaults: a default date with a null resource, null, or None.
        /// </summary>
        internal (DateTime dateTime, SchedulerResource sourceResource) GetPositionToDateTime(Microsoft.Maui.Graphics.Rect appViewRect, Point dragStartPoint, Point draggingPoint)
        {
            if (this.Children.Count == 0)
                return (new DateTime(), null);

            return ((INotifySchedulerLayout)this.Children[this.CurrentChildIndex]).GetPositionToDateTime(appViewRect, dragStartPoint, draggingPoint);
        }

        internal DateTime? GetResizePositionToDateTime(Point resizingPoint)
        {
            if (this.Children.Count == 0)
                return null;

            return ((INotifySchedulerLayout)this.Children[this.CurrentChildIndex]).GetResizePositionToDateTime(resizingPoint);
        }

        internal AutoScrollPosition GetAutoScrollPosition(AppointmentViewInfo appViewInfo, Point dragStartPoint, Point draggingPoint)
        {
            if (this.Children.Count == 0)
                return AutoScrollPosition.None;

            return ((INotifySchedulerLayout)this.Children[this.CurrentChildIndex]).GetAutoScrollPosition(appViewInfo, dragStartPoint, draggingPoint);
        }

        internal AutoScrollPosition GetAutoScrollPositionResize(AppointmentViewInfo appViewInfo, Point resizingPoint)
        {
            if (this.Children.Count == 0)
                return AutoScrollPosition.None;

            return ((INotifySchedulerLayout)this.Children[this.CurrentChildIndex]).GetAutoScrollPositionResize(appViewInfo, resizingPoint);
        }

        /// <summary>
        /// Only day controls redraw their resource view.
        /// </summary>
        internal void ResourceViewInvalidateDrawView()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is DayViewControl dayView)
                {
                    dayView.ResourceViewInvalidateDrawView();
                }
            }
        }

        /// <summary>
        /// Month children rebuild their resource layout, and day controls remove their horizontal
        /// resource header, with the current one flagged. Selection is reapplied afterwards.
        /// </summary>
        internal void RemoveHorizontalResourceViewLayout()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is MonthViewLayout monthViewLayout)
                {
                    monthViewLayout.UpdateHorizontalResourceViewLayout();
                }
                else
                {
                    if (this.Children[i] is DayViewControl dayView)
                    {
                        dayView.RemoveHorizontalResourceViewHeaderLayout(i == this.CurrentChildIndex ? true : false);
                    }
                }
            }
            UpdateSelection();
        }

        /// <summary>
        /// Day controls add their horizontal resource header, and month children rebuild their
        /// resource layout. Selection is reapplied inside the loop, once after each child redraws.
        /// </summary>
        internal void AddHorizontalResourceViewHeaderLayout()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is DayViewControl dayView)
                {
                    dayView.AddHorizontalResourceViewHeaderLayout(i == this.CurrentChildIndex ? true : false);
                }
                else if (this.Children[i] is MonthViewLayout monthViewLayout)
                {
                    monthViewLayout.UpdateHorizontalResourceViewLayout();
                }
                ((INotifySchedulerLayout)this.Children[i]).InvalidateDrawView(null);
                UpdateSelection();
            }
        }

        internal void InvalidateLayoutMeasure(bool isCollectionChanged)
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is DayViewControl dayViewControl)
                {
                    dayViewControl.InvalidateLayoutMeasure(isCollectionChanged);
                }
                else if (this.Children[i] is MonthViewLayout monthViewLayout)
                {
                    monthViewLayout.InvalidateLayoutMeasure(isCollectionChanged);
                }
            }
        }

        /// <summary>
        /// Month children and day controls update their resource header height; other children are
        /// skipped.
        /// </summary>
        internal void UpdateResourceHeaderHeightChanged()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is MonthViewLayout)
                {
                    (this.Children[i] as MonthViewLayout)?.UpdateResourceHeaderHeightChanged();
                }
                else
                {
                    (this.Children[i] as DayViewControl)?.UpdateResourceHeaderHeightChanged();
                }
            }
        }

        /// <summary>
        /// Asks the current month child whether the inline view can show. Any other child, or an
        /// index out of range, gives false with -1 indices.
        /// </summary>
        internal (bool, int, int) CanShowAppointmentsInlineView()
        {
            if (this.Children.Count > 0 && this.CurrentChildIndex >= 0 && this.CurrentChildIndex < this.Children.Count)
            {
                return (this.Children[this.CurrentChildIndex] as MonthViewLayout)?.CanShowAppointmentsInlineView() ?? (false, -1, -1);
            }

            return (false, -1, -1);
        }

        /// <summary>
        /// Empties the appointment list of the child at index, and does nothing when there are no
        /// children. Navigation calls it on the slot that stops being current.
        /// </summary>
        private void ClearSchedulerViewAppointment(int index)
        {
            if (this.Children.Count == 0)
                return;

            (this.Children[index] as INotifySchedulerLayout).UpdateVisibleAppointments(new List<SchedulerAppointment>(), false);
        }

        /// <summary>
        /// Remembers the first SchedulerAppointment among the given objects. A null or empty list,
        /// or one with no appointment, clears it.
        /// </summary>
        internal void SetSelectedAppointment(List<object> appointments = null)
        {
            if (appointments == null || appointments.Count == 0)
            {
                selectedAppointment = null;
            }
            else
            {
                this.selectedAppointment = appointments.OfType<SchedulerAppointment>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Clears the remembered appointment and passes the selected date to the current child and
        /// null to the others.
        /// </summary>
        internal void UpdateSelection()
        {
            SetSelectedAppointment(null);
            // Update the selection status of views on other scroll offsets also
            for (int i = 0; i < this.Children.Count; i++)
            {
                var child = (INotifySchedulerLayout)this.Children[i];
                if (child != null)
                {
                    child.UpdateSelection(i == this.CurrentChildIndex ? this.schedulerInfo.SelectedDate : null, null, null);
                }
            }
        }

        /// <summary>
        /// Sends key navigation to the current child with the given date and resource, passing true
        /// where ProcessOnArrowKeyPress passes false.
        /// </summary>
        internal void UpdateSelectionOnKeyNavigation(KeyEventArgs args, DateTime selectedDateTime, SchedulerResource schedulerResource = null)
        {
            if (this.Children.Count > this.CurrentChildIndex)
            {
                var selectionView = this.Children[this.CurrentChildIndex] as INotifySchedulerLayout;
                selectionView?.OnKeyDown(args, selectedDateTime, true, schedulerResource);
            }
        }

        /// <summary>
        /// Handles the enter key press for scheduler.
        /// </summary>
        /// <returns>Returns a bool value representing whether to open context menu or not.</returns>
        internal bool ProcessOnEnterKeyPress()
        {
            // A remembered appointment takes priority over a selected cell. With a resource view
            // and a selected resource id, the matching resource is passed along.
            if (this.selectedAppointment != null)
            {
                SchedulerResource resource = null;
                if ((ResourceViewHelper.CanShowResourceView(this.schedulerInfo) || SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerInfo))
                    && this.schedulerInfo.ResourceView.SelectedResourceId != null)
                {
                    resource = this.schedulerInfo.SchedulerResources.FirstOrDefault(r => r.Id.Equals(this.schedulerInfo.ResourceView.SelectedResourceId));
                }
                // Provides support to show context menu for selected appointment
                ((IInteractionInfo)this.schedulerInfo).TriggerSchedulerInteractionEvent(true, 1, null, SchedulerElement.Appointment, new List<object>() { this.selectedAppointment }, false, resource);
                return true;
            }
            else if (this.schedulerInfo.SelectedDate != null && this.visibleDates.Contains(this.schedulerInfo.SelectedDate.Value.Date))
            {
                SchedulerResource resource = null;
                if ((ResourceViewHelper.CanShowResourceView(this.schedulerInfo) || SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerInfo))
                        && this.schedulerInfo.ResourceView.SelectedResourceId != null)
                {
                    resource = this.schedulerInfo.SchedulerResources.FirstOrDefault(r => r.Id.Equals(this.schedulerInfo.ResourceView.SelectedResourceId));
                }
                // Month views pass the appointments of the selected cell; other views pass none.
                var appointments = this.schedulerInfo.View != SchedulerView.Month ? null : AppointmentHelper.GetMonthCellAppointments(this.visibleAppointments, this.schedulerInfo.SelectedDate.Value)?.Cast<object>().ToList();
                // Provides support to show context menu for selected cell 
                if (this.schedulerInfo.CanShowAppointmentsInlineView().Item1)
                {
                    ((this.Children[this.CurrentChildIndex] as MonthViewLayout))?.CloseInlineView(true);
                }
                else
                {
                    // If the inline view is open it is closed; otherwise a month child with inline
                    // appointments opens it for the selected date.
                    if (this.schedulerInfo.MonthView.ShowAppointmentsInline && this.Children[this.CurrentChildIndex] is MonthViewLayout child)
                        child.HandleInlineViewTap(this.schedulerInfo.SelectedDate.Value, resource);
                }
                ((IInteractionInfo)this.schedulerInfo).TriggerSchedulerInteractionEvent(true, 1, this.schedulerInfo.SelectedDate.Value, SchedulerElement.SchedulerCell, appointments, false, resource);
                return true;
            }
            return false;
        }

        internal void ProcessOnKeyDown(KeyEventArgs args)
        {
            // In day view, arrow keys are marked handled and ignored while any slot navigation
            // animation runs.
            if (args.Key == KeyboardKey.Left || args.Key == KeyboardKey.Right || args.Key == KeyboardKey.Up || args.Key == KeyboardKey.Down)
            {
                if (this.schedulerInfo.View == SchedulerView.Day)
                {
                    if (this.AnimationIsRunning("NextViewNavigation") || this.AnimationIsRunning("PreviousViewNavigation") || this.AnimationIsRunning("Navigation") || this.AnimationIsRunning("ResetNavigation"))
                    {
                        args.Handled = true;
                        return;
                    }
                }
                this.ProcessOnArrowKeyPress(args);
                return;
            }
            else if (args.Key == KeyboardKey.Delete)
            {
                // Delete the selected appointment
                if (this.selectedAppointment == null)
                    return;

                // Delete removes the remembered appointment through the scheduler and then forgets
                // it.
                this.schedulerInfo.RemoveAppointment(this.selectedAppointment);
                this.selectedAppointment = null;
            }
            else if (args.Key == KeyboardKey.Tab)
            {
                ProcessOnTabKeyPress(args);
            }
        }

        /// <summary>
        /// Arrow keys start from the selected date when it is in the current range, otherwise from
        /// the remembered appointment's ActualStartTime. With neither, nothing happens.
        /// </summary>
        private void ProcessOnArrowKeyPress(KeyEventArgs args)
        {
            DateTime? selectedDateTime = null;
            if (this.schedulerInfo.SelectedDate != null && visibleDates.Contains(this.schedulerInfo.SelectedDate.Value.Date))
            {
                selectedDateTime = this.schedulerInfo.SelectedDate.Value;
            }
            else if (this.selectedAppointment != null)
            {
                selectedDateTime = this.selectedAppointment.ActualStartTime;
            }

            if (selectedDateTime.HasValue && this.Children.Count > this.CurrentChildIndex)
            {
                var selectionView = this.Children[this.CurrentChildIndex] as INotifySchedulerLayout;
                selectionView?.OnKeyDown(args, selectedDateTime.Value, false, null);
            }
        }

        /// <summary>
        /// Tab needs a remembered appointment or a selected date inside the current range. In month
        /// view it works only in Text display mode, and not while the current child shows
        /// indicators.
        /// </summary>
        private void ProcessOnTabKeyPress(KeyEventArgs args)
        {
            if (this.selectedAppointment == null && (this.schedulerInfo.SelectedDate == null || !visibleDates.Contains(this.schedulerInfo.SelectedDate.Value.Date)))
            {
                return;
            }

            if (this.schedulerInfo.View == SchedulerView.Month)
            {
                if (this.schedulerInfo.MonthView.AppointmentDisplayMode != SchedulerMonthAppointmentDisplayMode.Text)
                    return;

                if (this.Children.Count > this.CurrentChildIndex)
                {
                    if (this.Children[this.CurrentChildIndex] is INotifyMonthLayout monthLayout && monthLayout.IsAppointmentIndicatorMode())
                    {
                        return;
                    }
                }
            }

            this.ProcessAppointmentSelection(args, this.schedulerInfo.SelectedDate, this.selectedAppointment);
        }

        /// <summary>
        /// Finds the next appointment for Tab in the current range, or moves to the page holding
        /// the next one when there is none. When the current child does not select a found
        /// appointment, the search repeats from that appointment, walking on until one is selected
        /// or none is left.
        /// </summary>
        private void ProcessAppointmentSelection(KeyEventArgs args, DateTime? dateTime, SchedulerAppointment appointment, SchedulerResource selectedResource = null)
        {
            SchedulerAppointment schedulerAppointment = null;
            if (this.visibleAppointments != null && this.visibleAppointments.Count > 0)
            {
                // With resources shown, the search also tracks the resource of the next
                // appointment and may change selectedResource.
                if ((ResourceViewHelper.CanShowResourceView(this.schedulerInfo) || SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerInfo)))
                {
                    schedulerAppointment = KeyNavigationHelper.FindVisibleResourceNextAppointment(this.schedulerInfo, this.visibleAppointments, this.visibleDates, args, dateTime, ref selectedResource, appointment, this.schedulerInfo.ResourceView.SelectedResourceId);
                }
                else
                {
                    schedulerAppointment = KeyNavigationHelper.FindVisibleNextAppointment(this.schedulerInfo, this.visibleAppointments, this.visibleDates, args, dateTime, appointment);
                }
            }

            // With no next appointment here, the resource is reset and the helper looks for the
            // start time of one on another page. A null result leaves the key unhandled.
            if (schedulerAppointment == null)
            {
                selectedResource = null;
                var nextPageDateTime = KeyNavigationHelper.FindNextViewAppointmentStartTime(this.schedulerInfo, args, this.visibleDates, ref selectedResource, this.schedulerInfo.FirstDayOfWeek);
                if (nextPageDateTime != null)
                {
                    // Moving to that page fades in, shows the busy indicator while loading, and
                    // forgets the remembered appointment.
                    this.UpdateOpacityAnimation("DisplayDateSwitchingAnimation");
                    this.StartBusyIndicator();
                    this.UpdateDisplayDate(nextPageDateTime.Value);
                    this.selectedAppointment = null;
                    if (SchedulerViewHelper.IsTimelineView(this.schedulerInfo.View) && this.schedulerInfo.View != SchedulerView.TimelineMonth)
                    {
                        // The target time is kept inside the shown hours. With StartHour 9,
                        // EndHour 18 and a 30-minute interval, 07:00 becomes 09:00 and 18:15
                        // becomes 17:30, the start of the last slot.
                        if (nextPageDateTime.Value.TimeOfDay.TotalMinutes < TimeSpan.FromHours(this.schedulerInfo.TimelineView.StartHour).TotalMinutes)
                        {
                            nextPageDateTime = nextPageDateTime.Value.Date.AddMinutes(TimeSpan.FromHours(this.schedulerInfo.TimelineView.StartHour).TotalMinutes);
                        }
                        else if (nextPageDateTime.Value.TimeOfDay.TotalMinutes >= TimeSpan.FromHours(this.schedulerInfo.TimelineView.EndHour).TotalMinutes)
                        {
                            nextPageDateTime = nextPageDateTime.Value.Date.AddMinutes(TimeSpan.FromHours(this.schedulerInfo.TimelineView.EndHour).TotalMinutes - this.schedulerInfo.TimelineView.TimeInterval.TotalMinutes);
                        }
                    }
                    else if (SchedulerViewHelper.IsVerticalTimeSlotView(this.schedulerInfo.View))
                    {
                        if (nextPageDateTime.Value.TimeOfDay.TotalMinutes < TimeSpan.FromHours(this.schedulerInfo.DaysView.StartHour).TotalMinutes)
                        {
                            nextPageDateTime = nextPageDateTime.Value.Date.AddMinutes(TimeSpan.FromHours(this.schedulerInfo.DaysView.StartHour).TotalMinutes);
                        }
                        else if (nextPageDateTime.Value.TimeOfDay.TotalMinutes >= TimeSpan.FromHours(this.schedulerInfo.DaysView.EndHour).TotalMinutes)
                        {
                            nextPageDateTime = nextPageDateTime.Value.Date.AddMinutes(TimeSpan.FromHours(this.schedulerInfo.DaysView.EndHour).TotalMinutes - this.schedulerInfo.DaysView.TimeInterval.TotalMinutes);
                        }
                    }
                    ((IInteractionInfo)this.schedulerInfo).TriggerSchedulerInteractionEvent(false, 0, nextPageDateTime, SchedulerElement.SchedulerCell, null, false, selectedResource, true);
                    // The jump selects the target cell and marks the key handled.
                    args.Handled = true;
                }
            }
            else if (this.Children.Count > this.CurrentChildIndex)
            {
                var selectionView = this.Children[this.CurrentChildIndex] as INotifySchedulerLayout;
                if (selectionView != null)
                {
                    // True means the child selected the appointment; false makes the search
                    // continue from it.
                    if (selectionView.UpdateSelection(default, schedulerAppointment, selectedResource))
                    {
                        args.Handled = true;
                    }
                    else
                    {
                        this.ProcessAppointmentSelection(args, dateTime, schedulerAppointment, selectedResource);
                    }
                }
            }
        }
        #endregion

        #region proxy

        /// <summary>
        /// Timer handlers live here and reach the layout through a weak reference, so timer
        /// subscriptions do not keep a discarded layout alive. Once the layout is collected, the
        /// handlers do nothing.
        /// </summary>
        private class SfCustomSnapLayoutProxy
        {
            private readonly WeakReference<CustomSnapLayout> customSnapLayoutView;

            internal SfCustomSnapLayoutProxy(CustomSnapLayout customSnapLayout)
            {
                this.customSnapLayoutView = new WeakReference<CustomSnapLayout>(customSnapLayout);
            }

            internal void OnCurrentTimeIndicatorElapsed(object sender, ElapsedEventArgs e)
            {
                this.customSnapLayoutView.TryGetTarget(out var customSnapLayout);
                if (customSnapLayout != null)
                {
                    // Moves the current time indicator on the on-screen child when it is a time
                    // slot layout.
                    if (customSnapLayout.Children[customSnapLayout.CurrentChildIndex] is INotifyTimeSlotLayout child)
                        child.UpdateCurrentTimeIndicator();
                }
            }

            internal void OnTodayTimerElapsed(object sender, ElapsedEventArgs e)
            {
                this.customSnapLayoutView.TryGetTarget(out var customSnapLayout);
                if (customSnapLayout != null)
                {
                    // A tick whose timer lacks the daily interval stops and unsubscribes that
                    // timer and starts a new one with the daily interval. Later ticks find the
                    // interval already set and keep the timer.
                    var dayInterval = new TimeSpan(24, 0, 0).TotalMilliseconds - 100;
                    if (customSnapLayout.todayTimer != null && !customSnapLayout.todayTimer.Interval.Equals(dayInterval))
                    {
                        customSnapLayout.StopTodayTimerElapsed();
                        customSnapLayout.todayTimer = new System.Timers.Timer(dayInterval);
                        customSnapLayout.StartTodayTimerElapsed();
                    }

                    // Each tick refreshes today's look and the current time indicator on the
                    // on-screen child.
                    customSnapLayout.UpdateCurrentTimeHighlights(customSnapLayout.CurrentChildIndex);
                }
            }
        }

        #endregion
    }
}
