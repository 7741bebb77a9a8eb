using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;
using System;
using System.Collections.Generic;
using System.Linq;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Represent the view used to display day view related stuffs.
    /// </summary>
    internal class DayViewControl : SchedulerLayout, INotifySchedulerLayout, ISchedulerView, INotifyTimeSlotLayout, ITapGestureListener, IGestureListener, IDoubleTapGestureListener, ILongPressGestureListener, IDaysViewInteraction, ITouchListener, IScrollYPosition, IRightTapGestureListener
    {
        ResourceHeaderLayout? resourceHeaderLayout;

        ScrollViewExt? timeRulerScrollView;

        Line? dayViewLeftBorder;

        SchedulerGrid? timeRulerGrid;

        DayViewTimeRulerView? dayViewTimeRulerView;

        SchedulerGrid? resourceHeaderGrid;

        ScrollViewExt? resourceViewScrollView;

        ExpandedIcon? expandedIcon;

        ScrollViewExt? scrollView;

        SchedulerGrid? grid;
        
        DayHeaderView? viewHeader;

        SchedulerMouseHoverView? hoverView;

        DayViewLayout? dayViewLayout;

        AllDayAppointmentsLayout? allDayAppointmentsLayout;

        Line? dayViewTopBorder;

        List<SchedulerAppointment>? visibleAppointments;

        List<SchedulerAppointment>? appointments;

        List<SchedulerAppointment>? allDayAppointments;

        double allDayLayoutHeight;

        double scrollOffset;

        double scrollXOffset;

        Point longPressedPoint;

        IDispatcherTimer? longPressTimer;

        bool isHoldingTriggered;

        /// <summary>
        /// Initializes a new instance of the <see cref="DayViewControl"/> class.
        /// </summary>
        internal DayViewControl(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, List<DateTime> disabledDates, List<SchedulerAppointment>? visibleAppointments, DateTime? selectedDate, bool isCurrentView)
        {
            FlowDirection = FlowDirection.LeftToRight;
            this.visibleAppointments = visibleAppointments;
            VisibleDates = visibleDates;
            DisabledDates = disabledDates;
            SchedulerViewInfo = schedulerViewInfo;
            appointments = new List<SchedulerAppointment>();
            allDayAppointments = new List<SchedulerAppointment>();
            UpdateViewAppointments();

            var timeRulerWidth = SchedulerViewInfo.DaysView.TimeRulerWidth;

            scrollView = new ScrollViewExt()
            {
                SchedulerInfo = SchedulerViewInfo,
            };
            SetTimeSlotScrollOrientation();

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
                AddHorizontalResourceViewHeaderLayout(isCurrentView);
            else
                AddAllDayAppointmentsLayoutAndViewHeader(isCurrentView);

            this.dayViewTopBorder = new Line()
            {
                StrokeThickness = 1,
                Stroke = SchedulerViewInfo.CellBorderBrush
            };

            this.dayViewTopBorder.HeightRequest = 1;
            this.Add(this.dayViewTopBorder);

            dayViewLayout = new DayViewLayout(schedulerViewInfo, visibleDates, disabledDates, appointments!, selectedDate, this, this, isCurrentView);
            grid = new SchedulerGrid();
            grid.Add(scrollView);
            Add(grid);

            scrollView.Scrolled += OnScrollViewScrolled;
            scrollView!.Content = dayViewLayout!;
            this.AddGestureListener(this);
            this.AddTouchListener(this);
            longPressTimer = Dispatcher.CreateTimer();
            longPressTimer.Interval = TimeSpan.FromMilliseconds(300);
            scrollOffset = 0;
            scrollXOffset = 0;
        }

        /// <summary>
        /// Gets or sets the visible dates.
        /// </summary>
        /// <value>The visible dates.</value>
        public List<DateTime> VisibleDates { get; set; }

        /// <summary>
        /// Gets or sets the disabled dates.
        /// </summary>
        /// <value>The disabled dates.</value>
        public List<DateTime> DisabledDates { get; set; }

        /// <summary>
        /// Gets or sets the scheduler information.
        /// </summary>
        /// <value>The scheduler view.</value>
        public ISchedulerViewInfo SchedulerViewInfo { get; set; }

        bool IGestureListener.IsRequiredSingleTapGestureRecognizerToFail => false;

        /// <summary>
        /// Updates layout when disabled dats values has been changed.
        /// </summary>
        public void UpdateDisabledDatesChange(List<DateTime> disabledDates, bool isCurrentView = false)
        {
            DisabledDates = disabledDates;
            viewHeader?.UpdateDisabledDatesChange(disabledDates);
            resourceHeaderLayout?.UpdateDisabledDatesChange(disabledDates);
            dayViewLayout?.UpdateDisabledDatesChange(disabledDates);

            allDayAppointmentsLayout?.UpdateDisabledDatesChange(disabledDates);
        }

        /// <inheritdoc/>
        void INotifySchedulerLayout.UpdateSemanticsNodes(bool isCurrentView)
        {
            dayViewLayout?.UpdateSemanticsNodes(isCurrentView);
            viewHeader?.InvalidateSemanticsNode(isCurrentView);
            resourceHeaderLayout?.UpdateSemanticsNodes(isCurrentView);
        }

        /// <inheritdoc/>
        void INotifySchedulerLayout.UpdateLayoutInteraction(bool showBusyIndicator)
        {
            IsEnabled = !showBusyIndicator;
            dayViewLayout?.UpdateLayoutInteraction(showBusyIndicator);
        }

        /// <inheritdoc/>
        void INotifySchedulerLayout.UpdateTodayTimer()
        {
            viewHeader?.UpdateTodayTimer();
            resourceHeaderLayout?.UpdateTodayTimer();
            dayViewLayout?.UpdateCurrentTimeIndicator();
        }

        /// <inheritdoc/>
        void INotifySchedulerLayout.RemoveAppointmentResizingView()
        {
            dayViewLayout?.RemoveAppointmentView();
            allDayAppointmentsLayout?.RemoveAppointmentResizeView();
            dayViewTimeRulerView?.RemoveAppointmentResizeIndicatorView();
            resourceHeaderLayout?.RemoveAppointmentResizeView();
        }

        /// <inheritdoc/>
        void ITouchListener.OnTouch(PointerEventArgs e)
        {
            if (e.Action == PointerActions.Pressed)
                isHoldingTriggered = false;

            if (AppointmentsViewHelper.IsAppointmentDragging(SchedulerViewInfo.DragAndDropController) || AppointmentsViewHelper.IsAppointmentResizing(SchedulerViewInfo.AppointmentResizingController))
                return;

            bool isHoverCaptured = SelectionHelper.IsViewHeaderMouseHover(SchedulerViewInfo.CanHighlightView, SchedulerViewInfo.AllowViewNavigation, SchedulerViewInfo.AllowedViews, SchedulerViewInfo.View);

            if (!isHoverCaptured || hoverView is null)
                return;

            bool isSingleDayView = SchedulerViewHelper.IsSingleNumberOfDay(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.NumberOfVisibleDays);
            double viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.ViewHeaderSettings.Height);
            var dayViewHeaderHeight = isSingleDayView && viewHeaderHeight < allDayLayoutHeight ? allDayLayoutHeight : viewHeaderHeight;

            if (e.TouchPoint.Y > dayViewHeaderHeight)
            {
                hoverView.UpdateViewHeaderHover(-1);
                return;
            }

            if (e.Action == PointerActions.Moved)
            {
                DateTime? visibleDate = SelectionHelper.GetDaysViewHoverDate(e.TouchPoint, VisibleDates, SchedulerViewInfo, Width);

                if (visibleDate == null || viewHeader is null)
                    return;

                if (!SelectionHelper.CanSelectTimeSlot(visibleDate.Value, DisabledDates, SchedulerViewInfo.MinimumDateTime, SchedulerViewInfo.MaximumDateTime,
                   SchedulerViewInfo.View, SchedulerViewInfo.DaysView))
                {
                    hoverView.UpdateViewHeaderHover(-1);
                    return;
                }

                double xPosition = e.TouchPoint.X;
                if (isSingleDayView && SchedulerViewInfo.IsRTLLayout)
                    xPosition = Width - e.TouchPoint.X;

                hoverView.UpdateViewHeaderHover((int)xPosition, visibleDate);
            }

            if (e.Action == PointerActions.Exited)
                hoverView.UpdateViewHeaderHover(-1);

            if (e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                if (e.Action == PointerActions.Pressed)
                {
                    longPressedPoint = e.TouchPoint;
                    StartLongPressTimer();
                }
                else if (e.Action == PointerActions.Released || e.Action == PointerActions.Cancelled)
                {
                    StopLongPressTimer();
                }
            }

        }

        /// <inheritdoc/>
        void INotifySchedulerLayout.OnKeyDown(KeyEventArgs args, DateTime selectedDate, bool isAfterSwipe, SchedulerResource? schedulerResource)
        {
            if (isAfterSwipe)
            {
                ValidateDateOnKeyNavigation(args, SchedulerViewHelper.GetTimeInterval(SchedulerViewInfo.DaysView), selectedDate, schedulerResource);
                return;
            }

            double oldSelectedTimeSpanInMinutes = selectedDate.TimeOfDay.TotalMinutes;
            var timeInterval = SchedulerViewHelper.GetTimeInterval(SchedulerViewInfo.DaysView);
            int flooredIndex = (int)(oldSelectedTimeSpanInMinutes / timeInterval);
            selectedDate = selectedDate.Date.AddMinutes(flooredIndex * timeInterval);
            var index = ResourceViewHelper.GetResourceIndex(SchedulerViewInfo.SchedulerResources, SchedulerViewInfo.ResourceView.SelectedResourceId);
            schedulerResource = index < 0 ? null : SchedulerViewInfo.SchedulerResources?[index];
            UpdateSelectionOnKeyNavigation(args, selectedDate, timeInterval, schedulerResource);
        }

        /// <summary>
        /// Updates layout when visibleDates values has been changed.
        /// </summary>
        public void UpdateVisibleDatesChange(List<DateTime> visibleDates, bool isCurrentView = false)
        {
            if (VisibleDates == visibleDates)
                return;

            bool isLayoutUpdate = VisibleDates.Count != visibleDates.Count;
            VisibleDates = visibleDates;
            viewHeader?.UpdateVisibleDates(visibleDates, isCurrentView);
            resourceHeaderLayout?.UpdateViewHeaderVisiblesDates(visibleDates, isCurrentView);
            resourceHeaderLayout?.UpdateHoverViewVisiblesDates(visibleDates);
            resourceHeaderLayout?.UpdateVisibleDatesChange(visibleDates);
            hoverView?.UpdateVisibleDates(visibleDates);
            dayViewLayout?.UpdateVisibleDatesChange(visibleDates, isCurrentView);
            allDayAppointmentsLayout?.UpdateVisibleDatesChange(visibleDates);

            if (isLayoutUpdate)
            {
                (resourceHeaderLayout as IView)?.InvalidateMeasure();
                InvalidateMeasure();
            }

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
            {
                double xOffset = SchedulerViewInfo.IsRTLLayout ? scrollView!.ContentSize.Width : 0;
                scrollView?.ScrollToAsync(xOffset, scrollView.ScrollY, false);
            }
        }

        /// <inheritdoc/>
        void INotifyTimeSlotLayout.UpdateCurrentTimeIndicator()
        {
            dayViewLayout?.UpdateCurrentTimeIndicator();
        }

        void INotifyTimeSlotLayout.UpdateTimeSlotCount(bool isViewChange)
        {
            dayViewLayout?.UpdateTimeSlotCount();
            dayViewTimeRulerView?.InvalidateLayout();
            (timeRulerScrollView as IView)?.InvalidateMeasure();
        }

        /// <inheritdoc/>
        void INotifyTimeSlotLayout.UpdateTimeRegions()
        {
            dayViewLayout?.UpdateTimeRegions();
        }

        /// <inheritdoc/>
        void INotifySchedulerLayout.UpdateSelection(Point tapPoint, bool isTapped, int tapCount, bool isAllday, bool showContextMenu)
        {
        }

        /// <summary>
        /// Updates layout when visible appointments values has been changed.
        /// </summary>
        public void UpdateVisibleAppointments(List<SchedulerAppointment>? visibleAppointments, bool isCurrentView = false)
        {
            this.visibleAppointments = visibleAppointments;
            var prevAllDayAppsCount = allDayAppointments!.Count;
            UpdateViewAppointments();
            allDayAppointmentsLayout?.UpdateVisibleAppointments(allDayAppointments);

            resourceHeaderLayout?.UpdateVisibleAppointments(allDayAppointments);
            expandedIcon?.UpdateVisibleAppointments(allDayAppointments);

            if (allDayAppointments.Count > 0 || prevAllDayAppsCount > 0)
            {
                (resourceHeaderLayout as IView)?.InvalidateMeasure();
                InvalidateMeasure();
            }

            dayViewLayout?.UpdateVisibleAppointments(appointments);
        }

        /// <inheritdoc/>
        bool INotifySchedulerLayout.UpdateSelection(DateTime? selectedDate, SchedulerAppointment? appointment, SchedulerResource? selectedResource)
        {
            if (appointment == null)
            {
                dayViewLayout?.UpdateSelection(selectedDate);
                ((IDaysViewInteraction)this).ClearAllDayAppointmentSelection();
                return false;
            }
            else if (appointment.IsAllDay || (appointment.IsSpanned &&
                !SchedulerViewInfo.DaysView.AllowSpannedAppointmentsInTimeSlots))
            {
                ((IDaysViewInteraction)this).ClearTimeSlotSelection();

                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
                    return resourceHeaderLayout?.UpdateAppointmentSelection(appointment, selectedResource) ?? false;
                else
                    return allDayAppointmentsLayout?.UpdateAppointmentSelection(appointment) ?? false;
            }
            else
            {
                ((IDaysViewInteraction)this).ClearAllDayAppointmentSelection();

                if (dayViewLayout != null && dayViewLayout.UpdateAppointmentSelection(appointment, selectedResource))
                {
                    UpdateScrollOnKeyNavigation(appointment.ActualStartTime, SchedulerViewHelper.GetTimeInterval(SchedulerViewInfo.DaysView), true);
                    return true;
                }

                return false;
            }
        }

        /// <inheritdoc/>
        void IDaysViewInteraction.ExpandAndCollapseAllDay()
        {
            if (resourceHeaderLayout != null)
            {
                if (resourceHeaderLayout.IsExpaned())
                    CollapseAllDayLayout();
                else
                    ExpandAllDayLayout();
            }

            if (allDayAppointmentsLayout == null)
                return;

            if (allDayAppointmentsLayout.IsExpaned())
                CollapseAllDayLayout();
            else
                ExpandAllDayLayout();
        }

        /// <inheritdoc/>
        bool IDaysViewInteraction.AllDayAnimationIsRunning()
        {
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
            {
                if (resourceHeaderLayout == null)
                    return false;
            }
            else if (allDayAppointmentsLayout == null)
                return false;

            return this.AnimationIsRunning("AllDayExpand") || this.AnimationIsRunning("AllDayCollapsed");
        }

        /// <inheritdoc/>
        double IDaysViewInteraction.AllDayAppointmentHeight()
        {
            return SchedulerViewInfo.DaysView.AllDayAppointmentHeight + 1;
        }

        /// <inheritdoc/>
        bool IDaysViewInteraction.IsExpanded()
        {
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo) && resourceHeaderLayout != null)
                return resourceHeaderLayout.IsExpaned();

            return allDayAppointmentsLayout?.IsExpaned() ?? false;
        }

        /// <inheritdoc/>
        bool IDaysViewInteraction.IsExpandable()
        {
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo) && resourceHeaderLayout != null)
                return resourceHeaderLayout.IsExpandable();

            return allDayAppointmentsLayout?.IsExpandable() ?? false;
        }

        /// <inheritdoc/>
        public void OnTap(TapEventArgs e)
        {
            if (!isHoldingTriggered)
                this.OnInteractionEvent(e.TapPoint, true, e.TapCount);
        }

        /// <inheritdoc/>
        public void OnDoubleTap(TapEventArgs e)
        {
            StopLongPressTimer();
            this.OnInteractionEvent(e.TapPoint, true, e.TapCount);
        }

        /// <inheritdoc/>
        public void OnLongPress(LongPressEventArgs e)
        {
            isHoldingTriggered = true;
            this.OnInteractionEvent(e.TouchPoint, false, 1, showContextMenu: true);
        }

        /// <inheritdoc/>
        void IRightTapGestureListener.OnRightTap(RightTapEventArgs e)
        {
            if (!isHoldingTriggered)
                this.OnInteractionEvent(e.TapPoint, false, 0, true, true);
        }

        /// <inheritdoc/>
        void IDaysViewInteraction.ClearAllDayAppointmentSelection()
        {
            allDayAppointmentsLayout?.ClearAppointmentSelection();
            resourceHeaderLayout?.ClearAppointmentSelection();
        }

        /// <inheritdoc/>
        void IDaysViewInteraction.ClearTimeSlotSelection()
        {
            dayViewLayout?.UpdateSelection(null);
        }

        /// <inheritdoc/>
        void INotifySchedulerLayout.UpdateViewHeader(bool isHeightChange, bool isCurrentView)
        {
            if (isHeightChange)
            {
                if (SchedulerViewHelper.GetViewHeaderHeight(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.ViewHeaderSettings.Height) == 0)
                {
                    if (viewHeader != null)
                        RemoveViewHeaderHandler();
                    if (hoverView != null)
                        RemoveHoverViewHandler();
                }
                else if (SchedulerViewHelper.GetViewHeaderHeight(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.ViewHeaderSettings.Height) != 0)
                    CreateViewHeader(isCurrentView);

                allDayAppointmentsLayout?.UpdateViewHeaderHeight();
                resourceHeaderLayout?.UpdateViewHeaderHeight();
                (resourceHeaderLayout as IView)?.InvalidateMeasure();
                InvalidateMeasure();
            }
            else if (SchedulerViewHelper.GetViewHeaderHeight(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.ViewHeaderSettings.Height) != 0)
            {
                viewHeader?.InvalidateDrawable();
                resourceHeaderLayout?.UpdateViewHeaderDrawableView();
                hoverView?.InvalidateDrawable();
            }
        }

        void INotifySchedulerLayout.InvalidateAppointmentsDraw()
        {
            allDayAppointmentsLayout?.InvalidateAllDayAppointmentsDraw();
            resourceHeaderLayout?.InvalidateAllDayAppointmentsDraw();
            dayViewLayout?.InvalidateAppointmentsDraw();
        }

        void INotifySchedulerLayout.InvalidateDrawView(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SchedulerViewInfo.CellBorderBrush):
                    dayViewTopBorder!.Stroke = SchedulerViewInfo.CellBorderBrush;
                    break;
                case nameof(SchedulerViewInfo.DaysView.TimeRulerWidth):
                    dayViewLayout?.UpdateCurrentTimeIndicator();
                    viewHeader?.InvalidateTemplateMeasure();
                    resourceHeaderLayout?.UpdateViewHeaderLayout();
                    dayViewLayout?.InvalidateTimeRegionViewMeasure();
                    allDayAppointmentsLayout?.InvalidateAllDayAppointmentsDraw();
                    resourceHeaderLayout?.InvalidateAllDayAppointmentsDraw();
                    break;
                case nameof(SchedulerViewInfo.MinimumDateTime):
                    viewHeader?.InvalidateTemplateMeasure();
                    resourceHeaderLayout?.UpdateViewHeaderLayout();
                    break;
            }

            viewHeader?.InvalidateDrawable();
            resourceHeaderLayout?.UpdateViewHeaderDrawableView();
            dayViewTimeRulerView?.InvalidateDrawable();
            dayViewLayout?.InvalidateDrawView();
        }

        void INotifySchedulerLayout.InvalidateLayout()
        {
            resourceHeaderLayout?.InvalidateLayoutMeasure(false);
            dayViewTimeRulerView?.InvalidateLayout();
            InvalidateMeasure();
            dayViewLayout?.InvalidateLayout();
        }

        void INotifySchedulerLayout.UpdateTodayStyleChange()
        {
            if (VisibleDates.Contains(DateTime.Now.Date))
            {
                viewHeader?.InvalidateDrawable();
                resourceHeaderLayout?.UpdateViewHeaderDrawableView();
            }
        }

        void INotifyTimeSlotLayout.UpdateScrollPosition(DateTime? displayDate, double? scrollOffset, double? timelineOffset)
        {
            if (SchedulerViewInfo.DaysView.TimeIntervalHeight == -1)
                return;

            if (scrollOffset == null)
            {
                displayDate = displayDate != null ? SchedulerViewHelper.GetMoveToDateTime(displayDate.Value, SchedulerViewInfo) : displayDate;
                var timeIntervalSize = SchedulerViewHelper.GetTimeIntervalSize(SchedulerViewInfo.DaysView.TimeIntervalHeight, SchedulerView.Day, 0, 0);
                var timeInterval = SchedulerViewHelper.GetTimeInterval(SchedulerViewInfo.DaysView);
                scrollOffset = SchedulerViewHelper.GetDateTimeVerticalPosition(timeIntervalSize, displayDate ?? SchedulerViewInfo.DisplayDate, timeInterval, SchedulerViewInfo.DaysView.StartHour);
            }

            if (timelineOffset == null)
            {
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
                {
                    var visibleDates = VisibleDates.IndexOf((displayDate ?? SchedulerViewInfo.DisplayDate).Date);
                    var resourcesCont = SchedulerViewInfo.SchedulerResources?.FindIndex((r) => r.Id.Equals(SchedulerViewInfo.ResourceView.SelectedResourceId)) ?? 0;
                    resourcesCont = resourcesCont < 0 ? 0 : resourcesCont;

                    if (visibleDates >= 0)
                    {
                        var count = VisibleDates.Count;
                        var resourcesCount = SchedulerViewInfo.SchedulerResources?.Count ?? 1;
                        var displayDateIndex = SchedulerViewHelper.GetHorizontalResourceDateIndex(SchedulerViewInfo, visibleDates, count, resourcesCount, resourcesCont);
                        var timeRulerWidth = SchedulerViewInfo.DaysView.TimeRulerWidth < 0 ? 0 : SchedulerViewInfo.DaysView.TimeRulerWidth;
                        var availableWidth = (DesiredSize.Width > 0 ? DesiredSize.Width : Width) - timeRulerWidth;
                        timelineOffset = SchedulerViewHelper.GetDateTimeHorizontalPosition(SchedulerViewInfo, SchedulerViewInfo.DisplayDate, displayDateIndex, count, availableWidth);
                    }
                    else
                        timelineOffset = SchedulerViewInfo.IsRTLLayout ? scrollView!.ContentSize.Width : 0;
                }
                else
                    timelineOffset = 0;
            }

            if (scrollView!.ScrollY == scrollOffset && scrollView.ScrollX == timelineOffset)
                return;

            this.scrollOffset = scrollOffset.Value;
            this.scrollXOffset = timelineOffset.Value;
            this.dayViewLayout?.UpdateScrollOffset(timelineOffset.Value);

            if (scrollView.ContentSize.Width > timelineOffset)
            {
                if (SchedulerViewInfo.IsVirtualizationNeeded)
                    UpdateDayViewLayout();

                scrollView.ScrollToAsync(timelineOffset.Value, scrollOffset.Value, false);
            }
        }

        /// <inheritdoc/>
        void INotifyTimeSlotLayout.UpdateScrollOrientation()
        {
            SetTimeSlotScrollOrientation();
        }

        /// <inheritdoc/>
        (DateTime dateTime, SchedulerResource? resource) INotifySchedulerLayout.GetPositionToDateTime(Rect appViewRect, Point dragStartPoint, Point draggingPoint)
        {
            var isHorizontalResourceView = SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo);
            var timeRulerWidth = isHorizontalResourceView ? 0 : SchedulerViewInfo.DaysView.TimeRulerWidth;
            var viewWidth = dayViewLayout!.Width - timeRulerWidth;
            // A release past the side-by-side blocks is kept within them, on the nearest block's day and resource (from 1:
            // right to left, 0 is mirrored to the full width, past the last block).
            if (isHorizontalResourceView)
                draggingPoint.X = Math.Clamp(draggingPoint.X, 1, viewWidth - 1);
            var resourceViewHeight = dayViewLayout.Height;
            var overSourceTarget = ResourceViewHelper.GetSelectedHorizontalResourceView(SchedulerViewInfo, draggingPoint.X, viewWidth);
            var timeInterval = SchedulerViewHelper.GetTimeInterval(SchedulerViewInfo?.DaysView);
            var linesCount = SchedulerViewHelper.GetHorizontalLinesCount(SchedulerViewInfo!.DaysView, SchedulerViewInfo.View);
            var slotHeight = SchedulerViewHelper.GetTimeIntervalSize(SchedulerViewInfo.DaysView.TimeIntervalHeight, SchedulerViewInfo.View, resourceViewHeight, linesCount);

            var allDayHeight = 60d / timeInterval * slotHeight;
            var startHourHeight = SchedulerViewInfo.DaysView.StartHour * allDayHeight;
            var currentSlot = (appViewRect.Y + draggingPoint.Y - dragStartPoint.Y + startHourHeight) / allDayHeight;
            // Released below the day's last slot, the booking is kept within the day, ending at its end; released in the
            // slots, it starts no earlier than the first shown hour; released above them (the all-day row), it takes no
            // time of day.
            currentSlot = Math.Min(currentSlot, SchedulerViewInfo.DaysView.EndHour - (appViewRect.Height / allDayHeight));
            var startHour = TimeSpan.FromHours(draggingPoint.Y >= 0 ? Math.Max(currentSlot, SchedulerViewInfo.DaysView.StartHour) : 0);

            var visibleDates = SchedulerViewInfo.VisibleDates;
            var cellWidth = viewWidth / visibleDates.Count;
            var visibleDatesCount = visibleDates.Count;
            int currentColumn;
            if (isHorizontalResourceView)
            {
                var resourcesCount = SchedulerViewInfo.SchedulerResources != null ? SchedulerViewInfo.SchedulerResources.Count : 0;
                cellWidth = cellWidth / resourcesCount;
                if (SchedulerViewHelper.IsResourceType(SchedulerViewInfo))
                    currentColumn = ((int)(draggingPoint.X / cellWidth)) % visibleDates.Count;
                else
                    currentColumn = ((int)(draggingPoint.X / cellWidth)) / resourcesCount;
            }
            else
                currentColumn = (int)(draggingPoint.X / (viewWidth / visibleDates.Count));
            currentColumn = SchedulerViewInfo.IsRTLLayout ? visibleDates.Count - 1 - currentColumn : currentColumn;

            if (currentColumn <= 0)
                currentColumn = 0;
            else if (currentColumn >= visibleDates.Count)
                currentColumn = visibleDates.Count - 1;

            var currentDate = visibleDates[currentColumn];

            return (currentDate.AddMinutes(Math.Floor(startHour.TotalMinutes + 1e-6)), overSourceTarget);
        }

        /// <inheritdoc/>
        DateTime? INotifySchedulerLayout.GetResizePositionToDateTime(Point resizingPoint)
        {
            if (SchedulerViewInfo.AppointmentResizingController == null)
                return null;

            if ((SchedulerViewInfo.AppointmentResizingController?.AppointmentResizeMode == AppointmentResizeEdge.Left ||
            SchedulerViewInfo.AppointmentResizingController?.AppointmentResizeMode == AppointmentResizeEdge.Right))
            {
                double viewWidth = 0;
                viewWidth = SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo) ? resourceHeaderLayout?.Width ?? 0 : allDayAppointmentsLayout?.Width ?? 0;
                var allDayPosition = SelectionHelper.GetDaysViewHoverDate(resizingPoint, VisibleDates, SchedulerViewInfo, viewWidth);

                if (!allDayPosition.HasValue)
                    return null;

                return allDayPosition;
            }

            var timeInterval = SchedulerViewHelper.GetTimeInterval(SchedulerViewInfo?.DaysView);
            var linesCount = SchedulerViewHelper.GetHorizontalLinesCount(SchedulerViewInfo!.DaysView, SchedulerViewInfo.View);
            var slotHeight = SchedulerViewHelper.GetTimeIntervalSize(SchedulerViewInfo.DaysView.TimeIntervalHeight, SchedulerViewInfo.View, dayViewLayout!.Height, linesCount);

            var resizingXPosition = SchedulerViewInfo.IsRTLLayout ? dayViewLayout.Width - resizingPoint.X : resizingPoint.X;
            var allDate = SelectionHelper.DayViewSelectedDate(SchedulerViewInfo, VisibleDates, dayViewLayout.Width, 0,
                resizingXPosition);
            var calendar = SchedulerViewInfo.DaysView;
            var allDayHeight = 60d / timeInterval * slotHeight;
            var startHourHeight = SchedulerViewInfo.DaysView.StartHour * allDayHeight;
            var currentLocationSpan = (resizingPoint.Y + startHourHeight) / allDayHeight;
            var startHour = TimeSpan.FromHours(currentLocationSpan > 0 ? currentLocationSpan : 0);
            var selectedDate = allDate.AddHours(startHour.Hours);
            selectedDate = selectedDate.AddMinutes(startHour.Minutes);
            return selectedDate.AddSeconds(startHour.Seconds);
        }

        AutoScrollPosition INotifySchedulerLayout.GetAutoScrollPosition(AppointmentViewInfo appViewInfo, Point dragStartPoint, Point draggingPoint)
        {
            if (appViewInfo == null || SchedulerViewInfo == null || draggingPoint == Point.Zero)
                return AutoScrollPosition.None;

            var isRTLEnabled = SchedulerViewInfo.IsRTLLayout;
            var isHorizontalScrollView = SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo);
            var appBound = appViewInfo.AppointmentViewRect;
            var timeRulerWidth = SchedulerViewInfo.DaysView.TimeRulerWidth;
            var dayViewContentWidth = isHorizontalScrollView ? dayViewLayout!.Width : dayViewLayout!.Width - timeRulerWidth;

            var isSingleDayView = !isHorizontalScrollView && SchedulerViewHelper.IsSingleNumberOfDay(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.NumberOfVisibleDays);
            double viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.ViewHeaderSettings.Height);
            var dayViewHeaderHeight = isSingleDayView && viewHeaderHeight < allDayLayoutHeight ? allDayLayoutHeight : viewHeaderHeight;

            var viewOffSet = scrollView!.ScrollY;
            var viewXOffSet = scrollView!.ScrollX;
            var pointerXposition = draggingPoint.X + viewXOffSet;
            var scrollViewHeight = scrollView.Frame.Height;
            var scrollViewEnd = viewOffSet + scrollViewHeight;
            var draggingX1Position = pointerXposition - (dragStartPoint.X - appBound.Left);
            var draggingX2Position = pointerXposition + (appBound.Right - dragStartPoint.X);
            var draggingY1Position = draggingPoint.Y - (dragStartPoint.Y - appBound.Top);
            double leftPosition = 0;
            double rightPosition = 0;

            // Left Refers to InLeft side of the time slot view.
            // Right Refers to InRight side of the time slot view excluding the TimeRulerView.
            // LeftSwipe Refers to ouLeft side of the time slot view.
            // RightSwipe Refers to ouRight side of the time slot view.
            leftPosition = !isRTLEnabled ? timeRulerWidth : (isHorizontalScrollView ? 0 : 10);
            rightPosition = isSingleDayView || isRTLEnabled ? timeRulerWidth : (isHorizontalScrollView ? 0 : 10);

            if (draggingX1Position <= -leftPosition)
                return AutoScrollPosition.LeftSwipe;

            if (draggingX2Position >= dayViewContentWidth + rightPosition)
                return AutoScrollPosition.RightSwipe;

            if (draggingPoint.X - (dragStartPoint.X - appBound.Left) <= -leftPosition)
                return AutoScrollPosition.Left;

            if (draggingPoint.X + (appBound.Right - dragStartPoint.X) >= scrollView.Frame.Width + rightPosition)
                return AutoScrollPosition.Right;

            if (viewOffSet > draggingY1Position)
                return AutoScrollPosition.Top;

            if (draggingPoint.Y + dayViewHeaderHeight > scrollViewEnd)
                return AutoScrollPosition.Bottom;

            return AutoScrollPosition.None;
        }

        AutoScrollPosition INotifySchedulerLayout.GetAutoScrollPositionResize(AppointmentViewInfo appViewInfo, Point resizingPoint)
        {
            if (appViewInfo == null || SchedulerViewInfo == null || resizingPoint == Point.Zero)
                return AutoScrollPosition.None;

            var viewOffSet = scrollView!.ScrollY;
            var scrollViewHeight = scrollView.Frame.Height;
            var scrollViewEnd = viewOffSet + scrollViewHeight;
            var scrollViewThreshold = 10d;
            var resizeMode = SchedulerViewInfo.AppointmentResizingController?.AppointmentResizeMode;

            if (resizeMode == AppointmentResizeEdge.Bottom || resizeMode == AppointmentResizeEdge.Top)
            {
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
                    scrollViewThreshold = 20;
                if (resizingPoint.Y >= scrollViewEnd - scrollViewThreshold)
                    return AutoScrollPosition.Bottom;

                if (resizingPoint.Y <= viewOffSet + scrollViewThreshold)
                    return AutoScrollPosition.Top;
            }

            if (resizeMode == AppointmentResizeEdge.Left || resizeMode == AppointmentResizeEdge.Right)
            {
                var viewXOffSet = scrollView!.ScrollX;
                var scrollViewWidth = scrollView.Frame.Width;
                var scrollViewXEnd = viewXOffSet + scrollViewWidth;
                scrollViewThreshold = 10;
                if (resizingPoint.X >= scrollViewXEnd - scrollViewThreshold)
                    return AutoScrollPosition.Right;

                if (resizingPoint.X <= viewXOffSet + scrollViewThreshold)
                    return AutoScrollPosition.Left;
            }

            return AutoScrollPosition.None;
        }

        void INotifySchedulerLayout.UpdateScrollOnDrag(AutoScrollPosition autoScrollPosition)
        {
            if (autoScrollPosition == AutoScrollPosition.None)
                return;

            var schedulerViewInfo = SchedulerViewInfo!;
            var dragDropSettings = schedulerViewInfo.DragDropSettings;
            var scrollY = scrollView!.ScrollY;
            var navigation = dragDropSettings.AllowNavigation;
            var scroll = dragDropSettings.AllowScroll;
            if (navigation && autoScrollPosition == AutoScrollPosition.LeftSwipe)
                schedulerViewInfo.Backward();
            else if (navigation && autoScrollPosition == AutoScrollPosition.RightSwipe)
                schedulerViewInfo.Forward();
            else if (scroll && autoScrollPosition == AutoScrollPosition.Bottom)
                scrollView.ScrollToAsync(scrollView.ScrollX, scrollY + 10, false);
            else if (scroll && autoScrollPosition == AutoScrollPosition.Top)
                scrollView.ScrollToAsync(scrollView.ScrollX, scrollY - 10, false);
            else if (scroll && autoScrollPosition == AutoScrollPosition.Left)
                scrollView.ScrollToAsync(scrollView.ScrollX - 10, scrollY, false);
            else if (scroll && autoScrollPosition == AutoScrollPosition.Right)
                scrollView.ScrollToAsync(scrollView.ScrollX + 10, scrollY, false);
        }

        void INotifySchedulerLayout.UpdateScrollOnResizing(AutoScrollPosition autoScrollPosition)
        {
            if (autoScrollPosition == AutoScrollPosition.None)
                return;

            var schedulerViewInfo = SchedulerViewInfo!;
            var resizeSettings = schedulerViewInfo.AppointmentResizeSettings;
            var scrollY = scrollView!.ScrollY;
            var scrollX = scrollView.ScrollX;
            var resizeAllowed = resizeSettings.AllowResizeScroll;
            double scrollAmount = 10d;

            var newScrollY = scrollY;
            var newScrollX = scrollX;

            bool scrolled = false;

            if (resizeAllowed && autoScrollPosition == AutoScrollPosition.Bottom)
            {
                newScrollY += scrollAmount;

                var maxY = Math.Max(0, scrollView.ContentSize.Height - scrollView.Height);

                if (newScrollY <= maxY)
                {
                    scrolled = true;
                    scrollView.ScrollToAsync(scrollView.ScrollX, newScrollY, false);
                }
            }
            else if (resizeAllowed && autoScrollPosition == AutoScrollPosition.Top)
            {
                newScrollY -= scrollAmount;

                if (newScrollY >= 0)
                {
                    scrolled = true;
                    scrollView.ScrollToAsync(scrollView.ScrollX, newScrollY, false);
                }
            }
            else if (resizeAllowed && autoScrollPosition == AutoScrollPosition.Right)
            {
                newScrollX += scrollAmount;

                var maxX = Math.Max(0, scrollView.ContentSize.Width - scrollView.Width);

                if (newScrollX <= maxX)
                {
                    scrolled = true;
                    scrollView.ScrollToAsync(newScrollX, scrollView.ScrollY, false);
                }
            }
            else if (resizeAllowed && autoScrollPosition == AutoScrollPosition.Left)
            {
                newScrollX -= scrollAmount;

                if (newScrollX >= 0)
                {
                    scrolled = true;
                    scrollView.ScrollToAsync(newScrollX, scrollView.ScrollY, false);
                }
            }

            schedulerViewInfo.AppointmentResizingController?.NotifyScrollOccurred(scrolled);
        }

        /// <inheritdoc />
        void IScrollYPosition.ScrollTo(double yPosition, double nodeHeight)
        {
            if ((yPosition > scrollView!.ScrollY && yPosition < scrollView.ScrollY + scrollView.Height) ||
                (yPosition + nodeHeight > scrollView.ScrollY && yPosition + nodeHeight < scrollView.ScrollY + scrollView.Height))
                return;

            var remainingSpace = scrollView.ContentSize.Height - scrollView.Height;
            if (remainingSpace > yPosition)
                scrollView.ScrollToAsync(0, yPosition, false);
            else
                scrollView.ScrollToAsync(0, remainingSpace, false);
        }

        /// <summary>
        /// Adds appointment resizing view to template.
        /// </summary>
        internal void AddAppointmentResizingView(AppointmentResizeView appointmentResizeView, bool isAllDay, AppointmentResizeRectangle appointmentResizeRectangle)
        {
            if (!isAllDay)
                dayViewLayout?.AddAppointmentResizeView(appointmentResizeView, appointmentResizeRectangle);
            else
            {
                allDayAppointmentsLayout?.AddAppointmentResizeView(appointmentResizeView);
                resourceHeaderLayout?.AddAppointmentResizeView(appointmentResizeView, appointmentResizeRectangle);
            }
        }

        /// <summary>
        /// Adds on appointment resizing.
        /// </summary>
        internal void AddAppointmentResizeIndicatorView(AppointmentResizeIndicatorView appointmentResizeIndicatorView)
        {
            dayViewTimeRulerView?.AddAppointmentResizeIndicatorView(appointmentResizeIndicatorView);
        }

        /// <summary>
        /// Removes on appointment resizing.
        /// </summary>
        internal void RemoveAppointmentResizeIndicatorView()
        {
            dayViewTimeRulerView?.RemoveAppointmentResizeIndicatorView();
        }

        /// <summary>
        /// Updates on scheduler resource changes.
        /// </summary>
        internal void ResourceViewInvalidateDrawView()
        {
            resourceHeaderLayout?.InvalidateDrawView();
        }

        /// <summary>
        /// Add resource view for horizontal desktop.
        /// </summary>
        internal void AddHorizontalResourceViewHeaderLayout(bool isCurrentView)
        {
            RemoveAllDayAppointmentsLayoutAndViewHeader();

            if (expandedIcon == null)
            {
                expandedIcon = new ExpandedIcon(visibleAppointments, SchedulerViewInfo, this, OnSemanticsNodeClick);
                this.Add(expandedIcon);
            }

            CreateDayViewTimeRulerView();

            CreatedResourceHeaderView(isCurrentView);

            if (dayViewLeftBorder == null)
            {
                dayViewLeftBorder = new Line()
                {
                    StrokeThickness = 1,
                    Stroke = SchedulerViewInfo.CellBorderBrush,
                    WidthRequest = 1
                };

                this.Add(dayViewLeftBorder);
            }

            SetTimeSlotScrollOrientation();
            SetSyncScrollView();

            scrollView?.SetManipulationState(true);
            resourceViewScrollView?.SetManipulationState(true);
            timeRulerScrollView?.SetManipulationState(true);
        }

        /// <summary>
        /// Remove resource view for horizontal desktop.
        /// </summary>
        internal void RemoveHorizontalResourceViewHeaderLayout(bool isCurrentView)
        {
            SetSyncScrollView();

            scrollView?.SetManipulationState(false);
            resourceViewScrollView?.SetManipulationState(false);
            timeRulerScrollView?.SetManipulationState(false);

            // When switch to desktop to horizontal resource view 
            // timeline scroll visible values wount's updated properly so to handled 
            // from resource view
            SchedulerViewInfo.IsVirtualizationNeeded = false;
            this.dayViewLayout?.UpdateScrollOffset(0);
            this.resourceHeaderLayout?.UpdateScrollOffset(0);

            if (expandedIcon != null)
            {
                this.Children.Remove(expandedIcon);
                expandedIcon = null;
            }

            if (timeRulerGrid != null)
            {
                if (timeRulerScrollView != null)
                {
                    timeRulerScrollView.Scrolled -= TimeRulerScrollView_Scrolled;
                    timeRulerScrollView.Content = null;
                }

                timeRulerGrid.Clear();
                this.Remove(timeRulerGrid);

                // still the 'layoutManger' is working so unable to add the view to the grid again
                // Need to create a new view again.
                dayViewTimeRulerView = null;
                timeRulerScrollView = null;
                timeRulerGrid = null;
            }

            if (dayViewLeftBorder != null)
            {
                this.Children.Remove(dayViewLeftBorder);
                dayViewLeftBorder = null;
            }

            if (resourceViewScrollView != null)
            {
                resourceViewScrollView.Scrolled -= ResourceViewScrollView_Scrolled;
                resourceViewScrollView.Content = null;
            }

            if (resourceHeaderLayout != null)
                resourceHeaderLayout = null;

            if (resourceHeaderGrid != null)
            {
                resourceHeaderGrid.Clear();
                this.Remove(resourceHeaderGrid);

                // still the 'layoutManger' is working so unable to add the view to the grid again
                // Need to create a new view again.
                resourceHeaderGrid = null;
            }

            resourceViewScrollView = null;
            SetTimeSlotScrollOrientation();
            AddAllDayAppointmentsLayoutAndViewHeader(isCurrentView);
        }

        internal void InvalidateLayoutMeasure(bool isCollectionChanged = false)
        {
            resourceHeaderLayout?.InvalidateLayoutMeasure(isCollectionChanged);
            (scrollView as IView)?.InvalidateMeasure();
            SchedulerViewHelper.InvalidateMeasure(this);
            this.InvalidateMeasure();
            dayViewLayout?.InvalidateLayout();
        }

        internal void UpdateResourcegroupType()
        {
            (scrollView as IView)?.InvalidateMeasure();
            SchedulerViewHelper.InvalidateMeasure(this);
            resourceHeaderLayout?.InvalidateLayoutMeasure(true);
            dayViewTimeRulerView?.InvalidateLayout();
            this.InvalidateMeasure();
            dayViewLayout?.InvalidateLayout();
        }

        internal void InvalidateResourceHeaderLayout()
        {
            resourceHeaderLayout?.InvalidateResourceHeaderLayout();
        }

        internal double GetAllDayLayoutHeight()
        {
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo) || !SchedulerViewHelper.IsSingleNumberOfDay(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.NumberOfVisibleDays))
            {
                if (scrollView!.ContentSize.Height > scrollView.Height && scrollView.ScrollY >= scrollView.ContentSize.Height - scrollView.Height)
                {
                    return 0;
                }
            }

            return allDayLayoutHeight;
        }

        internal void UpdateResourceHeaderHeightChanged()
        {
            InvalidateMeasure();
            resourceHeaderLayout?.UpdateResourceHeaderLayout();
        }

        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            var timeRulerWidth = SchedulerViewInfo.DaysView.TimeRulerWidth;
            var viewHeaderWidth = SchedulerViewHelper.GetTimeRulerBasedViewHeaderWidth(timeRulerWidth, SchedulerViewInfo.DaysView.NumberOfVisibleDays, SchedulerViewInfo.View, bounds.Width);
            var allDayTopPosition = SchedulerViewHelper.GetAllDayTopPosition(SchedulerViewInfo);
            var dayViewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.ViewHeaderSettings.Height);

            var isSingleDayView = SchedulerViewHelper.IsSingleNumberOfDay(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.NumberOfVisibleDays);
            var viewHeaderHeight = isSingleDayView && dayViewHeaderHeight < allDayLayoutHeight ? allDayLayoutHeight : dayViewHeaderHeight;

            var isHorizontalResourceView = false;
            var resourceHeight = 0d;
            var isResourceHeader = false;
            var expandedTopPosition = 0d;
            var isRtlEnabled = SchedulerViewInfo.IsRTLLayout;
            var resourceTimeRulerPosition = isRtlEnabled ? bounds.Width - timeRulerWidth : 0;
            var timeSlotViewCollectionPosition = isRtlEnabled ? 0 : timeRulerWidth;
            var borderPosition = (isRtlEnabled ? bounds.Width - timeRulerWidth : timeRulerWidth) - 1d;

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
            {
                isHorizontalResourceView = true;
                resourceHeight = ResourceViewHelper.GetTimelineResourceTotalHeight(SchedulerViewInfo);
                expandedTopPosition = allDayTopPosition + allDayLayoutHeight + resourceHeight;
                isResourceHeader = true;
            }

            foreach (var child in Children)
            {
                if (child == viewHeader)
                    child.Arrange(new Rect(isSingleDayView && SchedulerViewInfo.IsRTLLayout ? (bounds.Width - viewHeaderWidth) : 0, 0, viewHeaderWidth, GetSingleDayViewHeaderHeight(viewHeaderHeight)));
                else if (child == hoverView)
                    child.Arrange(new Rect(isSingleDayView && SchedulerViewInfo.IsRTLLayout ? (bounds.Width - viewHeaderWidth) : 0, 0, viewHeaderWidth, viewHeaderHeight));
                else if (child == allDayAppointmentsLayout)
                    child.Arrange(new Rect(0, allDayTopPosition, bounds.Width, allDayLayoutHeight));
                else if (child == dayViewTopBorder)
                {
                    dayViewTopBorder.X1 = 0;
                    dayViewTopBorder.X2 = bounds.Width;
                    dayViewTopBorder.Y1 = 0;
                    dayViewTopBorder.Y2 = 0;
                    var position = isResourceHeader ? expandedTopPosition - 1 : (allDayTopPosition + allDayLayoutHeight - 1);
                    child.Arrange(new Rect(0, position, bounds.Width, 1));
                }
                else if (child == grid)
                {
                    if (isHorizontalResourceView)
                        child.Arrange(new Rect(timeSlotViewCollectionPosition, expandedTopPosition, bounds.Width - timeRulerWidth, bounds.Height - expandedTopPosition));
                    else
                        child.Arrange(new Rect(0, allDayTopPosition + allDayLayoutHeight, bounds.Width, bounds.Height - allDayTopPosition - allDayLayoutHeight));
                }
                else if (child == resourceHeaderGrid)
                    child.Arrange(new Rect(timeSlotViewCollectionPosition, 0, bounds.Width - timeRulerWidth, expandedTopPosition));
                else if (child == dayViewLeftBorder)
                {
                    dayViewLeftBorder.X1 = 0;
                    dayViewLeftBorder.X2 = 0;
                    dayViewLeftBorder.Y1 = 0;
                    dayViewLeftBorder.Y2 = bounds.Height;
                    child.Arrange(new Rect(borderPosition, 0, 1, bounds.Height));
                }
                else if (child == timeRulerGrid)
                    child.Arrange(new Rect(resourceTimeRulerPosition, expandedTopPosition, timeRulerWidth, bounds.Height - expandedTopPosition));
                else if (child == expandedIcon)
                    child.Arrange(new Rect(resourceTimeRulerPosition, expandedTopPosition - allDayLayoutHeight, timeRulerWidth, allDayLayoutHeight));
            }

            if (scrollOffset != scrollView!.ScrollY || scrollXOffset != scrollView!.ScrollX)
            {
                if (!AppointmentsViewHelper.IsAppointmentDragging(SchedulerViewInfo.DragAndDropController))
                    scrollView.ScrollToAsync(scrollXOffset, scrollOffset, false);
            }

            return bounds.Size;
        }

        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            var width = double.IsFinite(widthConstraint) ? widthConstraint : 0;
            var height = double.IsFinite(heightConstraint) ? heightConstraint : 0;
            var timeRulerWidth = SchedulerViewInfo.DaysView.TimeRulerWidth;
            var viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.ViewHeaderSettings.Height);
            if (allDayAppointmentsLayout != null)
                allDayLayoutHeight = allDayAppointmentsLayout.GetAllDayLayoutHeight(viewHeaderHeight)!;
            var count = SchedulerViewInfo.DaysView.NumberOfVisibleDays;
            var viewHeaderWidth = SchedulerViewHelper.GetTimeRulerBasedViewHeaderWidth(timeRulerWidth, count, SchedulerViewInfo.View, width);
            double dayViewHeaderHeight;
            double dayViewHeight;
            var timeSlotTopPosition = 0d;
            double timeSlotHeight;
            var gridXdifference = 0d;
            var isHorizonalResourceViewDesktop = false;

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
            {
                if (resourceHeaderLayout != null)
                    allDayLayoutHeight = resourceHeaderLayout.GetAllDayLayoutHeight(viewHeaderHeight)!;
                isHorizonalResourceViewDesktop = true;
            }

            // Calculate dayViewElements layout arrangement if isHorizonalResourceViewDesktop is true
            if (isHorizonalResourceViewDesktop)
            {
                var resourceHeaderTotalHeight = ResourceViewHelper.GetTimelineResourceTotalHeight(SchedulerViewInfo);
                allDayLayoutHeight = allDayAppointments!.Count == 0 ? 0 : allDayLayoutHeight;
                dayViewHeaderHeight = viewHeaderHeight;
                dayViewHeight = height - allDayLayoutHeight - viewHeaderHeight - resourceHeaderTotalHeight;
                timeSlotTopPosition = height - dayViewHeight;
                timeSlotHeight = height - timeSlotTopPosition;
                gridXdifference = timeRulerWidth;
                var resourceViewWidth = SchedulerViewHelper.HorizontalResourceViewDesktopViewPortWidth(SchedulerViewInfo, width);
                SchedulerViewInfo.IsVirtualizationNeeded = resourceViewWidth > SchedulerViewHelper.GetViewPortWidth(width);
                var viewWidth = width - timeRulerWidth;
                if (((IDaysViewInteraction)this).AllDayAnimationIsRunning())
                {
                    if (this.DesiredSize.Width > 0)
                        viewWidth = this.DesiredSize.Width - timeRulerWidth;
                }

                resourceHeaderLayout?.UpdateViewPortWidth(viewWidth);
                this.dayViewLayout?.UpdateViewPortWidth(viewWidth);
                resourceHeaderLayout?.UpdateResourceViewGridHeight(allDayLayoutHeight, dayViewHeaderHeight, resourceHeaderTotalHeight,
                    timeSlotTopPosition);
                (dayViewLayout as IView)?.InvalidateMeasure();
                dayViewLeftBorder?.Measure(1, height);
                timeRulerGrid?.Measure(timeRulerWidth, timeSlotHeight);
                expandedIcon?.Measure(timeRulerWidth, allDayLayoutHeight);
                resourceHeaderGrid?.Measure(width - timeRulerWidth, timeSlotTopPosition);
            }
            else
            {
                var isSingleDayView = SchedulerViewHelper.IsSingleNumberOfDay(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.NumberOfVisibleDays);
                allDayLayoutHeight = allDayAppointments!.Count == 0 && !isSingleDayView ? 0 : allDayLayoutHeight;
                dayViewHeaderHeight = isSingleDayView && viewHeaderHeight < allDayLayoutHeight ? allDayLayoutHeight : viewHeaderHeight;
                dayViewHeight = height - (isSingleDayView ? dayViewHeaderHeight : dayViewHeaderHeight + allDayLayoutHeight);
                timeSlotTopPosition = 0;
                timeSlotHeight = dayViewHeight;
                foreach (var child in Children)
                {
                    if (child == viewHeader)
                    {
                        child.Measure(viewHeaderWidth, GetSingleDayViewHeaderHeight(dayViewHeaderHeight));
                        break;
                    }
                }

                hoverView?.Measure(viewHeaderWidth, dayViewHeaderHeight);
                allDayAppointmentsLayout?.Measure(width, allDayLayoutHeight);
            }

            this.dayViewLayout?.UpdateViewPortHeight(timeSlotHeight);
            dayViewTimeRulerView?.UpdateViewPortHeight(timeSlotHeight);
            grid?.Measure(width - gridXdifference, timeSlotHeight);
            dayViewTopBorder?.Measure(width, 1);
            return new Size(width, height);
        }

        protected override ILayoutManager CreateLayoutManager()
        {
            return new SchedulerLayoutManager(this);
        }

        protected override void OnHandlerChanged()
        {
            base.OnHandlerChanged();

#if WINDOWS
            if (this.Handler != null && this.Handler.PlatformView is Microsoft.UI.Xaml.UIElement control)
                control.PointerMoved += Content_PointerMoved;
#endif

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
            {
                scrollView?.SetManipulationState(true);
                resourceViewScrollView?.SetManipulationState(true);
                timeRulerScrollView?.SetManipulationState(true);
            }
        }

