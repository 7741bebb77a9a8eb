namespace Syncfusion.Maui.Scheduler
{
    using Syncfusion.Maui.Core.Internals;
    using Syncfusion.Maui.Graphics.Internals;
    using System;
    using System.Collections.Generic;

#if WINDOWS
    using Microsoft.UI.Input;
    using Microsoft.UI.Xaml.Input;
#endif

    /// <summary>
    /// Represents the timeline appointment layout for Timeline view.
    /// </summary>
    internal class TimelineViewLayout : SchedulerLayout, ITapGestureListener, IGestureListener, ILongPressGestureListener, IDoubleTapGestureListener, ITouchListener, IKeyboardListener, IRightTapGestureListener
    {
        /// <summary>
        /// The appointment resizing view.
        /// </summary>
        private AppointmentResizeView? appointmentResizeView;

        /// <summary>
        /// Represents the rectangle displayed during resizing operations.
        /// </summary>
        private AppointmentResizeRectangle? appointmentResizeRectangle;

        /// <summary>
        /// The timeline view.
        /// </summary>
        private TimelineView? timelineView;

        /// <summary>
        /// The timeline appointment view.
        /// </summary>
        private TimelineAppointmentView? timelineAppointmentView;

        /// <summary>
        /// The current time indicator view.
        /// </summary>
        private CurrentTimeIndicatorView? currentTimeIndicatorView;

        /// <summary>
        /// The selection view.
        /// </summary>
        private SelectionView? selectionView;

        /// <summary>
        /// Represents the hover view within the scheduler.
        /// </summary>
        private SchedulerMouseHoverView? hoverView;

        /// <summary>
        /// Represents visible regions indicating availability (e.g., working hours or free time) in a timeline.
        /// </summary>
        private List<SchedulerTimeRegion>? visibleTimeRegions;

        /// <summary>
        /// List of currently visible disabled dates.
        /// </summary>
        private List<DateTime>? disabledDates;

        /// <summary>
        /// List of visible dates.
        /// </summary>
        private List<DateTime>? visibleDates;

        /// <summary>
        /// Represents a holder of view data related to scheduler information.
        /// </summary>
        private ISchedulerViewInfo schedulerViewInfo;

        /// <summary>
        /// Represents a scroll interface for timeline views.
        /// </summary>
        private ITimelineScrollTo timelineScrollTo;

        /// <summary>
        /// Time slot count.
        /// </summary>
        private int timeSlotCount;

        /// <summary>
        /// Viewport size.
        /// </summary>
        private Size viewPortSize = new Size();

        /// <summary>
        /// First touch time.
        /// </summary>
        private DateTime? firstTouchTime;

        /// <summary>
        /// Point of interaction for long press gesture.
        /// </summary>
        private Point longPressedPoint = new Point();

        /// <summary>
        /// Timer to track long press duration.
        /// </summary>
        private Microsoft.Maui.Dispatching.IDispatcherTimer? longPressTimer;

        /// <summary>
        /// Indicates whether the long press action was actually performed
        /// </summary>
        private bool isHoldingTriggered;

        /// <summary>
        /// Horizontal scroll offset
        /// </summary>
        private double scrollOffset;

        /// <summary>
        /// Stores the appointment resize mode based on touch within appointments
        /// </summary>
        private AppointmentResizeEdge? appointmentResizeMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimelineViewLayout"/> class.
        /// </summary>
        /// <param name="schedulerViewInfo">Scheduler view info.</param>
        /// <param name="visibleDates">Dates</param>
        /// <param name="disabledDates">Disabled dates</param>
        /// <param name="selectedDate">Selected date</param>
        /// <param name="timeSlotCount">Time slot count</param>
        /// <param name="timelineScrollTo">Timeline scroll interface.</param>
        /// <param name="isCurrentView">Specifies whether the view is a current view</param>
        public TimelineViewLayout(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, List<DateTime> disabledDates, DateTime? selectedDate, int timeSlotCount, ITimelineScrollTo timelineScrollTo, bool isCurrentView)
        {
            this.visibleDates = visibleDates;
            this.disabledDates = disabledDates;
            this.schedulerViewInfo = schedulerViewInfo;
            this.timeSlotCount = timeSlotCount;
            this.timelineScrollTo = timelineScrollTo;
            this.timelineView = new TimelineView(this.schedulerViewInfo, visibleDates, this.disabledDates, this.timeSlotCount, this.ScrollToCore, this.OnSemanticsNodeClick, isCurrentView);
            this.Add(this.timelineView);
            this.timelineAppointmentView = new TimelineAppointmentView(this.schedulerViewInfo, visibleDates, this.timeSlotCount, this.ScrollToCore, this.OnSemanticsNodeClick, this.timelineView.GetSemanticsNodes);
            this.Add(this.timelineAppointmentView);
            selectedDate = selectedDate != null && SelectionHelper.CanSelectTimeSlot(selectedDate.Value, disabledDates, this.schedulerViewInfo.MinimumDateTime, this.schedulerViewInfo.MaximumDateTime, this.schedulerViewInfo.View, this.schedulerViewInfo.TimelineView) ? selectedDate : null;
            this.selectionView = new SelectionView(this.schedulerViewInfo, visibleDates, selectedDate, this.timeSlotCount);
            this.Add(this.selectionView);
            this.selectionView.InputTransparent = true;
            this.currentTimeIndicatorView = new CurrentTimeIndicatorView(schedulerViewInfo, visibleDates, this.timeSlotCount);
            this.AddCurrentTimeIndicatorView();
            this.currentTimeIndicatorView.InputTransparent = true;
            this.UpdateVisibleTimeRegions();
            this.hoverView = new SchedulerMouseHoverView(this.schedulerViewInfo, this.visibleDates, this.timeSlotCount, isScheduleView: false);
            this.Add(this.hoverView);
            this.hoverView.ZIndex = this.Children.Count;
            this.hoverView.InputTransparent = true;
            this.AddKeyboardListener(this);
            this.AddTouchListener(this);
            this.AddGestureListener(this);

            this.longPressTimer = this.Dispatcher.CreateTimer();
            this.longPressTimer.Interval = TimeSpan.FromMilliseconds(300);

            if (selectedDate != null && (this.schedulerViewInfo.CellSelectionView.Background != null || this.schedulerViewInfo.CellSelectionView.Template != null))
            {
                this.UpdateSelectionViewsZIndex(null, false);
            }
        }

        bool IGestureListener.IsRequiredSingleTapGestureRecognizerToFail => false;

        void ITapGestureListener.OnTap(TapEventArgs e)
        {
            if (!this.isHoldingTriggered)
            {
                this.OnInteractionEvent(e.TapPoint, true, e.TapCount);
            }
        }

        void IDoubleTapGestureListener.OnDoubleTap(TapEventArgs e)
        {
            this.StopLongPressTimer();

            this.OnInteractionEvent(e.TapPoint, true, e.TapCount);
        }

        void ILongPressGestureListener.OnLongPress(LongPressEventArgs e)
        {
            this.isHoldingTriggered = true;
            this.OnInteractionEvent(e.TouchPoint, false, 1, false, true);
            
            this.timelineAppointmentView?.EnableAppointmentDragging();

            if (AppointmentsViewHelper.IsAppointmentDragging(this.schedulerViewInfo.DragAndDropController) && this.Handler != null)
            {
#if WINDOWS
                var platformView = this.Handler.PlatformView as Microsoft.UI.Xaml.UIElement;
                if (platformView != null)
                {
                    platformView.CancelDirectManipulations();
                }
#endif
            }
        }

        void IRightTapGestureListener.OnRightTap(RightTapEventArgs e)
        {
            if (!this.isHoldingTriggered)
            {
                this.OnInteractionEvent(e.TapPoint, false, 0, true, true);
            }
        }

        bool ITouchListener.IsTouchHandled
        {
            get
            {
                if (AppointmentsViewHelper.IsAppointmentDragging(this.schedulerViewInfo.DragAndDropController))
                {
                    return true;
                }

                return false;
            }
        }

        void ITouchListener.OnTouch(PointerEventArgs e)
        {
            double timeIntervalSize = SchedulerViewHelper.GetTimeIntervalSize(this.schedulerViewInfo.TimelineView.TimeIntervalWidth, this.schedulerViewInfo.View, this.Width, this.visibleDates!.Count * this.timeSlotCount);
            var selectedAppointmentRects = this.GetAppointmentRect(e.TouchPoint.X, e.TouchPoint.Y);
            this.HandleAppointmentResizing(e, selectedAppointmentRects);

            if (!AppointmentsViewHelper.IsAppointmentResizing(this.schedulerViewInfo.AppointmentResizingController))
            {
                this.HandleDragDropOperation(e, timeIntervalSize);
            }

            if (e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                this.HandleAppointmentToolTip(e.TouchPoint);

                if (e.Action == PointerActions.Released || e.Action == PointerActions.Exited || e.Action == PointerActions.Cancelled)
                {
                    this.schedulerViewInfo.HideAppointmentTooltip();
                }
            }

            if (e.Action == PointerActions.Pressed)
            {
                this.isHoldingTriggered = false;
            }

            if (e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                if (e.Action == PointerActions.Pressed)
                {
                    this.longPressedPoint = e.TouchPoint;
                    this.StartLongPressTimer();
                }
                else if (e.Action == PointerActions.Moved && !AppointmentsViewHelper.IsAppointmentDragging(this.schedulerViewInfo!.DragAndDropController))
                {
                    this.StopLongPressTimer();
                }
                else if (e.Action == PointerActions.Released || e.Action == PointerActions.Exited)
                {
                    this.StopLongPressTimer();
                }
            }

            if (AppointmentsViewHelper.IsAppointmentDragging(schedulerViewInfo.DragAndDropController) || AppointmentsViewHelper.IsAppointmentResizing(schedulerViewInfo.AppointmentResizingController))
            {
                this.hoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
                return;
            }

            if (e.Action == PointerActions.Moved)
            {
                if (this.Height < 0 || e.TouchPoint.Y < 0 || e.TouchPoint.Y > this.Height || this.Width < 0 || e.TouchPoint.X < 0 || e.TouchPoint.X > this.Width)
                {
                    this.hoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
                    return;
                }

                double yPosition = e.TouchPoint.Y;
                SchedulerResource? selectedResource = null;

                if (ResourceViewHelper.CanShowResourceView(this.schedulerViewInfo))
                {
                    selectedResource = ResourceViewHelper.GetSelectedResource(schedulerViewInfo, yPosition, this.Height);
                }

                bool isMonthView = this.schedulerViewInfo.View == SchedulerView.TimelineMonth;
                DateTime? cellEndTime = SelectionHelper.GetTimelineSelectedDateTime(e.TouchPoint.X, yPosition, this.schedulerViewInfo.TimelineView, timeSlotCount, visibleDates, timeIntervalSize, this.schedulerViewInfo.IsRTLLayout, isMonthView, this.visibleTimeRegions, selectedResource);
                var selectedAppointmentView = this.timelineAppointmentView?.GetSelectedAppointmentView(new Microsoft.Maui.Graphics.Point(e.TouchPoint.X, e.TouchPoint.Y));

                if (selectedAppointmentRects.Count == 0 && (cellEndTime == null || !SelectionHelper.CanSelectTimeSlot(cellEndTime.Value, this.disabledDates, this.schedulerViewInfo.MinimumDateTime, this.schedulerViewInfo.MaximumDateTime, this.schedulerViewInfo.View, this.schedulerViewInfo.TimelineView)))
                {
                    this.hoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
                    return;
                }

                if (this.schedulerViewInfo.CellSelectionView.Background != null || this.schedulerViewInfo.CellSelectionView.Template != null)
                {
                    this.UpdateSelectionViewsZIndex(selectedAppointmentView?.Appointment, true);
                }

                this.hoverView?.UpdateMouseHover(cellEndTime, selectedAppointmentRects, false, selectedAppointmentView?.Appointment, selectedResource?.Id, false, 0);
            }
            else if (e.Action == PointerActions.Cancelled || e.Action == PointerActions.Exited)
            {
                this.hoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
            }
        }

        void IKeyboardListener.OnKeyDown(KeyEventArgs args)
        {
            this.schedulerViewInfo.ProcessKeyDown(args);
        }

        void IKeyboardListener.OnKeyUp(KeyEventArgs args)
        {
        }

        /// <summary>
        /// Adds and initializes the appointment resize view and its associated rectangle.
        /// </summary>
        /// <param name="appointmentResizeView">The view responsible for displaying resizing handles or indicators.</param>
        /// <param name="appointmentResizeRectangle">The rectangle used to visually represent the resizing area.</param>
        internal void AddAppointmentResizeView(AppointmentResizeView appointmentResizeView, AppointmentResizeRectangle? appointmentResizeRectangle)
        {
            if (this.appointmentResizeView == null)
            {
                this.appointmentResizeView = appointmentResizeView;
                this.appointmentResizeView.UpdateScrollOffset(this.scrollOffset);
                this.Children.Add(this.appointmentResizeView);
            }

            if (appointmentResizeRectangle != null && this.appointmentResizeRectangle == null)
            {
                this.appointmentResizeRectangle = appointmentResizeRectangle;
                this.appointmentResizeRectangle.UpdateScrollOffset(this.scrollOffset);
                this.Children.Add(this.appointmentResizeRectangle);
            }
        }

        /// <summary>
        /// Removes the appointment resize view and its associated rectangle from the visual layout if they exist.
        /// </summary>
        internal void RemoveAppointmentView()
        {
            if (appointmentResizeView != null)
            {
                this.Children.Remove(appointmentResizeView);
                appointmentResizeView = null;
            }

            if (appointmentResizeRectangle != null)
            {
                this.Children.Remove(appointmentResizeRectangle);
                appointmentResizeRectangle = null;
            }
        }

        /// <summary>
        /// Handle visible dates changes.
        /// </summary>
        /// <param name="visibleDates">Visible dates.</param>
        /// <param name="isCurrentView">Specifies whether the view is a current view</param>
        internal void UpdateVisibleDatesChange(List<DateTime> visibleDates, bool isCurrentView)
        {
            if (this.visibleDates == visibleDates)
            {
                return;
            }
            this.visibleDates = visibleDates;
            timelineView!.UpdateVisibleDatesChange(visibleDates, isCurrentView);
            timelineAppointmentView!.UpdateVisibleDatesChange(visibleDates);
            this.UpdateVisibleTimeRegions();
            selectionView!.UpdateVisibleDates(this.visibleDates);
            hoverView?.UpdateVisibleDates(this.visibleDates);
            currentTimeIndicatorView!.UpdateVisibleDates(this.visibleDates);
        }

        /// <summary>
        /// Handle disabled dates changes.
        /// </summary>
        /// <param name="disabledDates">Disable dates.</param>
        internal void UpdateDisabledDatesChange(List<DateTime> disabledDates)
        {
            if (this.disabledDates == disabledDates || (this.disabledDates.Count == 0 && disabledDates.Count == 0))
            {
                return;
            }
            this.disabledDates = disabledDates;
            timelineView!.UpdateDisabledDatesChange(disabledDates, false);
        }

        /// <summary>
        /// Update timeline view semantics nodes.
        /// </summary>
        internal void UpdateSemanticsNodes(bool isCurrentView)
        {
            this.timelineView?.InvalidateSemanticsNode(isCurrentView);
        }

        /// <summary>
        /// Update visible appointments to the timeline.
        /// </summary>
        /// <param name="appointmentViewInfos">Appointment view infos.</param>
        internal void UpdateVisibleAppointments(List<AppointmentViewInfo> appointmentViewInfos)
        {
            this.selectionView!.ClearAppointmentSelection();
            this.timelineAppointmentView!.UpdateVisibleAppointments(appointmentViewInfos);
        }

        /// <summary>
        /// Update current time indicator
        /// </summary>
        internal void UpdateCurrentTimeIndicator()
        {
            if (!this.Contains(currentTimeIndicatorView))
            {
                this.AddCurrentTimeIndicatorView();
            }
            else
            {
                this.currentTimeIndicatorView!.UpdateCurrentTimeIndicator();
            }
        }

        /// <summary>
        /// Update today timer
        /// </summary>
        internal void UpdateTodayTimer()
        {
            this.currentTimeIndicatorView!.UpdateCurrentTimeIndicator();
        }

        /// <summary>
        /// Update timeslot count
        /// </summary>
        /// <param name="timeSlots">The time slots.</param>
        /// <param name="isViewChange">Indicates whether the update is triggered by a view change.</param>
        internal void UpdateTimeSlotCount(int timeSlots, bool isViewChange)
        {
            this.timeSlotCount = timeSlots;
            this.timelineView!.UpdateTimeSlotCount(timeSlots);
            this.timelineAppointmentView!.UpdateTimeSlotCount(timeSlots);
            this.selectionView!.UpdateTimeSlotCount(timeSlots);
            this.hoverView?.UpdateTimeSlotCount(timeSlots);
            this.currentTimeIndicatorView!.UpdateTimeSlotCount(timeSlots);

            if (!isViewChange)
            {
                this.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Update selection.
        /// </summary>
        /// <param name="selectedDate">Selected date.</param>
        internal void UpdateSelection(DateTime? selectedDate)
        {
            if (selectedDate != null && !SelectionHelper.CanSelectTimeSlot(selectedDate.Value, this.disabledDates, this.schedulerViewInfo.MinimumDateTime, this.schedulerViewInfo.MaximumDateTime, this.schedulerViewInfo.View, this.schedulerViewInfo.TimelineView))
            {
                selectedDate = null;
            }

            this.selectionView!.UpdateSelection(selectedDate, null, null, false, false);
        }

        /// <summary>
        /// Invalidate the appointment draw to redraw the views.
        /// </summary>
        internal void InvalidateAppointmentsDraw()
        {
            this.timelineAppointmentView!.InvalidateViewMeasure();
        }

        /// <summary>
        /// Invalidate the draw for the custom view
        /// </summary>
        internal void InvalidateDrawView()
        {
            this.timelineView!.InvalidateDrawable();
            this.selectionView!.UpdateSelection(null, null, null, false, false);
        }

        /// <summary>
        /// Invalidate the time slot draw for redrawing the view.
        /// </summary>
        internal void InvalidateTimeSlotDraw()
        {
            this.selectionView?.InvalidateDrawable();
            this.timelineView!.InvalidateDrawable();
        }

        /// <summary>
        /// Invalidate layout update.
        /// </summary>
        internal void InvalidateLayout()
        {
            this.UpdateVisibleTimeRegions();
            this.InvalidateLayoutMeasure();
        }

        /// <summary>
        /// Invalidate measure
        /// </summary>
        internal void InvalidateLayoutMeasure()
        {
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Update time region
        /// </summary>
        internal void UpdateTimeRegions()
        {
            var count = this.visibleTimeRegions?.Count;

            this.UpdateVisibleTimeRegions();

            if ((count.HasValue && count.Value > 0) || (this.visibleTimeRegions != null && this.visibleTimeRegions.Count > 0))
            {
                if (this.schedulerViewInfo.TimelineView.TimeRegionTemplate == null)
                {
                    this.timelineView?.InvalidateDrawable();
                }
                else
                {
                    this.timelineView?.InvalidateTemplateMeasure();
                }
            }
        }

        /// <summary>
        /// Invalidate measure for template layout.
        /// </summary>
        internal void InvalidateTemplateLayoutMeasure()
        {
            if (this.schedulerViewInfo.TimelineView.AppointmentTemplate != null)
            {
                this.timelineAppointmentView?.InvalidateViewMeasure();
            }

            this.InvalidateTimeRegionViewMeasure();
        }

        /// <summary>
        /// Invalidate measure for the time region view.
        /// </summary>
        internal void InvalidateTimeRegionViewMeasure()
        {
            if (this.schedulerViewInfo.TimelineView.TimeRegionTemplate != null)
            {
                this.timelineView?.InvalidateTemplateMeasure();
            }
        }

        /// <summary>
        /// Invalidate layout and draw.
        /// </summary>
        internal void InvalidateLayoutDrawable()
        {
            this.InvalidateMeasure();
            this.timelineView?.InvalidateDrawable();
            this.InvalidateAppointmentsDraw();
            this.appointmentResizeView?.InvalidateDrawable();
            this.appointmentResizeRectangle?.InvalidateDrawable();
            this.selectionView?.InvalidateDrawable();
            this.currentTimeIndicatorView?.InvalidateDrawable();
            this.hoverView?.InvalidateDrawable();
        }

        /// <summary>
        /// Handles tap and right tap interaction events.
        /// </summary>
        /// <param name="interactionPoint">Interaction point.</param>
        /// <param name="isTapped">Specifies whether the scheduler recieved touch input.</param>
        /// <param name="tapCount">The number of taps performed</param>
        /// <param name="isRightTapped">Specifies whether the screen has been right tapped.</param>
        /// <param name="showContextMenu">Indicates whether the event is for showing the context menu.</param>
        internal void OnInteractionEvent(Point interactionPoint, bool isTapped, int tapCount = 1, bool isRightTapped = false, bool showContextMenu = false)
        {
            Point transformedPoint = this.schedulerViewInfo!.IsRTLLayout ? new Point(this.Width - interactionPoint.X, interactionPoint.Y) : interactionPoint;
            SchedulerResource? selectedResource = null;
            if (ResourceViewHelper.CanShowResourceView(this.schedulerViewInfo))
            {
                selectedResource = ResourceViewHelper.GetSelectedResource(this.schedulerViewInfo, transformedPoint.Y, this.Height);
            }
            var selectedAppointmentView = this.timelineAppointmentView?.GetSelectedAppointmentView(new Point(interactionPoint.X, transformedPoint.Y));
            bool isTimelineView = SchedulerViewHelper.IsTimelineView(this.schedulerViewInfo.View);

            if (this.schedulerViewInfo.CellSelectionView.Background != null || this.schedulerViewInfo.CellSelectionView.Template != null)
            {
                this.UpdateSelectionViewsZIndex(selectedAppointmentView?.Appointment, false);
            }

            double timeIntervalSize = SchedulerViewHelper.GetTimeIntervalSize(this.schedulerViewInfo.TimelineView.TimeIntervalWidth, this.schedulerViewInfo.View, this.Width, visibleDates!.Count * timeSlotCount);
            bool isMonthView = this.schedulerViewInfo.View == SchedulerView.TimelineMonth;
            DateTime? selectedDate = SelectionHelper.GetTimelineSelectedDateTime(interactionPoint.X, transformedPoint.Y, this.schedulerViewInfo.TimelineView, timeSlotCount, visibleDates, timeIntervalSize, this.schedulerViewInfo.IsRTLLayout, isMonthView, this.visibleTimeRegions, selectedResource);

            if (selectedAppointmentView != null && selectedAppointmentView.Appointment != null)
            {
                Color selectedAppointmentBackground = SchedulerViewHelper.BrushToColorConverter(this.schedulerViewInfo.SelectedAppointmentBackground);
                this.schedulerViewInfo!.TriggerSchedulerInteractionEvent(isTapped, tapCount, selectedDate, SchedulerElement.Appointment, new List<object> { selectedAppointmentView.Appointment }, false, selectedResource, false, -1, isRightTapped);
                if (isTapped || isRightTapped)
                {
                    this.selectionView!.UpdateSelection(null, new List<Rect>() { selectedAppointmentView.AppointmentViewRect }, (this.schedulerViewInfo.SelectedAppointmentBackground != null) ? selectedAppointmentBackground : SelectionHelper.GetAppointmentSelectionColor(selectedAppointmentView.Appointment.Background!), false, false);
                }

                if (showContextMenu)
                {
                    var isRTL = this.schedulerViewInfo.IsRTLLayout;
                    var viewWidth = this.viewPortSize.Width;
                    if (isRTL && selectedResource != null)
                    {
                        viewWidth += ResourceViewHelper.GetTimelineResourceHeaderWidth(this.schedulerViewInfo.ResourceView.ResourceHeaderWidth);
                    }

                    var newPoint = AppointmentsViewHelper.GetContainerPoints(interactionPoint, this.Handler?.PlatformView, this.schedulerViewInfo.PlatformView, isTimelineView, this.schedulerViewInfo.IsVirtualizationNeeded);
                    newPoint = isRTL ? new Point(viewWidth - newPoint.X, newPoint.Y) : newPoint;

                    this.schedulerViewInfo.ShowContextMenu(SchedulerContextMenuType.Appointment, selectedResource, selectedAppointmentView.Appointment, selectedAppointmentView.Appointment.StartTime, newPoint, false);
                }

                return;
            }
            else
            {
                if (selectedDate == null || !SelectionHelper.CanSelectTimeSlot(selectedDate.Value, this.disabledDates, this.schedulerViewInfo.MinimumDateTime, this.schedulerViewInfo.MaximumDateTime, this.schedulerViewInfo.View, this.schedulerViewInfo.TimelineView))
                {
                    return;
                }

                this.schedulerViewInfo!.TriggerSchedulerInteractionEvent(isTapped, tapCount, selectedDate, SchedulerElement.SchedulerCell, null, false, selectedResource, false, -1, isRightTapped);
                if (isTapped || isRightTapped)
                {
                    this.UpdateSelection(selectedDate);
                }

                if (showContextMenu)
                {
                    var isRTL = this.schedulerViewInfo.IsRTLLayout;
                    var viewWidth = this.viewPortSize.Width;
                    if (isRTL && selectedResource != null)
                    {
                        viewWidth += ResourceViewHelper.GetTimelineResourceHeaderWidth(this.schedulerViewInfo.ResourceView.ResourceHeaderWidth);
                    }

                    var newPoint = AppointmentsViewHelper.GetContainerPoints(interactionPoint, this.Handler?.PlatformView, this.schedulerViewInfo.PlatformView, isTimelineView, this.schedulerViewInfo.IsVirtualizationNeeded);
                    newPoint = isRTL ? new Point(viewWidth - newPoint.X, newPoint.Y) : newPoint;

                    this.schedulerViewInfo.ShowContextMenu(SchedulerContextMenuType.SchedulerCell, selectedResource, null, selectedDate, newPoint, false);
                }
            }
        }

        /// <summary>
        /// Updates the viewport size based on the provided size parameter.
        /// </summary>
        /// <param name="size">Viewport size.</param>
        internal void UpdateViewPortSize(Size size)
        {
            this.viewPortSize = size;
        }

        /// <summary>
        /// Returns the currently visible time regions in the timeline.
        /// </summary>
        internal List<SchedulerTimeRegion>? GetVisibleTimeRegions()
        {
            return this.visibleTimeRegions;
        }

        /// <summary>
        /// Select the appointment in this layout.
        /// </summary>
        /// <param name="appointment">Appointment to be selected</param>
        /// <param name="selectedResource">Selected resource</param>
        internal bool UpdateAppointmentSelection(SchedulerAppointment appointment, SchedulerResource? selectedResource = null)
        {
            if (this.timelineAppointmentView!.CanSelectAppointment(appointment, out List<Rect>? selectedAppointmentRects, selectedResource))
            {
                Color selectedAppointmentBackground = SchedulerViewHelper.BrushToColorConverter(this.schedulerViewInfo.SelectedAppointmentBackground);
                this.schedulerViewInfo!.TriggerSchedulerInteractionEvent(false, 0, null, SchedulerElement.Appointment, new List<object> { appointment }, false, selectedResource, false, -1, false);
                this.selectionView!.UpdateSelection(null, selectedAppointmentRects, (this.schedulerViewInfo.SelectedAppointmentBackground != null) ? selectedAppointmentBackground : SelectionHelper.GetAppointmentSelectionColor(appointment.Background!), false, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the scroll offset value within the layout to ensure proper rendering alignment.
        /// </summary>
        /// <param name="hOffset">Horizontal scroll offset</param>
        internal void UpdateScrollOffset(double hOffset)
        {
            scrollOffset = hOffset;
            timelineView?.UpdateScrollOffset(hOffset);
            timelineAppointmentView?.UpdateScrollOffset(hOffset);
            appointmentResizeView?.UpdateScrollOffset(hOffset);
            appointmentResizeRectangle?.UpdateScrollOffset(hOffset);
            selectionView?.UpdateScrollOffset(hOffset);
            currentTimeIndicatorView?.UpdateScrollOffset(hOffset);
            hoverView?.UpdateScrollOffset(hOffset);
        }

        /// <summary>
        /// Updates the width of the total time line in the timeline view.
        /// </summary>
        /// <param name="width">Total time line width</param>
        internal void UpdateTotalTimeLineWidth(double width)
        {
            this.timelineView?.UpdateTotalTimeLineWidth(width);
            this.timelineAppointmentView?.UpdateTotalTimeLineWidth(width);
            this.selectionView?.UpdateTotalTimelineWidth(width);
            this.hoverView?.UpdateTotalTimeLineWidth(width);
            this.currentTimeIndicatorView?.UpdateTotalTimeLineWidth(width);
        }

        /// <summary>
        /// Override to measure and arrange the static appointments in the timeline view.
        /// </summary>
        /// <param name="bounds">Total width and height.</param>
        /// <returns>Size after layout</returns>
        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            double width = bounds.Width;
            double height = bounds.Height;
            width = SchedulerViewHelper.GetTimelineTotalWidth(this.schedulerViewInfo!, width, timeSlotCount, visibleDates!.Count);

            // Use the updated viewport width as the calculation base to maintain consistency.
            double trueWidth = this.viewPortSize.Width > 0 && width > 0
                                  ? SchedulerViewHelper.GetViewPortWidth(this.viewPortSize.Width)
                                  : width * 2;

            double left = scrollOffset - (trueWidth / 3) > 0 ? scrollOffset - (trueWidth / 3) : 0;

            if (ResourceViewHelper.CanShowResourceView(this.schedulerViewInfo))
            {
                height = SchedulerViewHelper.GetTimelineHeaderLayoutHeight(this.schedulerViewInfo) + ResourceViewHelper.GetTimelineResourceTotalHeight(this.schedulerViewInfo);
            }

            foreach (var child in this.Children)
            {
                if (child is TimelineAppointmentView || child is AppointmentResizeView)
                {
                    if (this.schedulerViewInfo!.TimelineView.AppointmentTemplate != null)
                    {
                        child.Arrange(new Rect(0, 0, width, height));
                    }
                    else
                    {
                        child.Arrange(new Rect(left, 0, trueWidth, height));
                    }
                }
                else if (child is AppointmentResizeRectangle)
                {
                    child.Arrange(new Rect(left, 0, trueWidth, height));
                }
                else if (child is SelectionView)
                {
                    if (this.schedulerViewInfo!.CellSelectionView.Template != null)
                    {
                        child.Arrange(new Rect(0, 0, width, height));
                    }
                    else
                    {
                        child.Arrange(new Rect(left, 0, trueWidth, height));
                    }
                }
                else
                {
                    child.Arrange(new Rect(left, 0, trueWidth, height));
                }
            }

            this.Frame = Microsoft.Maui.Layouts.LayoutExtensions.ComputeFrame(this, new Rect(bounds.X, bounds.Y, width, height));
            return new Size(width, bounds.Height);
        }

        /// <summary>
        /// Override to measure and arrange the static appointments in the timeline view.
        /// </summary>
        /// <param name="widthConstraint">Maximum width.</param>
        /// <param name="heightConstraint">Maximum height.</param>
        /// <returns>Size after layout</returns>
        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            double height = double.IsFinite(heightConstraint) ? heightConstraint : 0;
            double width = double.IsFinite(widthConstraint) ? widthConstraint : 0;

            if (this.schedulerViewInfo!.TimelineView.TimeIntervalWidth == -1 && !double.IsFinite(widthConstraint))
            {
                width = this.viewPortSize.Width;
            }
            else
            {
                width = SchedulerViewHelper.GetTimelineTotalWidth(this.schedulerViewInfo!, width, this.timeSlotCount, this.visibleDates!.Count);
            }

            if (ResourceViewHelper.CanShowResourceView(this.schedulerViewInfo))
            {
                height = SchedulerViewHelper.GetTimelineHeaderLayoutHeight(this.schedulerViewInfo) + ResourceViewHelper.GetTimelineResourceTotalHeight(this.schedulerViewInfo);
            }
            else if (!double.IsFinite(heightConstraint))
            {
                height = this.viewPortSize.Height;
            }

            // Use the updated viewport width as the calculation base to maintain consistency.
            double trueWidth = this.viewPortSize.Width > 0 && width > 0
                                  ? SchedulerViewHelper.GetViewPortWidth(this.viewPortSize.Width)
                                  : width * 2;

            this.UpdateTotalTimeLineWidth(width);

            foreach (var child in this.Children)
            {
                if (child is TimelineAppointmentView || child is AppointmentResizeView)
                {
                    if (this.schedulerViewInfo!.TimelineView.AppointmentTemplate != null)
                    {
                        child.Measure(width, height);
                    }
                    else
                    {
                        child.Measure(trueWidth, height);
                    }
                }
                else if (child is AppointmentResizeRectangle)
                {
                    child.Measure(trueWidth, height);
                }
                else if (child is SelectionView)
                {
                    if (this.schedulerViewInfo!.CellSelectionView.Template != null)
                    {
                        child.Measure(width, height);
                    }
                    else
                    {
                        child.Measure(trueWidth, height);
                    }
                }
                else
                {
                    child.Measure(trueWidth, height);
                }
            }

            this.DesiredSize = new Size(width, height);
            return this.DesiredSize;
        }

        protected override Microsoft.Maui.Layouts.ILayoutManager CreateLayoutManager()
        {
            return new SchedulerLayoutManager(this);
        }

        /// <summary>
        /// Handles semantics node scroll action.
        /// </summary>
        /// <param name="node">Semantics node.</param>
        private void ScrollToCore(SemanticsNode node)
        {
            timelineScrollTo.ScrollTo(node.Bounds);
        }

        /// <summary>
        /// Handles semantics node click action.
        /// </summary>
        /// <param name="node">Semantics node.</param>
        /// <param name="isSlotView">Specifies whether to handle slot view.</param>
        private void OnSemanticsNodeClick(SemanticsNode node, bool isSlotView)
        {
            var clickPoint = new Point(node.Bounds.Left + 1, node.Bounds.Top + 1);
            if (isSlotView)
            {
                Point transformedPoint = this.schedulerViewInfo!.IsRTLLayout ? new Point(this.Width - clickPoint.X, clickPoint.Y) : clickPoint;
                SchedulerResource? selectedResource = null;
                if (ResourceViewHelper.CanShowResourceView(this.schedulerViewInfo))
                {
                    selectedResource = ResourceViewHelper.GetSelectedResource(this.schedulerViewInfo, transformedPoint.Y, this.Height);
                }

                double timeIntervalSize = SchedulerViewHelper.GetTimeIntervalSize(this.schedulerViewInfo.TimelineView.TimeIntervalWidth, this.schedulerViewInfo.View, this.Width, visibleDates!.Count * timeSlotCount);
                bool isMonthView = this.schedulerViewInfo.View == SchedulerView.TimelineMonth;
                DateTime? selectedDate = SelectionHelper.GetTimelineSelectedDateTime(clickPoint.X, transformedPoint.Y, this.schedulerViewInfo.TimelineView, timeSlotCount, visibleDates, timeIntervalSize, this.schedulerViewInfo.IsRTLLayout, isMonthView, this.visibleTimeRegions, selectedResource);

                if (selectedDate == null || !SelectionHelper.CanSelectTimeSlot(selectedDate.Value, this.disabledDates, this.schedulerViewInfo.MinimumDateTime, this.schedulerViewInfo.MaximumDateTime, this.schedulerViewInfo.View, this.schedulerViewInfo.TimelineView))
                {
                    return;
                }

                this.schedulerViewInfo!.TriggerSchedulerInteractionEvent(true, 1, selectedDate, SchedulerElement.SchedulerCell, null, false, selectedResource, false, -1, false);
                this.UpdateSelection(selectedDate);
            }
            else
            {
                this.OnInteractionEvent(clickPoint, true, 1);
            }
        }

        /// <summary>
        /// Get selected appointment rect point.
        /// </summary>
        private List<Rect> GetAppointmentRect(double xPosition, double yPosition)
        {
            List<Rect> selectedAppointmentRectList = new List<Rect>();
            var appointmentView = this.timelineAppointmentView?.GetSelectedAppointmentView(new Microsoft.Maui.Graphics.Point(xPosition, yPosition));
            if (appointmentView != null)
            {
                selectedAppointmentRectList.Add(appointmentView.AppointmentViewRect);
            }

            return selectedAppointmentRectList;
        }

        private void AddCurrentTimeIndicatorView()
        {
            if (this.schedulerViewInfo!.TimelineView.ShowCurrentTimeIndicator)
            {
                this.Add(this.currentTimeIndicatorView);
            }
            else
            {
                if (this.Contains(this.currentTimeIndicatorView))
                {
                    this.Remove(this.currentTimeIndicatorView);

                    if (this.currentTimeIndicatorView?.Handler != null && this.currentTimeIndicatorView.Handler.PlatformView != null)
                    {
                        this.currentTimeIndicatorView.Handler.DisconnectHandler();
                    }
                }
            }
        }

        /// <summary>
        /// Update time regions
        /// </summary>
        private void UpdateVisibleTimeRegions()
        {
            if (this.schedulerViewInfo.View == SchedulerView.TimelineMonth && !this.schedulerViewInfo.TimelineView.ShowMonthTimeRegions)
            {
                this.timelineView!.RemoveTimeRegionTemplateViews();
            }
            else
            {
                this.visibleTimeRegions = TimeRegionHelper.GetVisbleTimeRegions(this.schedulerViewInfo.TimelineView, this.visibleDates!, this.schedulerViewInfo.FirstDayOfWeek, isTimelineView: true);
                this.timelineView!.UpdateVisibleTimeRegions(this.visibleTimeRegions);
            }
        }

        private void HandleAppointmentToolTip(Point tappedPoint)
        {
            var appView = this.timelineAppointmentView?.GetAppointmentViewInfo(tappedPoint);
            if (appView is not null && appView.Appointment is not null
                && (this.schedulerViewInfo!.DragAndDropController == null ||
                    (this.schedulerViewInfo.DragAndDropController != null && !this.schedulerViewInfo.DragAndDropController.IsAppointmentDragging)))
            {
                bool isTimelineView = SchedulerViewHelper.IsTimelineView(this.schedulerViewInfo.View);
                var position = AppointmentsViewHelper.GetContainerPoints(tappedPoint, this.Handler?.PlatformView, this.schedulerViewInfo.PlatformView, isTimelineView, this.schedulerViewInfo.IsVirtualizationNeeded);
                this.schedulerViewInfo.ShowAppointmentTooltip(position, appView.Appointment);
                return;
            }

            this.schedulerViewInfo!.HideAppointmentTooltip();
        }

        /// <summary>
        /// Handle drag and drop operations.
        /// </summary>
        private void HandleDragDropOperation(PointerEventArgs e, double timeRulerWidth)
        {
            switch (e.Action)
            {
                case PointerActions.Pressed:
                    this.firstTouchTime = DateTime.Now;
                    this.timelineAppointmentView?.OnTouch(e.TouchPoint, GestureStatus.Started);
                    break;
                case PointerActions.Moved:
                    int holdToDragValue = SchedulerDateTimeHelper.GetDragDropHoldTimeMilliseconds();
                    if (e.PointerDeviceType == PointerDeviceType.Mouse)
                    {
                        this.timelineAppointmentView?.OnTouch(e.TouchPoint, GestureStatus.Running);
                    }
                    else if (e.PointerDeviceType == PointerDeviceType.Touch && this.firstTouchTime != null &&
                        DateTime.Now.Subtract(this.firstTouchTime.Value).TotalMilliseconds > holdToDragValue)
                    {
                        this.timelineAppointmentView?.OnTouch(e.TouchPoint, GestureStatus.Running);
                    }

                    break;
                case PointerActions.Released:
                    this.timelineAppointmentView?.OnTouch(e.TouchPoint, GestureStatus.Completed);
                    this.hoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handle appointment resizing.
        /// </summary>
        private void HandleAppointmentResizing(PointerEventArgs e, List<Rect> selectedAppointmentRects)
        {
            if (this.schedulerViewInfo.AppointmentResizingController != null && e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                if (e.Action == PointerActions.Entered || e.Action == PointerActions.Moved)
                {
                    this.appointmentResizeMode = AppointmentResizingHelper.AnyLeftOrRightHit(selectedAppointmentRects, (float)e.TouchPoint.X);

                    if (schedulerViewInfo.AppointmentResizingController.IsAppointmentResizing)
                    {
                        this.schedulerViewInfo.AppointmentResizingController.IsAppointmentResizingInProgress = true;
                    }

                    this.HandleAppointmentResizingOperation(e);
                }
                else if (e.Action == PointerActions.Pressed && this.appointmentResizeMode != null)
                {
                    this.schedulerViewInfo.AppointmentResizingController.AppointmentResizeMode = this.appointmentResizeMode;
                    this.timelineAppointmentView?.UpdateAppointmentResizingState(true);
                    this.HandleAppointmentResizingOperation(e);

                    this.SetCancelManipulation();
                }
                else if (e.Action == PointerActions.Released || e.Action == PointerActions.Cancelled || e.Action == PointerActions.Exited)
                {
                    this.HandleAppointmentResizingOperation(e);
                    this.appointmentResizeMode = null;
                    this.schedulerViewInfo.AppointmentResizingController.AppointmentResizeMode = this.appointmentResizeMode;
                    this.timelineAppointmentView?.UpdateAppointmentResizingState(false);
                    this.schedulerViewInfo.AppointmentResizingController.IsAppointmentResizingInProgress = false;
                }

                if (!AppointmentsViewHelper.IsAppointmentResizing(schedulerViewInfo.AppointmentResizingController))
                {
                    var platformView = this.Handler?.PlatformView;
                    AppointmentResizingHelper.SetCursorFor(platformView, appointmentResizeMode);
                }
            }
        }

        /// <summary>
        /// Handle appointment resize operations.
        /// </summary>
        private void HandleAppointmentResizingOperation(PointerEventArgs e)
        {
            Point touchPoint = new Point(e.TouchPoint.X, e.TouchPoint.Y);
            switch (e.Action)
            {
                case PointerActions.Pressed:
                    this.timelineAppointmentView?.OnAppointmentResizingTouch(touchPoint, GestureStatus.Started);
                    break;
                case PointerActions.Moved:
                    this.timelineAppointmentView?.OnAppointmentResizingTouch(touchPoint, GestureStatus.Running);
                    break;
                case PointerActions.Released:
                case PointerActions.Cancelled:
                case PointerActions.Exited:
                    this.timelineAppointmentView?.OnAppointmentResizingTouch(touchPoint, GestureStatus.Completed);
                    break;
                default:
                    break;
            }
        }

        private void SetCancelManipulation()
        {
            if ((AppointmentsViewHelper.IsAppointmentDragging(this.schedulerViewInfo.DragAndDropController) || AppointmentsViewHelper.IsAppointmentResizing(this.schedulerViewInfo.AppointmentResizingController)) && this.Handler != null)
            {
#if WINDOWS
                var platformView = this.Handler.PlatformView as Microsoft.UI.Xaml.UIElement;
                if (platformView != null)
                {
                    platformView.CancelDirectManipulations();
                }
#endif
            }
        }

        /// <summary>
        /// Handle long press timer tick event.
        /// </summary>
        private void LongPressTimer_Tick(object? sender, EventArgs e)
        {
            this.isHoldingTriggered = true;
            this.OnInteractionEvent(this.longPressedPoint, false, 1, false, true);

            if (!AppointmentsViewHelper.IsAppointmentResizing(this.schedulerViewInfo.AppointmentResizingController))
            {
                this.timelineAppointmentView?.EnableAppointmentDragging();
            }

            this.StopLongPressTimer();
        }

        /// <summary>
        /// Start long press timer.
        /// </summary>
        private void StartLongPressTimer()
        {
            if (this.longPressTimer != null)
            {
                this.longPressTimer.Tick += this.LongPressTimer_Tick;
                this.longPressTimer.Start();
            }
        }

        /// <summary>
        /// Stop long press timer.
        /// </summary>
        private void StopLongPressTimer()
        {
            if (this.longPressTimer != null)
            {
                this.longPressTimer.Tick -= this.LongPressTimer_Tick;
                this.longPressTimer.Stop();
            }
        }

        /// <summary>
        /// Update selection views z-index
        /// </summary>
        private void UpdateSelectionViewsZIndex(SchedulerAppointment? appointmentView, bool isHover = false)
        {
            if (appointmentView != null)
            {
                if (isHover)
                {
                    if (this.hoverView != null)
                    {
                        this.hoverView.ZIndex = this.Children.Count;
                    }
                }
                else
                {
                    this.selectionView!.ZIndex = this.Children.Count - 1;
                }
            }
            else
            {
                if (isHover)
                {
                    if (this.hoverView != null)
                    {
                        this.hoverView.ZIndex = -1;
                    }
                }
                else
                {
                    this.selectionView!.ZIndex = -1;
                }
            }
        }
    }
}
