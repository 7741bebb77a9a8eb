using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;
using Syncfusion.Maui.Core.Internals;
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// A scrollable view that allows users to view and manage appointments for one or more days in a scheduler.
    /// </summary>
    internal class DayViewLayout : SchedulerLayout, ITapGestureListener, IGestureListener, ILongPressGestureListener, IDoubleTapGestureListener, ITouchListener, IKeyboardListener, IRightTapGestureListener
    {
        private AppointmentResizeView? appointmentResizeView;

        private AppointmentResizeRectangle? appointmentResizeRectangle;

        private List<DateTime> visibleDates;

        private ISchedulerViewInfo schedulerViewInfo;

        private IScrollYPosition scrollTo;

        private DayView dayView;

        private SpecialTimeRegionTemplateView? specialTimeRegionTemplateView;

        private DayAppointmentsView dayAppointmentsView;

        private CurrentTimeIndicatorView currentTimeIndicatorView;

        private SelectionView selectionView;

        private double viewPortWidth;

        private SchedulerMouseHoverView? hoverView;

        private List<SchedulerTimeRegion>? visibleTimeRegions;

        private List<DateTime> disabledDates;

        private int timeSlotCount;

        private IDaysViewInteraction dayViewInteraction;

        private double viewPortHeight;

        private DateTime? firstTouchTime;

        private double? delta;

        private double scrollYPosition;

        private double scrollXPosition;

        private Point longPressedPoint;

        private IDispatcherTimer longPressTimer;

        private bool isHoldingTriggered;

        private double scrollXOffset;

        private AppointmentResizeEdge? appointmentResizeMode;

        internal DayViewLayout(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, List<DateTime> disabledDates, List<SchedulerAppointment> visibleAppointment, DateTime? selectedDate, IDaysViewInteraction dayViewInteraction, IScrollYPosition scrollTo, bool isCurrentView)
        {
            this.schedulerViewInfo = schedulerViewInfo;
            this.scrollTo = scrollTo;
            this.dayViewInteraction = dayViewInteraction;
            this.visibleDates = visibleDates;
            this.disabledDates = disabledDates;
            this.timeSlotCount = SchedulerViewHelper.GetHorizontalLinesCount(this.schedulerViewInfo.DaysView, this.schedulerViewInfo.View);
            MinimumHeightRequest = 50;
            MinimumWidthRequest = 100;
            dayView = new DayView(visibleDates, this.disabledDates, schedulerViewInfo, timeSlotCount, ScrollToCore, OnSemanticsNodeClick, isCurrentView);
            Add(dayView);
            dayAppointmentsView = new DayAppointmentsView(this.visibleDates, visibleAppointment, this.schedulerViewInfo, timeSlotCount, ScrollToCore, OnAppointmentSemanticsNodeClick, dayView.GetSemanticsNodes);
            Add(dayAppointmentsView);
            // A selection date on a disabled or out-of-range slot is dropped, so the view starts
            // with nothing selected.
            selectedDate = (selectedDate == null || !SelectionHelper.CanSelectTimeSlot(selectedDate.Value, disabledDates, this.schedulerViewInfo.MinimumDateTime, this.schedulerViewInfo.MaximumDateTime, this.schedulerViewInfo.View, this.schedulerViewInfo.DaysView)) ? null : selectedDate;
            selectionView = new SelectionView(this.schedulerViewInfo, this.visibleDates, selectedDate, timeSlotCount);
            currentTimeIndicatorView = new CurrentTimeIndicatorView(schedulerViewInfo, this.visibleDates, timeSlotCount);
            Add(selectionView);
            selectionView.InputTransparent = true;
            hoverView = new SchedulerMouseHoverView(this.schedulerViewInfo, this.visibleDates, timeSlotCount, false);
            Add(hoverView);
            hoverView.InputTransparent = true;
            this.AddKeyboardListener(this);
            this.AddTouchListener(this);
            this.AddGestureListener(this);
            AddCurrentTimeIndicatorView();
            currentTimeIndicatorView.InputTransparent = true;
            UpdateVisibleTimeRegions();
            // 300 ms is how long the mouse must be held before the context menu and drag act.
            longPressTimer = Dispatcher.CreateTimer();
            longPressTimer.Interval = TimeSpan.FromMilliseconds(300);
            // With a custom cell selection look the selection layer goes under appointments at
            // start.
            if (selectedDate != null && (schedulerViewInfo.CellSelectionView.Background != null || schedulerViewInfo.CellSelectionView.Template != null))
            {
                UpdateSelectionViewsZIndex(null);
            }
        }

        bool IGestureListener.IsRequiredSingleTapGestureRecognizerToFail => false;

        void ITapGestureListener.OnTap(TapEventArgs e)
        {
            // Suppress tap if holding was triggered
            if (isHoldingTriggered)
            {
                return;
            }

            OnInteractionEvent(e.TapPoint, true, e.TapCount);
        }

        void IDoubleTapGestureListener.OnDoubleTap(TapEventArgs e)
        {
            // A double tap cancels the pending mouse hold so it does not also fire as a long
            // press.
            StopLongPressTimer();
            OnInteractionEvent(e.TapPoint, true, e.TapCount);
        }

        void ILongPressGestureListener.OnLongPress(LongPressEventArgs e)
        {
            // The flag blocks the tap or right tap that follows the same press.
            isHoldingTriggered = true;
            OnInteractionEvent(e.TouchPoint, false, 1, false, true);
            dayAppointmentsView?.EnableAppointmentDragging();
            // Cancelling manipulation here keeps scrolling from taking over once a drag starts.
            SetCancelManipulation();
        }

        void IRightTapGestureListener.OnRightTap(RightTapEventArgs e)
        {
            // Suppress right-tap if holding was triggered
            if (isHoldingTriggered)
            {
                return;
            }

            OnInteractionEvent(e.TapPoint, false, 0, true, true);
        }

        bool ITouchListener.IsTouchHandled
        {
            get
            {
                // Reporting the touch as handled while dragging or resizing keeps outer views from
                // scrolling.
                if (AppointmentsViewHelper.IsAppointmentDragging(schedulerViewInfo.DragAndDropController) ||
                    AppointmentsViewHelper.IsAppointmentResizing(schedulerViewInfo.AppointmentResizingController))
                {
                    return true;
                }

                return false;
            }
        }

        void ITouchListener.OnTouch(PointerEventArgs e)
        {
            // With desktop horizontal resources the time ruler is not part of this view, so no
            // padding is taken off the X.
            double leftPadding = (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo) ? 0 : this.schedulerViewInfo.DaysView.TimeRulerWidth);
            SchedulerAppointment? appointmentView;
            SchedulerResource? selectedResource = null;
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo))
            {
                selectedResource = ResourceViewHelper.GetSelectedHorizontalResourceView(this.schedulerViewInfo, e.TouchPoint.X, Width);
            }

            if (SchedulerViewHelper.IsHorizontalResourceViewMobile(this.schedulerViewInfo) && this.schedulerViewInfo.SchedulerResources != null && this.schedulerViewInfo.SchedulerResources.Count > 0)
            {
                selectedResource = this.schedulerViewInfo.SchedulerResources.FirstOrDefault(r => r.Id.Equals(this.schedulerViewInfo.ResourceView.SelectedResourceId));
            }

            // In RTL the ruler lies on the right, so X needs no left shift before hit testing.
            List<Rect>? selectedAppointmentRects = dayAppointmentsView.GetSelectedAppointmentViewRect(new Point(e.TouchPoint.X - (this.schedulerViewInfo.IsRTLLayout ? 0 : leftPadding), e.TouchPoint.Y), out appointmentView, -1, selectedResource);
            // Resizing runs before drag and drop, and dragging is skipped while a resize is
            // active, so one gesture never does both.
            HandleAppointmentResizing(e, selectedAppointmentRects);

            if (!AppointmentsViewHelper.IsAppointmentResizing(this.schedulerViewInfo.AppointmentResizingController))
            {
                HandleDragDropOperation(e, leftPadding, SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo) ? this.schedulerViewInfo.DaysView.TimeRulerWidth : 0);
            }

            if (e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                HandleAppointmentToolTip(e.TouchPoint, appointmentView);
            }

            if (e.Action == PointerActions.Cancelled || e.Action == PointerActions.Exited || e.Action == PointerActions.Released)
            {
                schedulerViewInfo.HideAppointmentTooltip();
            }

            if (e.Action == PointerActions.Pressed)
                isHoldingTriggered = false;

            if (e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                if (e.Action == PointerActions.Pressed)
                {
                    // For the mouse a timer stands in for long press: it starts on press and is
                    // stopped by a move (unless dragging) or by release.
                    longPressedPoint = e.TouchPoint;
                    StartLongPressTimer();
                }
                else if (e.Action == PointerActions.Moved && !AppointmentsViewHelper.IsAppointmentDragging(schedulerViewInfo.DragAndDropController))
                {
                    StopLongPressTimer();
                }
                else if (e.Action == PointerActions.Released || e.Action == PointerActions.Cancelled)
                {
                    StopLongPressTimer();
                }
            }

            // While dragging or resizing, hover is hidden and the cell hover below is skipped.
            if (AppointmentsViewHelper.IsAppointmentDragging(schedulerViewInfo.DragAndDropController) ||
                AppointmentsViewHelper.IsAppointmentResizing(schedulerViewInfo.AppointmentResizingController))
            {
                hoverView?.UpdateMouseHover(null, null, false);
                return;
            }

            if (e.Action == PointerActions.Moved)
            {
                SchedulerResource? selectedDayViewResource = null;
                var timeIntervalHeight = SchedulerViewHelper.GetTimeIntervalSize(schedulerViewInfo.DaysView.TimeIntervalHeight, schedulerViewInfo.View, Height, timeSlotCount);
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo))
                {
                    selectedDayViewResource = ResourceViewHelper.GetSelectedHorizontalResourceView(this.schedulerViewInfo, e.TouchPoint.X, Width);
                }

                bool isTimelineMonth = this.schedulerViewInfo.View == SchedulerView.TimelineMonth;
                DateTime? selectedDate = SelectionHelper.GetDayViewSelectedDate(e.TouchPoint, this.schedulerViewInfo, visibleDates, visibleTimeRegions, Width, timeIntervalHeight, this.schedulerViewInfo.IsRTLLayout, leftPadding, selectedDayViewResource, isTimelineMonth);
                // Hover is cleared when the pointer is over no appointment and over no selectable
                // cell (disabled, out of range or outside the grid).
                if (selectedAppointmentRects == null && (selectedDate == null || !SelectionHelper.CanSelectTimeSlot(selectedDate.Value, disabledDates, schedulerViewInfo.MinimumDateTime, schedulerViewInfo.MaximumDateTime, schedulerViewInfo.View, schedulerViewInfo.DaysView)))
                {
                    hoverView?.UpdateMouseHover(null, null, false);
                    return;
                }

                // The hover layer is raised above appointments only when a cell selection
                // background or template exists.
                if (schedulerViewInfo.CellSelectionView.Background != null || schedulerViewInfo.CellSelectionView.Template != null)
                {
                    UpdateSelectionViewsZIndex(appointmentView, true);
                }

                hoverView?.UpdateMouseHover(selectedDate, selectedAppointmentRects, false, appointmentView, selectedDayViewResource?.Id);
            }
            else if (e.Action == PointerActions.Exited)
            {
                hoverView?.UpdateMouseHover(null, null, false);
            }
        }

        void IKeyboardListener.OnKeyDown(KeyEventArgs args)
        {
            schedulerViewInfo.ProcessKeyDown(args);
        }

        void IKeyboardListener.OnKeyUp(KeyEventArgs args)
        {
        }

        internal void AddAppointmentResizeView(AppointmentResizeView appointmentResizeView, AppointmentResizeRectangle? appointmentResizeRectangle)
        {
            // Each resize element is added once; later calls keep the existing one and ignore the
            // new argument.
            if (this.appointmentResizeView == null)
            {
                this.appointmentResizeView = appointmentResizeView;
                this.appointmentResizeView?.UpdateScrollOffset(scrollXOffset);
                Children.Add(this.appointmentResizeView);
            }

            if (appointmentResizeRectangle != null && this.appointmentResizeRectangle == null)
            {
                this.appointmentResizeRectangle = appointmentResizeRectangle;
                this.appointmentResizeRectangle?.UpdateScrollOffset(scrollXOffset);
                Children.Add(this.appointmentResizeRectangle);
            }
        }

        internal void RemoveAppointmentView()
        {
            if (appointmentResizeView != null)
            {
                Children.Remove(appointmentResizeView);
                appointmentResizeView?.Handler?.DisconnectHandler();
                appointmentResizeView = null;
            }

            if (appointmentResizeRectangle != null)
            {
                Children.Remove(appointmentResizeRectangle);
                appointmentResizeRectangle?.Handler?.DisconnectHandler();
                appointmentResizeRectangle = null;
            }
        }

        internal void UpdateDisabledDatesChange(List<DateTime> disabledDates)
        {
            // The same list, or two empty lists, means no change, so children are not redrawn.
            if (this.disabledDates == disabledDates || (this.disabledDates.Count == 0 && disabledDates.Count == 0))
            {
                return;
            }

            this.disabledDates = disabledDates;
            dayView.UpdateDisabledDatesChange(disabledDates, false);
            specialTimeRegionTemplateView?.UpdateDisabledDatesChange(disabledDates, false);
        }

        internal void UpdateVisibleDatesChange(List<DateTime> visibleDates, bool isCurrentView = false)
        {
            if (this.visibleDates == visibleDates)
            {
                return;
            }

            this.visibleDates = visibleDates;
            dayView.UpdateVisibleDatesChange(visibleDates, isCurrentView);
            specialTimeRegionTemplateView?.UpdateVisibleDatesChange(visibleDates, isCurrentView);
            dayAppointmentsView?.UpdateVisibleDatesChange(visibleDates);
            UpdateVisibleTimeRegions();
            selectionView.UpdateVisibleDates(this.visibleDates);
            hoverView?.UpdateVisibleDates(this.visibleDates);
            currentTimeIndicatorView.UpdateVisibleDates(this.visibleDates);

        }

        internal void UpdateSemanticsNodes(bool isCurrentView)
        {
            dayView?.InvalidateSemanticsNode(isCurrentView);
        }

        internal void UpdateVisibleAppointments(List<SchedulerAppointment> appointments)
        {
            selectionView.ClearAppointmentSelection();
            dayAppointmentsView.UpdateVisibleAppointments(appointments);
        }

        internal void UpdateLayoutInteraction(bool showBusyIndicator)
        {
            IsEnabled = !showBusyIndicator;
        }

        internal void UpdateCurrentTimeIndicator()
        {
            if (!Contains(currentTimeIndicatorView))
            {
                AddCurrentTimeIndicatorView();
            }
            else
            {
                currentTimeIndicatorView.UpdateCurrentTimeIndicator();
            }
        }

        internal void UpdateTodayTimer()
        {
            currentTimeIndicatorView.UpdateCurrentTimeIndicator();
        }

        internal void UpdateSelection(DateTime? selectedDate)
        {
            if (selectedDate != null && !SelectionHelper.CanSelectTimeSlot(selectedDate.Value, disabledDates, schedulerViewInfo.MinimumDateTime, schedulerViewInfo.MaximumDateTime, schedulerViewInfo.View, schedulerViewInfo.DaysView))
            {
                selectedDate = null;
            }

            selectionView.UpdateSelection(selectedDate);
        }

        internal void SetScrollOffset(double newOffset, double newXOffset)
        {
            // Only stored values change; nothing is invalidated here.
            if (scrollYPosition == newOffset && scrollXPosition == newXOffset)
            {
                return;
            }

            scrollYPosition = newOffset;
            scrollXPosition = newXOffset;
        }

        internal void InvalidateAppointmentsDraw()
        {
            dayAppointmentsView.InvalidateViewMeasure();
        }

        internal void InvalidateTimeRegionViewMeasure()
        {
            dayView.InvalidateTemplateMeasure();
            specialTimeRegionTemplateView?.InvalidateTemplateMeasure();
        }

        internal void InvalidateDrawView()
        {
            dayView.InvalidateDrawable();
            currentTimeIndicatorView?.InvalidateDrawable();
            selectionView.UpdateSelection(null);
        }

        internal void InvalidateLayout()
        {
            UpdateVisibleTimeRegions();
            InvalidateMeasure();
        }

        internal void UpdateTimeSlotCount()
        {
            int timeSlotCount = SchedulerViewHelper.GetHorizontalLinesCount(schedulerViewInfo.DaysView, schedulerViewInfo.View);
            if (this.timeSlotCount == timeSlotCount)
            {
                return;
            }

            this.timeSlotCount = timeSlotCount;
            dayView.UpdateTimeSlotCount(timeSlotCount);
            specialTimeRegionTemplateView?.UpdateTimeSlotCount(timeSlotCount);
            dayAppointmentsView?.UpdateTimeSlotCount(timeSlotCount);
            selectionView.UpdateTimeSlotCount(timeSlotCount);
            hoverView?.UpdateTimeSlotCount(timeSlotCount);
            currentTimeIndicatorView.UpdateTimeSlotCount(timeSlotCount);
        }

        internal void OnInteractionEvent(Point interactionPoint, bool isTapped, int tapCount = 1, bool isRightTapped = false, bool showContextMenu = false)
        {
            // The ruler width is padding except with desktop horizontal resources, where the ruler
            // is elsewhere.
            float leftPadding = (float)schedulerViewInfo.DaysView.TimeRulerWidth;
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo))
            {
                leftPadding = 0;
            }

            var isRTL = schedulerViewInfo.IsRTLLayout;
            SchedulerAppointment? selectedAppointment = null;
            SchedulerResource? selectedResource = null;
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo))
            {
                selectedResource = ResourceViewHelper.GetSelectedHorizontalResourceView(this.schedulerViewInfo, interactionPoint.X, Width);
            }

            if (SchedulerViewHelper.IsHorizontalResourceViewMobile(this.schedulerViewInfo) && this.schedulerViewInfo.SchedulerResources != null && this.schedulerViewInfo.SchedulerResources.Count > 0)
            {
                selectedResource = this.schedulerViewInfo.SchedulerResources.FirstOrDefault(r => r.Id.Equals(this.schedulerViewInfo.ResourceView.SelectedResourceId));
            }

            List<Rect>? selectedAppointmentRects = dayAppointmentsView.GetSelectedAppointmentViewRect(new Point(interactionPoint.X - (isRTL ? 0 : leftPadding), interactionPoint.Y), out selectedAppointment, -1, selectedResource);
            if (this.schedulerViewInfo.CellSelectionView.Background != null || this.schedulerViewInfo.CellSelectionView.Template != null)
            {
                UpdateSelectionViewsZIndex(selectedAppointment);
            }

            var timeIntervalHeight = SchedulerViewHelper.GetTimeIntervalSize(schedulerViewInfo.DaysView.TimeIntervalHeight, schedulerViewInfo.View, Height, timeSlotCount);
            bool isTimelineMonth = this.schedulerViewInfo.View == SchedulerView.TimelineMonth;
            // The date is found with no resource even on desktop horizontal resources, where the
            // hit test gets the resource.
            DateTime? selectedDate = SelectionHelper.GetDayViewSelectedDate(interactionPoint, this.schedulerViewInfo, visibleDates, visibleTimeRegions, Width, timeIntervalHeight, this.schedulerViewInfo.IsRTLLayout, leftPadding, null, isTimelineMonth);
            // Appointments win over cells: a hit on an appointment never selects the cell under
            // it.
            if (selectedAppointment != null && selectedAppointmentRects != null && selectedAppointmentRects.Count > 0)
            {
                Color color = SchedulerViewHelper.BrushToColorConverter(this.schedulerViewInfo.SelectedAppointmentBackground!);
                dayViewInteraction.ClearAllDayAppointmentSelection();
                schedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped, tapCount, selectedDate, SchedulerElement.Appointment, new List<object> { selectedAppointment }, false, selectedResource, false, -1, isRightTapped);
                if (isTapped || isRightTapped)
                {
                    selectionView.UpdateSelection(null, selectedAppointmentRects, this.schedulerViewInfo.SelectedAppointmentBackground != null ? color : SelectionHelper.GetAppointmentSelectionColor(selectedAppointment.Background));
                }

                if (showContextMenu)
                {
                    // In RTL with a resource the ruler width is added so the mirrored point lines
                    // up with the platform container.
                    double viewWidth = Bounds.Width;
                    if (isRTL && selectedResource != null)
                    {
                        viewWidth += this.schedulerViewInfo.DaysView.TimeRulerWidth;
                    }

                    var position = AppointmentsViewHelper.GetContainerPoints(isRTL ? new Point(viewWidth - interactionPoint.X, interactionPoint.Y) : interactionPoint, Handler?.PlatformView, schedulerViewInfo.PlatformView, false, schedulerViewInfo.IsVirtualizationNeeded);
                    (schedulerViewInfo as IInteractionInfo)!.ShowContextMenu(SchedulerContextMenuType.Appointment, selectedResource, selectedAppointment, selectedAppointment.StartTime, position);
                }
            }
            else if (selectedDate == null || !SelectionHelper.CanSelectTimeSlot(selectedDate.Value, disabledDates, schedulerViewInfo.MinimumDateTime, schedulerViewInfo.MaximumDateTime, schedulerViewInfo.View, schedulerViewInfo.DaysView))
            {
                return;
            }
            else
            {
                // During a drag, cell taps neither raise events nor change selection.
                if (AppointmentsViewHelper.IsAppointmentDragging(schedulerViewInfo.DragAndDropController))
                {
                    return;
                }

                dayViewInteraction.ClearAllDayAppointmentSelection();
                schedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped, tapCount, selectedDate, SchedulerElement.SchedulerCell, null, false, selectedResource, false, -1, isRightTapped);
                if (isTapped || isRightTapped)
                {
                    UpdateSelection(selectedDate);
                }

                if (showContextMenu)
                {
                    double viewWidth = Bounds.Width;
                    if (isRTL && selectedResource != null)
                    {
                        viewWidth += this.schedulerViewInfo.DaysView.TimeRulerWidth;
                    }

                    var position = AppointmentsViewHelper.GetContainerPoints(isRTL ? new Point(viewWidth - interactionPoint.X, interactionPoint.Y) : interactionPoint, Handler?.PlatformView, schedulerViewInfo.PlatformView, false, schedulerViewInfo.IsVirtualizationNeeded);
                    (schedulerViewInfo as IInteractionInfo)!.ShowContextMenu(SchedulerContextMenuType.SchedulerCell, selectedResource, null, selectedDate, position);
                }
            }
        }

        internal void UpdateTimeRegions()
        {
            // The count from before the refresh is kept so a redraw also happens when the last
            // regions go away.
            var count = visibleTimeRegions?.Count;
            UpdateVisibleTimeRegions();

            if ((count != null && count > 0) || (visibleTimeRegions != null && visibleTimeRegions.Count > 0))
            {
                if (schedulerViewInfo.DaysView.TimeRegionTemplate == null)
                {
                    dayView.InvalidateDrawable();
                }
                else
                {
                    dayView.InvalidateTemplateMeasure();
                    specialTimeRegionTemplateView?.InvalidateTemplateMeasure();
                }
            }
        }

        internal void UpdateViewPortHeight(double height)
        {
            viewPortHeight = height;
        }

        internal List<SchedulerTimeRegion>? GetVisibleTimeRegions()
        {
            return visibleTimeRegions;
        }

        internal bool UpdateAppointmentSelection(SchedulerAppointment appointment, SchedulerResource? selectedResource = null)
        {
            int selectedDateIndex = -1;
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo) && this.schedulerViewInfo.SchedulerResources != null)
            {
                // On desktop horizontal resources the appointment's date and resource index give
                // its column among all resource-date columns.
                var selectedIndex = visibleDates.FindIndex((DateTime date) => { return date.Date == appointment.ActualStartTime.Date; });
                var selectedResourceIndex = schedulerViewInfo.SchedulerResources.FindIndex((SchedulerResource resource) => { return resource.Id == selectedResource?.Id; });
                selectedDateIndex = SchedulerViewHelper.GetHorizontalResourceDateIndex(this.schedulerViewInfo, selectedIndex, this.visibleDates.Count, this.schedulerViewInfo.SchedulerResources.Count, selectedResourceIndex);
            }

            if (dayAppointmentsView.CanSelectAppointment(appointment, out List<Rect>? selectedAppointmentRects, selectedResource, selectedDateIndex))
            {            
                Color color = SchedulerViewHelper.BrushToColorConverter(this.schedulerViewInfo.SelectedAppointmentBackground!);
                this.schedulerViewInfo.TriggerSchedulerInteractionEvent(false, 0, null, SchedulerElement.Appointment, new List<object> { appointment }, false, selectedResource, false);
                selectionView.UpdateSelection(null, selectedAppointmentRects, this.schedulerViewInfo.SelectedAppointmentBackground != null? color : SelectionHelper.GetAppointmentSelectionColor(appointment.Background));
                return true;
            }

            return false;
        }

        internal void UpdateViewPortWidth(double width)
        {
            viewPortWidth = width;
            dayAppointmentsView?.UpdateViewPortWidth(width);
            InvalidateMeasure();
        }

        internal void UpdateScrollOffset(double hOffset)
        {
            scrollXOffset = hOffset;
            dayView?.UpdateScrollOffset(hOffset);
            dayAppointmentsView?.UpdateScrollOffset(hOffset);
            appointmentResizeView?.UpdateScrollOffset(hOffset);
            appointmentResizeRectangle?.UpdateScrollOffset(hOffset);
            selectionView?.UpdateScrollOffset(hOffset);
            currentTimeIndicatorView?.UpdateScrollOffset(hOffset);
            hoverView?.UpdateScrollOffset(hOffset);
        }

        internal void UpdateTotalDayViewWidth(double width)
        {
            dayView?.UpdateTotalDayViewWidth(width);
            dayAppointmentsView?.UpdateTotalDayViewWidth(width);
            currentTimeIndicatorView?.UpdateTotalDayViewWidth(width);
            selectionView?.UpdateTotalDayViewWidth(width);
            hoverView?.UpdateTotalDayViewWidth(width);
        }

        internal void InvalidateLayoutDrawable()
        {
            dayView?.InvalidateDrawable();
            InvalidateAppointmentsDraw();
            selectionView?.InvalidateDrawable();
            currentTimeIndicatorView?.InvalidateDrawable();
            hoverView?.InvalidateDrawable();
        }

        internal void InvalidateArrange()
        {
            CalculateArrangeRectPosition(new Rect(0, 0, Width, Height), out double realXPosition, out double realStartXPosition, out double childWidth, out double height, out double timeRulerSize, out double startXPosition);
            // Only the main layers get new bounds; resize and region template views keep theirs.
            foreach (var view in Children)
            {
                if (view == dayView)
                {
                    AbsoluteLayout.SetLayoutBounds(dayView, new Rect(realXPosition, 0, childWidth, height));
                }
                else if (view == currentTimeIndicatorView)
                {
                    AbsoluteLayout.SetLayoutBounds(currentTimeIndicatorView, new Rect(realXPosition, 0, childWidth, height));
                }
                else if (view == dayAppointmentsView)
                {
                    AbsoluteLayout.SetLayoutBounds(dayAppointmentsView, new Rect(realStartXPosition, 0, childWidth - timeRulerSize, height));
                }
                else if (view == selectionView)
                {
                    AbsoluteLayout.SetLayoutBounds(selectionView, new Rect(realStartXPosition, 0, childWidth - timeRulerSize, height));
                }
                else if (view == hoverView)
                {
                    AbsoluteLayout.SetLayoutBounds(hoverView, new Rect(realStartXPosition, 0, childWidth - timeRulerSize, height));
                }
            }
        }

        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            CalculateArrangeRectPosition(bounds, out double realXPosition, out double realStartXPosition, out double childWidth, out double height, out double timeRulerSize, out double startXPosition);
            foreach (var view in Children)
            {
                if (view == dayView || view == currentTimeIndicatorView || view == appointmentResizeRectangle)
                {
                    view.Arrange(new Rect(realXPosition, 0, childWidth, height));
                }
                else if (view == appointmentResizeView)
                {
                    // A templated resize view under desktop horizontal resources spans full width
                    // from the ruler edge, like the templated appointments.
                    if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo) && schedulerViewInfo.DaysView.AppointmentTemplate != null)
                    {
                        view.Arrange(new Rect(startXPosition, 0, bounds.Width - timeRulerSize, height));
                    }
                    else
                    {
                        view.Arrange(new Rect(realXPosition, 0, childWidth, height));
                    }
                }
                else if (view == specialTimeRegionTemplateView)
                {
                    // The region template view covers the whole layout width from 0, ruler
                    // included, not just the visible strip.
                    view.Arrange(new Rect(0, 0, bounds.Width, height));
                }
                else if (view == dayAppointmentsView)
                {
                    if (schedulerViewInfo.IsVirtualizationNeeded && schedulerViewInfo.DaysView.AppointmentTemplate != null)
                    {
                        view.Arrange(new Rect(startXPosition, 0, bounds.Width - timeRulerSize, height));
                    }
                    else
                    {
                        view.Arrange(new Rect(realStartXPosition, 0, childWidth - timeRulerSize, height));
                    }
                }
                else if (view == selectionView)
                {
                    if (schedulerViewInfo.IsVirtualizationNeeded && schedulerViewInfo.CellSelectionView.Template != null)
                    {
                        view.Arrange(new Rect(startXPosition, 0, bounds.Width - timeRulerSize, height));
                    }
                    else
                    {
                        view.Arrange(new Rect(realStartXPosition, 0, childWidth - timeRulerSize, height));
                    }
                }
                else
                {
                    view.Arrange(new Rect(realStartXPosition, 0, childWidth - timeRulerSize, height));
                }
            }

            return bounds.Size;
        }

        internal void CalculateArrangeRectPosition(Rect bounds, out double realXPosition, out double realStartXPosition, out double childWidth, out double height, out double timeRulerSize, out double startXPosition)
        {
            height = bounds.Height;
            // A TimeIntervalHeight of -1 means slots share the available height; any other value
            // sets a fixed total of timeSlotCount times the slot size. Example: 48 slots of 50
            // give 2400.
            if (schedulerViewInfo.DaysView.TimeIntervalHeight != -1)
            {
                height = timeSlotCount * SchedulerViewHelper.GetTimeIntervalSize(schedulerViewInfo.DaysView.TimeIntervalHeight, schedulerViewInfo.View, 0, 0);
            }

            timeRulerSize = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo) ? 0 : schedulerViewInfo.DaysView.TimeRulerWidth;
            var isRTLLayout = this.schedulerViewInfo.IsRTLLayout;
            startXPosition = isRTLLayout ? 0 : timeRulerSize;
            // Without virtualization children span the whole bounds; with it they span only the
            // viewport-based width, and a horizontal offset moves them.
            childWidth = this.schedulerViewInfo.IsVirtualizationNeeded ? SchedulerViewHelper.GetViewPortWidth(viewPortWidth) : bounds.Width;
            // Starting a third of a viewport early keeps a strip already drawn to the left while
            // the user scrolls back.
            realXPosition = this.schedulerViewInfo.IsVirtualizationNeeded ? ((scrollXOffset - childWidth / 3) > 0 ? (scrollXOffset - childWidth / 3) : 0) : 0;
            // In LTR the day content sits right of the time ruler, so its start moves by the ruler
            // width; in RTL the ruler is on the far side and the start stays put.
            realStartXPosition = this.schedulerViewInfo.IsVirtualizationNeeded ? (isRTLLayout ? realXPosition : (realXPosition + timeRulerSize)) : startXPosition;
        }

        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            // Infinite constraints are treated as 0 so the measured size stays finite; the
            // fixed-slot or viewport height below replaces the height.
            double widthInfinity = double.IsFinite(widthConstraint) ? widthConstraint : 0;
            double heightInfinity = double.IsFinite(heightConstraint) ? heightConstraint : 0;
            double childWidth = widthInfinity;


            if (schedulerViewInfo.DaysView.TimeIntervalHeight != -1)
            {
                heightInfinity = timeSlotCount * SchedulerViewHelper.GetTimeIntervalSize(schedulerViewInfo.DaysView.TimeIntervalHeight, schedulerViewInfo.View, 0, 0);
            }
            else if (!double.IsFinite(heightConstraint))
            {
                // With auto-fit slots and no height bound, the last known viewport height stands
                // in so the slots still get a finite size.
                heightInfinity = viewPortHeight;
            }

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo))
            {
                widthInfinity = SchedulerViewHelper.HorizontalResourceViewDesktopViewPortWidth(schedulerViewInfo, viewPortWidth);
                // Virtualization turns on only for desktop horizontal resources whose full width
                // is more than the viewport; this flag then steers both measure and arrange.
                schedulerViewInfo.IsVirtualizationNeeded = widthInfinity > SchedulerViewHelper.GetViewPortWidth(viewPortWidth);
                if (schedulerViewInfo.DaysView.TimeRegionTemplate != null)
                {
                    if (schedulerViewInfo.IsVirtualizationNeeded)
                    {
                        // The template view is created only once; the day view's own template
                        // views are removed first so regions are not drawn twice.
                        if (this.specialTimeRegionTemplateView == null)
                        {
                            dayView?.RemoveTimeRegionTemplateViews();
                            this.specialTimeRegionTemplateView = new SpecialTimeRegionTemplateView(visibleDates, disabledDates, schedulerViewInfo, timeSlotCount);
                            int index = Children.IndexOf(dayView);
                            // Inserted straight after the day view so its regions sit above the
                            // background cells and below appointments and selection.
                            Insert(index + 1, this.specialTimeRegionTemplateView);
                            this.specialTimeRegionTemplateView.UpdateVisibleTimeRegions(visibleTimeRegions);
                        }
                    }
                    else
                    {
                        if (this.specialTimeRegionTemplateView != null)
                        {
                            // When virtualization ends, the region templates go back to the day
                            // view.
                            RemoveSpecialTimeTemplateViewHandler();
                            dayView?.UpdateVisibleTimeRegions(visibleTimeRegions);
                        }
                    }
                }

                if (schedulerViewInfo.IsVirtualizationNeeded)
                {
                    childWidth = SchedulerViewHelper.GetViewPortWidth(viewPortWidth);
                    UpdateTotalDayViewWidth(widthInfinity);
                }
                else
                {
                    childWidth = widthInfinity;
                }
            }

            double timeRulerSize = SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo) ? 0 : schedulerViewInfo.DaysView.TimeRulerWidth;
            // The ruler width is taken off only when there is a real width; with a width of 0
            // nothing is subtracted, so the result cannot go negative.
            double startXPosition = widthInfinity > 0 ? timeRulerSize : 0;
            foreach (var view in Children)
            {
                if (view == dayView || view == currentTimeIndicatorView || view == appointmentResizeView)
                {
                    view.Measure(childWidth, heightInfinity);
                }
                else if (view == specialTimeRegionTemplateView)
                {
                    view.Measure(widthInfinity, heightInfinity);
                }
                else if (view == dayAppointmentsView)
                {
                    if (schedulerViewInfo.IsVirtualizationNeeded && schedulerViewInfo.DaysView.AppointmentTemplate != null)
                    {
                        // With an appointment template under virtualization the view is measured
                        // at the full content width, not the viewport, so templated items keep
                        // real positions.
                        view.Measure(widthInfinity - startXPosition, heightInfinity);
                    }
                    else
                    {
                        view.Measure(childWidth - startXPosition, heightInfinity);
                    }
                }
                else if (view == selectionView)
                {
                    if (schedulerViewInfo.IsVirtualizationNeeded && schedulerViewInfo.CellSelectionView.Template != null)
                    {
                        // The drawing order is refreshed on every measure so the selection layer
                        // follows the latest z order.
                        selectionView.UpdateDrawingOrder();
                        view.Measure(widthInfinity - startXPosition, heightInfinity);
                    }
                    else
                    {
                        selectionView.UpdateDrawingOrder();
                        view.Measure(childWidth - startXPosition, heightInfinity);
                    }
                }
                else
                {
                    view.Measure(childWidth - startXPosition, heightInfinity);
                }
            }

            return new Size(widthInfinity, heightInfinity);
        }

        protected override Microsoft.Maui.Layouts.ILayoutManager CreateLayoutManager()
        {
            return new SchedulerLayoutManager(this);
        }

        private void HandleAppointmentResizing(PointerEventArgs e, List<Rect>? selectedAppointmentRects)
        {
            if (schedulerViewInfo.AppointmentResizingController != null && e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                if (e.Action == PointerActions.Entered || e.Action == PointerActions.Moved)
                {
                    // The hit test uses a 3-pixel band at an appointment's top or bottom edge; a
                    // null result means no resize edge is under the pointer.
                    appointmentResizeMode = AppointmentResizingHelper.AnyTopOrBottomHit(selectedAppointmentRects!, (float)e.TouchPoint.Y, 3);
                    
                    // Once a resize has begun, moves mark it as in progress.
                    if (schedulerViewInfo.AppointmentResizingController.IsAppointmentResizing)
                    {
                        schedulerViewInfo.AppointmentResizingController!.IsAppointmentResizingInProgress = true;
                    }

                    HandleAppointmentResizingOperation(e);
                }
                else if (e.Action == PointerActions.Pressed)
                {
                    // A press starts a resize only if the last hover found an edge; otherwise the
                    // press is left to dragging and selection.
                    if (appointmentResizeMode != null)
                    {
                        schedulerViewInfo.AppointmentResizingController!.AppointmentResizeMode = appointmentResizeMode;
                        dayAppointmentsView?.UpdateAppointmentResizingState(true);
                        HandleAppointmentResizingOperation(e);
                        // Direct manipulation is cancelled so the platform scroll viewer does not
                        // pan during the resize.
                        SetCancelManipulation();
                    }
                }
                else if (e.Action == PointerActions.Released || e.Action == PointerActions.Exited || e.Action == PointerActions.Cancelled)
                {
                    HandleAppointmentResizingOperation(e);
                    // On release, exit or cancel the edge is cleared on both this view and the
                    // controller, so the next press starts clean.
                    appointmentResizeMode = null;
                    schedulerViewInfo.AppointmentResizingController!.AppointmentResizeMode = appointmentResizeMode;
                    dayAppointmentsView?.UpdateAppointmentResizingState(false);
                    schedulerViewInfo.AppointmentResizingController!.IsAppointmentResizingInProgress = false;
                }

                // The cursor is left alone during a resize so it keeps the resize shape while the
                // pointer leaves the edge band.
                if (!AppointmentsViewHelper.IsAppointmentResizing(schedulerViewInfo.AppointmentResizingController))
                {
                    AppointmentResizingHelper.SetCursorFor(Handler?.PlatformView, appointmentResizeMode);
                }
            }
        }

        private void ScrollToCore(SemanticsNode node)
        {
            scrollTo.ScrollTo(node.Bounds.Top, node.Bounds.Height);
        }

        private void OnSemanticsNodeClick(SemanticsNode node)
        {
            // A 1-pixel inset puts the point inside the node's cell, not on its border.
            OnDayViewSemanticsTapped(new Point(node.Bounds.Left + 1, node.Bounds.Top + 1));
        }

        private void OnAppointmentSemanticsNodeClick(SemanticsNode node, bool isDayView = false)
        {
            var timeRulerWidth = schedulerViewInfo.DaysView.TimeRulerWidth;
            // The ruler width is added back because appointment nodes are relative to the
            // appointments view, which starts after the ruler.
            var point = new Point(node.Bounds.Left + timeRulerWidth + 1, node.Bounds.Top + 1);
            if (isDayView)
            {
                OnDayViewSemanticsTapped(point);
            }
            else
            {
                OnInteractionEvent(point, true);
            }
        }

        private void OnDayViewSemanticsTapped(Point interactionPoint)
        {
            var timeIntervalHeight = SchedulerViewHelper.GetTimeIntervalSize(schedulerViewInfo.DaysView.TimeIntervalHeight, schedulerViewInfo.View, Height, timeSlotCount);
            var timeRulerWidth = schedulerViewInfo.DaysView.TimeRulerWidth;
            bool isTimelineMonth = schedulerViewInfo.View == SchedulerView.TimelineMonth;
            DateTime? selectedDate = SelectionHelper.GetDayViewSelectedDate(interactionPoint, schedulerViewInfo, visibleDates, visibleTimeRegions, Width, timeIntervalHeight, schedulerViewInfo.IsRTLLayout, timeRulerWidth, null, isTimelineMonth);
            if (selectedDate == null || !SelectionHelper.CanSelectTimeSlot(selectedDate.Value, disabledDates, schedulerViewInfo.MinimumDateTime, schedulerViewInfo.MaximumDateTime, schedulerViewInfo.View, schedulerViewInfo.DaysView))
            {
                return;
            }
            else
            {
                dayViewInteraction.ClearAllDayAppointmentSelection();
                schedulerViewInfo.TriggerSchedulerInteractionEvent(true, 1, selectedDate, SchedulerElement.SchedulerCell, null, false, null, false);
                UpdateSelection(selectedDate);
            }
        }

        private void UpdateVisibleTimeRegions()
        {
            visibleTimeRegions = TimeRegionHelper.GetVisbleTimeRegions(schedulerViewInfo.DaysView, visibleDates, schedulerViewInfo.FirstDayOfWeek, false);
            if (visibleTimeRegions != null && SchedulerViewHelper.IsHorizontalResourceViewMobile(schedulerViewInfo))
            {
                // In the mobile resource layout only regions tied to the selected resource stay;
                // regions with no resource are dropped.
                visibleTimeRegions.RemoveAll(a => a.ResourceIds == null);
                visibleTimeRegions.RemoveAll(a => a.ResourceIds != null && !a.ResourceIds.Contains(schedulerViewInfo.ResourceView.SelectedResourceId));
            }

            dayView.UpdateVisibleTimeRegions(visibleTimeRegions);
            specialTimeRegionTemplateView?.UpdateVisibleTimeRegions(visibleTimeRegions);
        }

        private void AddCurrentTimeIndicatorView()
        {
            if (schedulerViewInfo.DaysView.ShowCurrentTimeIndicator)
            {
                // Add is called with no check, so callers must ensure the indicator is not already
                // a child.
                Add(currentTimeIndicatorView);
            }
            else
            {
                if (Contains(currentTimeIndicatorView))
                {
                    Remove(currentTimeIndicatorView);
                    if (currentTimeIndicatorView.Handler != null && currentTimeIndicatorView.Handler.PlatformView != null)
                    {
                        currentTimeIndicatorView.Handler.DisconnectHandler();
                    }
                }
            }
        }

        private void HandleAppointmentToolTip(Point interactionPoint, SchedulerAppointment? schedulerAppointment)
        {
            // Need to show the tooltip when the appointment is not dragged.
            if (schedulerAppointment != null && (schedulerViewInfo.DragAndDropController == null || (schedulerViewInfo.DragAndDropController != null && !schedulerViewInfo.DragAndDropController.IsAppointmentDragging)))
            {
                bool isTimelineView = SchedulerViewHelper.IsTimelineView(schedulerViewInfo.View);
                var position = AppointmentsViewHelper.GetContainerPoints(interactionPoint, Handler?.PlatformView, schedulerViewInfo.PlatformView, isTimelineView, schedulerViewInfo.IsVirtualizationNeeded);
                schedulerViewInfo.ShowAppointmentTooltip(position, schedulerAppointment);
            }
            else
            {
                schedulerViewInfo.HideAppointmentTooltip();
            }
        }

        private void HandleDragDropOperation(PointerEventArgs e, double timeRulerWidth, double childXPos = 0)
        {
            var viewInfo = schedulerViewInfo;
            bool isRTL = viewInfo.IsRTLLayout;

            var view = viewInfo.View;
            double x = e.TouchPoint.X - (isRTL ? 0 : timeRulerWidth);
            double y = e.TouchPoint.Y;
            Point interactionPoint = new Point(x, y);
            // The all-day height counts only when the pointer lies outside the day columns
            // horizontally, in the ruler or past the right edge.
            double allDayHeight = x < 0 || x > Width - timeRulerWidth ? viewInfo.GetAllDayHeight(false) : 0;
            double xPosition = interactionPoint.X + childXPos;
            double currentY = interactionPoint.Y - scrollYPosition;
            // delta is null until a press sets it, and then the comparison is false, so the
            // unscrolled Y is used.
            double? updatedRange = delta + allDayHeight;
            // Near the top of the view, inside the pressed slot offset plus the all-day area, the
            // scroll offset is taken off so the drag point follows the visible area; deeper down
            // the content Y is used.
            double yPosition = currentY <= updatedRange ? interactionPoint.Y - scrollYPosition - allDayHeight : interactionPoint.Y - allDayHeight;
            Point currentInteractedPoint = new Point(xPosition, yPosition);

            switch (e.Action)
            {
                case PointerActions.Pressed:
                    delta = dayAppointmentsView?.CalculatePressedTimeSlotPosition(interactionPoint.Y);
                    firstTouchTime = DateTime.Now;
                    dayAppointmentsView?.OnTouch(interactionPoint, Point.Zero, GestureStatus.Started);
                    break;
                case PointerActions.Moved:
                    int time = SchedulerDateTimeHelper.GetDragDropHoldTimeMilliseconds();
                    // A mouse drags at once; a touch must be held longer than the drag hold time
                    // after the press, so a quick swipe still scrolls.
                    if (e.PointerDeviceType == PointerDeviceType.Mouse ||
                        (e.PointerDeviceType == PointerDeviceType.Touch && firstTouchTime != null && (DateTime.Now.Subtract((DateTime)firstTouchTime).TotalMilliseconds > time)))
                    {
                        dayAppointmentsView?.OnTouch(interactionPoint, currentInteractedPoint, GestureStatus.Running);
                    }

                    break;
                case PointerActions.Released:

                    // Need to get appointment view on the touching coordinates for resetting the drag-drop cursor if touch or drag released outside the appointment.
                    dayAppointmentsView?.OnTouch(interactionPoint, currentInteractedPoint, GestureStatus.Completed);
                    hoverView?.UpdateMouseHover(null, null, false);
                    break;
            }
        }

        private void HandleAppointmentResizingOperation(PointerEventArgs e)
        {
            Point interactionPoint = new Point(e.TouchPoint.X, e.TouchPoint.Y);
            switch (e.Action)
            {
                case PointerActions.Pressed:
                    dayAppointmentsView?.OnAppointmentResizingTouch(interactionPoint, GestureStatus.Started);
                    break;
                case PointerActions.Moved:
                    dayAppointmentsView?.OnAppointmentResizingTouch(interactionPoint, GestureStatus.Running);
                    break;
                case PointerActions.Released:
                case PointerActions.Exited:
                case PointerActions.Cancelled:
                    dayAppointmentsView?.OnAppointmentResizingTouch(interactionPoint, GestureStatus.Completed);
                    break;
            }
        }

        /// <summary>
        /// The hold fires once: it marks holding, acts as a long press with a context menu, enables
        /// dragging unless a resize is running, and stops the timer.
        /// </summary>
        private void LongPressTimer_Tick(object? sender, EventArgs e)
        {
            isHoldingTriggered = true;
            OnInteractionEvent(longPressedPoint, false, 1, false, true);
            
            if (!AppointmentsViewHelper.IsAppointmentResizing(schedulerViewInfo.AppointmentResizingController))
            {
                dayAppointmentsView?.EnableAppointmentDragging();
            }

            StopLongPressTimer();
        }

        private void SetCancelManipulation()
        {
            if (AppointmentsViewHelper.IsAppointmentDragging(schedulerViewInfo.DragAndDropController) ||
                AppointmentsViewHelper.IsAppointmentResizing(schedulerViewInfo.AppointmentResizingController))
            {
#if WINDOWS
                if (Handler != null)
                {
                    if (Handler.PlatformView is Microsoft.UI.Xaml.UIElement element)
                    {
                        element.CancelDirectManipulations();
                    }
                }
#endif
            }
        }

        private void StartLongPressTimer()
        {
            if (longPressTimer != null)
            {
                // Start and Stop add and remove the handler together so one tick runs one handler;
                // a second Start without Stop would add it twice.
                longPressTimer.Tick += LongPressTimer_Tick;
                longPressTimer.Start();
            }
        }

        private void StopLongPressTimer()
        {
            if (longPressTimer != null)
            {
                longPressTimer.Tick -= LongPressTimer_Tick;
                longPressTimer.Stop();
            }
        }

        private void RemoveSpecialTimeTemplateViewHandler()
        {
            if (this.specialTimeRegionTemplateView != null)
            {
                this.specialTimeRegionTemplateView.RemoveTimeRegionTemplateViews();
                Remove(this.specialTimeRegionTemplateView);
                if (this.specialTimeRegionTemplateView.Handler != null && this.specialTimeRegionTemplateView.Handler.PlatformView != null)
                {
                    this.specialTimeRegionTemplateView.Handler.DisconnectHandler();
                }

                this.specialTimeRegionTemplateView = null;
            }
        }

        private void UpdateSelectionViewsZIndex(SchedulerAppointment? appointmentView, bool isHover = false)
        {
            if (appointmentView != null)
            {
                if (isHover)
                {
                    if (hoverView != null)
                    {
                        // Hover over an appointment goes above every child; with no appointment it
                        // goes to -1, below them all.
                        hoverView.ZIndex = base.Children.Count;
                    }
                }
                else
                {
                    // Selection over an appointment goes just under the top z value, so hover can
                    // still sit above it.
                    selectionView.ZIndex = base.Children.Count - 1;
                }
            }
            else
            {
                if (isHover)
                {
                    if (hoverView != null)
                    {
                        hoverView.ZIndex = -1;
                    }
                }
                else
                {
                    selectionView.ZIndex = -1;
                }
            }
        }
    }
}