#if WINDOWS
        private void Content_PointerMoved(object sender, Microsoft.UI.Xaml.Input.PointerRoutedEventArgs e)
        {
            if (!AppointmentsViewHelper.IsAppointmentDragging(SchedulerViewInfo.DragAndDropController) && SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo) && e.Pointer.PointerDeviceType == Microsoft.UI.Input.PointerDeviceType.Touch)
                e.Handled = true;
        }
#endif

        double GetSingleDayViewHeaderHeight(double dayViewHeaderHeight)
        {
            if (allDayAppointmentsLayout != null)
            {
                if (!SchedulerViewHelper.IsSingleNumberOfDay(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.NumberOfVisibleDays) || allDayAppointmentsLayout == null || !allDayAppointmentsLayout.IsExpandable())
                    return dayViewHeaderHeight;

                return dayViewHeaderHeight - (SchedulerViewInfo.DaysView.AllDayAppointmentHeight + 1);
            }

            return resourceHeaderLayout?.GetSingleDayViewHeaderHeight(dayViewHeaderHeight) ?? 0;
        }

        void RemoveAllDayAppointmentsLayoutAndViewHeader()
        {
            if (allDayAppointmentsLayout != null)
            {
                this.Remove(allDayAppointmentsLayout);
                allDayAppointmentsLayout = null;
            }

            if (viewHeader != null)
            {
                this.Remove(viewHeader);
                viewHeader = null;
            }
        }

        void AddAllDayAppointmentsLayoutAndViewHeader(bool isCurrentView)
        {
            if (allDayAppointmentsLayout == null)
            {
                var timeRulerWidth = SchedulerViewInfo.DaysView.TimeRulerWidth;
                var viewHeaderWidth = SchedulerViewHelper.GetTimeRulerBasedViewHeaderWidth(timeRulerWidth, SchedulerViewInfo.DaysView.NumberOfVisibleDays, SchedulerViewInfo.View, timeRulerWidth);

                allDayAppointmentsLayout = new AllDayAppointmentsLayout(visibleAppointments, VisibleDates, SchedulerViewInfo, viewHeaderWidth,
                    this, DisabledDates, OnSemanticsNodeClick!);
                this.Add(allDayAppointmentsLayout);
            }

            if (SchedulerViewHelper.GetViewHeaderHeight(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.ViewHeaderSettings.Height) > 0)
                CreateViewHeader(isCurrentView);
        }

        void CreateViewHeader(bool isCurrentView)
        {
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
                resourceHeaderLayout?.CreateViewHeader(SchedulerViewInfo, VisibleDates, DisabledDates, OnViewHeaderSemanticsNodeClick, isCurrentView);
            else
            {
                if (viewHeader == null)
                {
                    viewHeader = new DayHeaderView(SchedulerViewInfo, VisibleDates, DisabledDates, OnViewHeaderSemanticsNodeClick, isCurrentView);
                    this.Add(viewHeader);
                }

                if (hoverView == null)
                {
                    hoverView = new SchedulerMouseHoverView(SchedulerViewInfo, VisibleDates);
                    this.Add(hoverView);
                    hoverView.InputTransparent = true;
                    hoverView.ZIndex = this.Children.Count;
                }
            }
        }

        void CreateDayViewTimeRulerView()
        {
            if (timeRulerGrid == null)
            {
                timeRulerGrid = new SchedulerGrid();
                dayViewTimeRulerView = new DayViewTimeRulerView(SchedulerViewInfo);
                timeRulerScrollView = new ScrollViewExt()
                {
                    SchedulerInfo = SchedulerViewInfo,
                };
                timeRulerScrollView.Scrolled += TimeRulerScrollView_Scrolled;
                timeRulerScrollView.Orientation = ScrollOrientation.Vertical;
                timeRulerScrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Never;

                timeRulerGrid.Add(timeRulerScrollView);
                timeRulerScrollView.Content = dayViewTimeRulerView;
                this.Add(timeRulerGrid);
            }
        }

        void CreatedResourceHeaderView(bool isCurrentView)
        {
            if (resourceHeaderGrid == null)
            {
                resourceHeaderGrid = new SchedulerGrid();

                resourceHeaderLayout = new ResourceHeaderLayout(SchedulerViewInfo, this);
                var timeRulerWidth = SchedulerViewInfo.DaysView.TimeRulerWidth;
                resourceHeaderLayout.CreateResourceView(SchedulerViewInfo, this, OnSemanticsNodeClick, VisibleDates, isCurrentView);
                resourceHeaderLayout.CreateViewHeader(SchedulerViewInfo, VisibleDates, DisabledDates, OnViewHeaderSemanticsNodeClick,
                    isCurrentView);
                resourceHeaderLayout.CreateAllDayAppointmentLayout(allDayAppointments, VisibleDates, SchedulerViewHelper.GetTimeRulerBasedViewHeaderWidth(timeRulerWidth, SchedulerViewInfo.DaysView.NumberOfVisibleDays, SchedulerViewInfo.View, timeRulerWidth),
                    this, DisabledDates, OnSemanticsNodeClick);
                resourceHeaderLayout.UpdateHoverViewVisiblesDates(VisibleDates);
                resourceViewScrollView = new ScrollViewExt()
                {
                    SchedulerInfo = SchedulerViewInfo,
                };
                resourceViewScrollView.Scrolled += ResourceViewScrollView_Scrolled;
                resourceViewScrollView.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
                resourceViewScrollView.Orientation = ScrollOrientation.Horizontal;

                resourceHeaderGrid.Add(resourceViewScrollView);
                resourceViewScrollView.Content = resourceHeaderLayout;
                this.Add(resourceHeaderGrid);
            }
        }

        void ResourceViewScrollView_Scrolled(object? sender, ScrolledEventArgs e)
        {
            scrollView?.ScrollToAsync(e.ScrollX, scrollView.ScrollY, false);
            resourceHeaderLayout?.UpdateScrollOffset(e.ScrollX);

            if (SchedulerViewInfo.IsVirtualizationNeeded)
                UpdateDayViewResourceLayout();
        }

        void SetTimeSlotScrollOrientation()
        {
            scrollView!.Orientation = SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo) ? ScrollOrientation.Both : ScrollOrientation.Vertical;
        }

        void SetSyncScrollView()
        {
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
            {
                if (scrollView != null)
                {
                    scrollView.HoriozontalScrollView = resourceViewScrollView;
                    scrollView.VerticalScrollView = timeRulerScrollView;
                }
                if (resourceViewScrollView != null)
                {
                    resourceViewScrollView.HoriozontalScrollView = scrollView;
                }
                if (timeRulerScrollView != null)
                {
                    timeRulerScrollView.VerticalScrollView = scrollView;
                }
            }
            else
            {
                if (scrollView != null)
                {
                    scrollView.HoriozontalScrollView = null;
                    scrollView.VerticalScrollView = null;
                }
                if (resourceViewScrollView != null)
                {
                    resourceViewScrollView.HoriozontalScrollView = null;
                }
                if (timeRulerScrollView != null)
                {
                    timeRulerScrollView.VerticalScrollView = null;
                }
            }
        }

        void TimeRulerScrollView_Scrolled(object? sender, ScrolledEventArgs e)
        {
            scrollView!.ScrollToAsync(scrollView.ScrollX, e.ScrollY, false);
        }

        void OnViewHeaderSemanticsNodeClick(SemanticsNode node)
        {
            OnInteractionEvent(new Point(node.Bounds.Left + 1, node.Bounds.Top + 1), true);
        }

        void OnSemanticsNodeClick(SemanticsNode node, bool isDayView = false)
        {
            var xPosition = node.Bounds.Left + 1;
            var yPosition = node.Bounds.Top + 1;

            if (isDayView)
            {
                allDayAppointmentsLayout?.OnSlotSemanticsNodeClick(new Point(xPosition, yPosition), SchedulerViewInfo.IsRTLLayout);
                resourceHeaderLayout?.OnSlotSemanticsNodeClick(new Point(xPosition, yPosition), SchedulerViewInfo.IsRTLLayout);
                return;
            }

            double viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.ViewHeaderSettings.Height);

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo) && !SchedulerViewHelper.IsSingleNumberOfDay(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.NumberOfVisibleDays))
                yPosition += viewHeaderHeight;

            OnInteractionEvent(new Point(xPosition, yPosition), true);
        }

        void UpdateViewAppointments()
        {
            allDayAppointments!.Clear();
            appointments!.Clear();

            if (visibleAppointments == null)
                return;

            var mergedAppointments = visibleAppointments.ToList();

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo) || SchedulerViewHelper.IsHorizontalResourceViewMobile(SchedulerViewInfo))
                mergedAppointments.RemoveAll(a => a.ResourceIds == null || a.ResourceIds.Count == 0);

            if (SchedulerViewHelper.IsHorizontalResourceViewMobile(SchedulerViewInfo))
                mergedAppointments.RemoveAll(a => a.ResourceIds != null && !a.ResourceIds.Contains(SchedulerViewInfo.ResourceView.SelectedResourceId));

            foreach (var appointment in mergedAppointments)
            {
                var isAllDayAppointment = appointment.IsAllDay;
                var isSpannedAppointment = (appointment.ActualEndTime - appointment.ActualStartTime).TotalHours >= 24;
                var allowSpannedAppointments = isSpannedAppointment && SchedulerViewInfo.DaysView.AllowSpannedAppointmentsInTimeSlots;

                if (isAllDayAppointment || (appointment.IsSpanned && !allowSpannedAppointments) || (isSpannedAppointment && !SchedulerViewInfo.DaysView.AllowSpannedAppointmentsInTimeSlots))
                    allDayAppointments.Add(appointment);
                else
                    appointments.Add(appointment);
            }
        }

        void ExpandAllDayLayout()
        {
            new Animation((value2) =>
            {
                allDayAppointmentsLayout?.UpdateAllDayLayoutHeight(value2, true);
                resourceHeaderLayout?.UpdateAllDayLayoutHeight(value2, true);

                LayoutMeasure(Width, Height);
                LayoutArrangeChildren(new Rect(0, 0, Width, Height));
            }, 0, 1).Commit(this, "AllDayExpand", length: 250, finished: null);
        }

        void CollapseAllDayLayout()
        {
            new Animation((value2) =>
            {
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
                    resourceHeaderLayout?.UpdateAllDayLayoutHeight(value2, false);
                else
                    allDayAppointmentsLayout?.UpdateAllDayLayoutHeight(value2, false);

                LayoutMeasure(Width, Height);
                LayoutArrangeChildren(new Rect(0, 0, Width, Height));
            }, 0, 1).Commit(this, "AllDayCollapsed", length: 250, finished: null);
        }

        void OnScrollViewScrolled(object? sender, ScrolledEventArgs e)
        {
            SchedulerViewInfo.HideAppointmentTooltip();
            SchedulerViewInfo.HideContextMenu();

            if (scrollXOffset != e.ScrollX)
            {
                this.dayViewLayout?.UpdateScrollOffset(e.ScrollX);
                if (SchedulerViewInfo.IsVirtualizationNeeded)
                    UpdateDayViewLayout();
            }

            scrollOffset = e.ScrollY;
            scrollXOffset = e.ScrollX;

            this.SetScrollOffset(e.ScrollY, e.ScrollX);
            SchedulerViewInfo.OnDaysViewScrolled(e.ScrollY, VisibleDates[0]);

            timeRulerScrollView?.ScrollToAsync(e.ScrollX, scrollView!.ScrollY, false);
            resourceViewScrollView?.ScrollToAsync(e.ScrollX, scrollView!.ScrollY, false);
        }

        void SetScrollOffset(double newOffset, double newXOffset)
        {
            this.dayViewLayout?.SetScrollOffset(newOffset, newXOffset);
            this.allDayAppointmentsLayout?.SetScrollOffset(newOffset, newXOffset);
            this.resourceHeaderLayout?.SetScrollOffset(newOffset, newXOffset);
        }

        void OnInteractionEvent(Point interactionPoint, bool isTapped, int tapCount = 1, bool isRightTapped = false, bool showContextMenu = false)
        {
            var timeRulerWidth = SchedulerViewInfo.DaysView.TimeRulerWidth;
            var viewHeaderWidth = SchedulerViewHelper.GetTimeRulerBasedViewHeaderWidth(timeRulerWidth, SchedulerViewInfo.DaysView.NumberOfVisibleDays, SchedulerViewInfo.View, this.Width);
            double viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.ViewHeaderSettings.Height);
            var isRTLEnabled = SchedulerViewInfo.IsRTLLayout;

            var tappedXPosition = interactionPoint.X;
            var tappedYPosition = interactionPoint.Y;

            var timeInterval = SchedulerViewHelper.GetTimeInterval(SchedulerViewInfo.DaysView);
            var timeIntervalSize = SchedulerViewInfo.DaysView.TimeIntervalHeight != -1 ? SchedulerViewHelper.GetTimeIntervalSize(SchedulerViewInfo.DaysView.TimeIntervalHeight, SchedulerViewInfo.View, 0, 0) : 0;
            SchedulerResource? schedulerResource = null;

            if (SchedulerViewHelper.IsHorizontalResourceViewMobile(SchedulerViewInfo) && SchedulerViewInfo.SchedulerResources != null && SchedulerViewInfo.SchedulerResources.Count > 0)
                schedulerResource = SchedulerViewInfo.SchedulerResources.FirstOrDefault(r => r.Id.Equals(SchedulerViewInfo.ResourceView.SelectedResourceId));

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
            {
                var resourceHeaderHeight = ResourceViewHelper.GetTimelineResourceTotalHeight(SchedulerViewInfo);
                var expandableRect = expandedIcon?.GetExpandableRect();

                double expandAreaXPosition = isRTLEnabled ? this.Width - interactionPoint.X : interactionPoint.X;

                if (expandableRect.HasValue)
                {
                    if (expandableRect.Value.Contains(new Point(expandAreaXPosition, interactionPoint.Y - viewHeaderHeight - resourceHeaderHeight)))
                    {
                        (this as IDaysViewInteraction).ExpandAndCollapseAllDay();
                        resourceHeaderLayout?.UpdateIsExpanded();
                        return;
                    }
                }

                return;
            }
            else if (SchedulerViewHelper.IsSingleNumberOfDay(SchedulerViewInfo.View, SchedulerViewInfo.DaysView.NumberOfVisibleDays))
            {
                if (tappedYPosition > viewHeaderHeight && tappedYPosition > this.allDayLayoutHeight)
                    return;

                var viewHeaderTappedXPosition = isRTLEnabled ? Width - viewHeaderWidth : 0;
                if (tappedXPosition >= viewHeaderTappedXPosition && tappedXPosition < viewHeaderTappedXPosition + viewHeaderWidth && tappedYPosition >= 0 &&
                    tappedYPosition < viewHeaderHeight)
                {
                    var viewHeaderSelectedDate = VisibleDates[0];

                    if (!SelectionHelper.CanSelectViewHeader(viewHeaderSelectedDate, DisabledDates, SchedulerViewInfo.MinimumDateTime, SchedulerViewInfo.MaximumDateTime,
                        SchedulerViewInfo.View))
                        return;

                    if (timeIntervalSize > 0)
                        viewHeaderSelectedDate = SelectionHelper.GetTimeFromHeight(scrollView!.ScrollY, SchedulerViewInfo.DaysView.StartHour, timeIntervalSize, timeInterval, viewHeaderSelectedDate);

                    SchedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped, tapCount, viewHeaderSelectedDate, SchedulerElement.ViewHeader, null, false, null, false, isRightTapped: isRightTapped);
                }
                else if (tappedYPosition < allDayLayoutHeight)
                    allDayAppointmentsLayout?.OnTapGestureAction(interactionPoint, isTapped, tapCount, isRTLEnabled, schedulerResource, isRightTapped, showContextMenu);
            }
            else
            {
                if (tappedYPosition > viewHeaderHeight + this.allDayLayoutHeight)
                    return;
                else if (SchedulerViewInfo.ShowWeekNumber && SchedulerViewInfo.DaysView.TimeRulerWidth > 0 && SchedulerViewInfo.DaysView.NumberOfVisibleDays != 1 && viewHeader != null && viewHeader.WeekNumberRect.Contains(interactionPoint))
                {
                    SchedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped, tapCount, VisibleDates[0], SchedulerElement.WeekNumber, null, false, null, false, viewHeader.WeekNumber, isRightTapped);
                    return;
                }

                viewHeaderWidth = viewHeaderWidth - timeRulerWidth;
                var startXPosition = isRTLEnabled ? 0 : Width - viewHeaderWidth;

                if (tappedXPosition >= startXPosition && tappedXPosition < startXPosition + viewHeaderWidth && tappedYPosition >= 0 &&
                   tappedYPosition < viewHeaderHeight)
                {
                    var x = isRTLEnabled ? Width - interactionPoint.X - timeRulerWidth : interactionPoint.X - timeRulerWidth;

                    if (x < 0)
                        return;

                    var count = VisibleDates.Count;
                    var viewHeaderCellWidth = viewHeaderWidth / count;
                    var currentHeaderIndex = (int)(x / viewHeaderCellWidth);
                    var currentDate = currentHeaderIndex < count ? VisibleDates[currentHeaderIndex] : VisibleDates[count - 1];

                    if (!SelectionHelper.CanSelectViewHeader(currentDate, DisabledDates, SchedulerViewInfo.MinimumDateTime, SchedulerViewInfo.MaximumDateTime,
                        SchedulerViewInfo.View))
                        return;

                    if (timeIntervalSize > 0)
                        currentDate = SelectionHelper.GetTimeFromHeight(scrollView!.ScrollY, SchedulerViewInfo.DaysView.StartHour, timeIntervalSize, timeInterval, currentDate);

                    SchedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped, tapCount, currentDate, SchedulerElement.ViewHeader, null, false, null, false, isRightTapped: isRightTapped);
                }
                else if (tappedYPosition >= viewHeaderHeight && tappedYPosition < viewHeaderHeight + this.allDayLayoutHeight)
                    allDayAppointmentsLayout?.OnTapGestureAction(new Point(interactionPoint.X, interactionPoint.Y - viewHeaderHeight), isTapped, tapCount, isRTLEnabled, schedulerResource, isRightTapped, showContextMenu);
            }

            if (!isTapped && tapCount == 1)
                allDayAppointmentsLayout?.EnableAppointmentDragging();
        }

        void RemoveViewHeaderHandler()
        {
            resourceHeaderLayout?.RemoveViewHeaderHandler();

            if (viewHeader != null)
            {
                viewHeader?.RemoveViewHeaderTemplateHandler();
                this.Remove(viewHeader);

                if (viewHeader?.Handler != null && viewHeader.Handler.PlatformView != null)
                    viewHeader.Handler.DisconnectHandler();

                viewHeader = null;
            }
        }

        void RemoveHoverViewHandler()
        {
            if (hoverView != null)
            {
                this.Remove(hoverView);

                if (hoverView.Handler != null && hoverView.Handler.PlatformView != null)
                    hoverView.Handler.DisconnectHandler();

                hoverView = null;
            }
        }

        void UpdateSelectionOnKeyNavigation(KeyEventArgs args, DateTime oldSelectedDate, double timeInterval, SchedulerResource? schedulerResource)
        {
            var result = KeyNavigationHelper.GetDaysKeyNavigationDate(SchedulerViewInfo, args, oldSelectedDate, timeInterval, VisibleDates, schedulerResource);
            ValidateDateOnKeyNavigation(args, timeInterval, result.Date, result.Resource);
        }

        void ValidateDateOnKeyNavigation(KeyEventArgs args, double timeInterval, DateTime? newDate, SchedulerResource? schedulerResource = null)
        {
            if (!newDate.HasValue)
                return;

            if (SchedulerViewInfo.View == SchedulerView.WorkWeek)
            {
                if (SchedulerViewInfo.DaysView.NonWorkingDays.ToString().Contains(newDate.Value.DayOfWeek.ToString()))
                {
                    UpdateSelectionOnKeyNavigation(args, newDate.Value, timeInterval, schedulerResource);
                    return;
                }
            }

            // To move to the previous or next visible range on keyboard navigation
            if (!VisibleDates.Contains(newDate.Value.Date))
            {
                SchedulerViewInfo.SwipeOnKeyNavigation(args, newDate.Value, schedulerResource);
                return;
            }

            // To move previous or next date alone while moving in Date heading that navigates to right or left arrow
            if (!SelectionHelper.CanSelectTimeSlot(newDate.Value, DisabledDates, SchedulerViewInfo.MinimumDateTime, SchedulerViewInfo.MaximumDateTime,
                SchedulerViewInfo.View, SchedulerViewInfo.DaysView))
            {
                if (DisabledDates.Contains(newDate.Value.Date))
                    UpdateSelectionOnKeyNavigation(args, newDate.Value, timeInterval, schedulerResource);
                return;
            }

            // To skip the time cells that lie in a time region or outside the visible hours
            if (TimeRegionHelper.IsInteractionWithinTimeRegion(dayViewLayout!.GetVisibleTimeRegions(), newDate.Value,
                newDate.Value.AddMinutes(timeInterval), schedulerResource, false) || newDate.Value.TimeOfDay >= TimeSpan.FromHours(SchedulerViewInfo.DaysView.EndHour) || newDate.Value.TimeOfDay < TimeSpan.FromHours(SchedulerViewInfo.DaysView.StartHour))
            {
                UpdateSelectionOnKeyNavigation(args, newDate.Value, timeInterval, schedulerResource);
                return;
            }

            args.Handled = true;
            SchedulerViewInfo.TriggerSchedulerInteractionEvent(false, 0, newDate, SchedulerElement.SchedulerCell, null, false, schedulerResource, true);
            (this as INotifySchedulerLayout).UpdateSelection(newDate, null, schedulerResource);

            if (args.Key == KeyboardKey.Up || args.Key == KeyboardKey.Down || (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo) && (args.Key == KeyboardKey.Left || args.Key == KeyboardKey.Right)))
                UpdateScrollOnKeyNavigation(newDate.Value, timeInterval);
        }

        void UpdateScrollOnKeyNavigation(DateTime newDate, double timeInterval, bool isAppointment = false)
        {
            var linesCount = SchedulerViewHelper.GetHorizontalLinesCount(SchedulerViewInfo!.DaysView, SchedulerViewInfo.View);
            float slotHeight = SchedulerViewHelper.GetTimeIntervalSize(SchedulerViewInfo.DaysView.TimeIntervalHeight, SchedulerViewInfo.View, scrollView!.Frame.Height, linesCount);
            double top = (int)(Math.Max(0, newDate.TimeOfDay.TotalMinutes - TimeSpan.FromHours(SchedulerViewInfo.DaysView.StartHour).TotalMinutes) / timeInterval) * slotHeight;
            double left = scrollView.ScrollX;
            bool scrolledX = false;

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
            {
                var visibleDates = VisibleDates.IndexOf(newDate.Date);
                var resourcesCont = SchedulerViewInfo.SchedulerResources?.FindIndex((r) => r.Id.Equals(SchedulerViewInfo.ResourceView.SelectedResourceId)) ?? 0;
                resourcesCont = resourcesCont < 0 ? 0 : resourcesCont;

                if (visibleDates >= 0)
                {
                    var width = ResourceViewHelper.GetHorizontalResourceCellWidth(dayViewLayout!.Width, 0, VisibleDates, SchedulerViewInfo);
                    var count = VisibleDates.Count;
                    var resourcesCount = SchedulerViewInfo.SchedulerResources?.Count ?? 1;
                    var displayDateIndex = SchedulerViewHelper.GetHorizontalResourceDateIndex(SchedulerViewInfo, visibleDates, count, resourcesCount, resourcesCont);
                    var timeRulerWidth = SchedulerViewInfo.DaysView.TimeRulerWidth < 0 ? 0 : SchedulerViewInfo.DaysView.TimeRulerWidth;
                    var availableWidth = (DesiredSize.Width > 0 ? DesiredSize.Width : Width) - timeRulerWidth;
                    var tappedXPosition = SchedulerViewHelper.GetDateTimeHorizontalPosition(SchedulerViewInfo, SchedulerViewInfo.DisplayDate, displayDateIndex, count, availableWidth);
                    var isRTLEnabled = SchedulerViewInfo.IsRTLLayout;
                    var xPosition = isRTLEnabled ? scrollView.ScrollX - scrollView.Frame.Width : scrollView.ScrollX + scrollView.Frame.Width;

                    if ((!isRTLEnabled && xPosition < tappedXPosition + width) || (isRTLEnabled && xPosition > tappedXPosition - width))
                    {
                        left = SchedulerViewInfo.IsRTLLayout ? tappedXPosition - width + scrollView.Frame.Width : tappedXPosition + width - scrollView.Frame.Width;
                        scrolledX = true;
                    }
                    else if ((!isRTLEnabled && scrollView.ScrollX > tappedXPosition) || (isRTLEnabled && scrollView.ScrollX < tappedXPosition))
                    {
                        left = SchedulerViewInfo.IsRTLLayout ? scrollView.ScrollX + width : tappedXPosition;
                        scrolledX = true;
                    }
                }
            }

            if (scrollView.ScrollY + scrollView.Frame.Height < top + slotHeight)
            {
                top = isAppointment ? top : top + slotHeight - scrollView.Frame.Height;
                top = top > scrollView.ContentSize.Height - scrollView.Frame.Height ? scrollView.ContentSize.Height - scrollView.Frame.Height : top;
                scrollView.ScrollToAsync(left, top, false);
            }
            else if (scrollView.ScrollY > top)
                scrollView.ScrollToAsync(left, top, false);
            else if (scrolledX)
                scrollView.ScrollToAsync(left, scrollView.ScrollY, false); //we are using this to fix the issues for dropdown in reource view

        }

        #region Long press event to check with iPad

        void LongPressTimer_Tick(object? sender, EventArgs e)
        {
            isHoldingTriggered = true;
            OnInteractionEvent(longPressedPoint, false);
            StopLongPressTimer();
        }

        private void StartLongPressTimer()
        {
            if (longPressTimer != null)
            {
                // Attach the Tick event handler
                longPressTimer.Tick += LongPressTimer_Tick;
                // Start the timer
                longPressTimer.Start();
            }
        }

        private void StopLongPressTimer()
        {
            if (longPressTimer != null)
            {
                // Detach the Tick event handler
                longPressTimer.Tick -= LongPressTimer_Tick;
                // Stop the timer
                longPressTimer.Stop();
            }
        }
        #endregion

#region Virtualization

        void UpdateDayViewLayout()
        {
            // We manually need to invalidate arrange for performance improvement.
            if (Width <= 0 || Height <= 0)
                return;

            dayViewLayout?.InvalidateArrange();
            dayViewLayout?.InvalidateLayoutDrawable();
        }

        void UpdateDayViewResourceLayout()
        {
            // We manually need to invalidate arrange for performance improvement.
            if (Width <= 0 || Height <= 0 || resourceHeaderLayout is null)
                return;

            resourceHeaderLayout?.InvalidateArrange();
            resourceHeaderLayout?.InvalidateLayoutDrawable();
        }

        #endregion Virtualization
    }
}
