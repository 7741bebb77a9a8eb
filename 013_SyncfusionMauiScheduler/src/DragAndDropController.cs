using Timer = System.Timers.Timer;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Timers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Manages all appointment drag-and-drop operations including drag initiation, tracking, and completion.
    /// </summary>
    internal class DragAndDropController : IDisposable
    {
        #region Fields

        /// <summary>
        /// The visual popup/view used to display the dragged appointment during drag operations.
        /// </summary>
        DragAppointmentView? dragPopup;

        /// <summary>
        /// Reference to the scheduler view information and state.
        /// </summary>
        ISchedulerViewInfo? viewInfo;

        /// <summary>
        /// View information for the appointment being dragged.
        /// </summary>
        AppointmentViewInfo? appViewInfo;

        /// <summary>
        /// The original appointment being edited or dragged.
        /// </summary>
        SchedulerAppointment? editedAppointment;

        /// <summary>
        /// The starting position where the drag operation began.
        /// </summary>
        Point dragStartPoint;

        /// <summary>
        /// Timer used for auto-scrolling during drag operations.
        /// </summary>
        Timer? scrollTimer;

        /// <summary>
        /// Current position of the dragging point.
        /// </summary>
        Point draggingPoint;

        /// <summary>
        /// Touch position relative to the child elements (if applicable).
        /// </summary>
        Point? childTouchPosition;

        /// <summary>
        /// Touch position relative to the parent container.
        /// </summary>
        Point parentTouchPosition;

        /// <summary>
        /// Total width available for the drag operation.
        /// </summary>
        double totalWidth;

        /// <summary>
        /// Total height available for the drag operation.
        /// </summary>
        double? totalHeight;

        /// <summary>
        /// Platform-specific view reference.
        /// </summary>
        object? platformView;

        /// <summary>
        /// Indicates whether the drag operation is for an all-day appointment.
        /// </summary>
        bool isAllDay;

        /// <summary>
        /// Indicates whether the current position allows dragging over.
        /// </summary>
        bool canDragOver;

        /// <summary>
        /// Place, in the scheduler's layout that holds the drag view, of the space the drag positions are in.
        /// </summary>
        Point viewPlace;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DragAndDropController"/> class.
        /// </summary>
        /// <param name="viewInfo">The scheduler view information.</param>
        internal DragAndDropController(ISchedulerViewInfo? viewInfo)
        {
            this.viewInfo = viewInfo;
            dragStartPoint = Point.Zero;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether an appointment is currently being dragged.
        /// </summary>
        internal bool IsAppointmentDragging { get; set; } = false;

        #endregion

        #region Public Methods

        /// <inheritdoc/>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the place in the scheduler's layout (which holds the dragged copy) of the given element: its and its
        /// parents' frames and translations, less their scroll offsets.
        /// </summary>
        /// <param name="element">The element whose space the drag positions are in.</param>
        internal static Point GetPlaceInSchedulerLayout(VisualElement? element)
        {
            var place = Point.Zero;
            for (; element != null && element is not SchedulerContentLayout; element = element.Parent as VisualElement)
            {
                place = place.Offset(element.Frame.X + element.TranslationX - ((element as ScrollView)?.ScrollX ?? 0), element.Frame.Y + element.TranslationY - ((element as ScrollView)?.ScrollY ?? 0));
            }

            return place;
        }

        /// <summary>
        /// Handles the start of a drag operation, initializing drag state and appointment information.
        /// </summary>
        /// <param name="appViewInfo">Information about the appointment being dragged.</param>
        /// <param name="dragStartPosition">The starting position of the drag operation.</param>
        /// <param name="platformView">Platform-specific view reference.</param>
        /// <param name="appContainerWidth">Width of the appointment container.</param>
        /// <param name="appContainerHeight">Height of the appointment container (optional).</param>
        /// <param name="isAllDay">Indicates whether the appointment is an all-day appointment.</param>
        /// <param name="viewPlace">Place of the drag positions' space in the scheduler's layout.</param>
        internal void ProcessOnDragEnter(AppointmentViewInfo appViewInfo, Point dragStartPosition, object? platformView, double appContainerWidth, double? appContainerHeight = 0, bool isAllDay = false, Point viewPlace = default)
        {
            // A second enter while a drag is in progress is ignored, so the captured start point
            // and appointment stay those of the current drag.
            if (appViewInfo == null || IsAppointmentDragging)
            {
                return;
            }

            dragStartPoint = dragStartPosition;
            this.platformView = platformView;
            this.appViewInfo = appViewInfo;

            if (viewInfo != null && appViewInfo.Appointment != null)
            {
                // For an occurrence this is the parent appointment. The drop logic uses its type
                // and recurrence rule to decide how the change is applied.
                editedAppointment = viewInfo?.GetParentAppointment(appViewInfo.Appointment);
            }

            // In right-to-left month and day views, this width is passed to the drag indicator
            // when the preview is updated.
            totalWidth = appContainerWidth;
            totalHeight = appContainerHeight;
            this.isAllDay = isAllDay;
            this.viewPlace = viewPlace;
        }

        /// <summary>
        /// Handles the drag movement event, updating the appointment position as the user drags.
        /// </summary>
        /// <param name="parentTouchPos">Touch position in the parent container coordinates.</param>
        /// <param name="childTouchPos">Touch position in child element coordinates (optional).</param>
        internal void ProcessOnDragging(Point parentTouchPos, Point? childTouchPos = null)
        {
            if (appViewInfo == null || viewInfo == null)
            {
                return;
            }

            childTouchPosition = childTouchPos;
            parentTouchPosition = parentTouchPos;

            var minThreshold = 0.5;
            var isRTL = viewInfo!.IsRTLLayout;
            // The press is in the appointments view's own space, a move in the scheduler's (the view's left added), so
            // the width taken off the dragging point below is taken off the move for the threshold too; the all-day
            // row, standing at x 0, hands both in one space, and nothing is taken off.
            var subtractionWidth = isRTL ? 0 : GetSubtractionWidth();
            var deltaX = Math.Abs(parentTouchPos.X - (isAllDay ? 0 : subtractionWidth) - dragStartPoint.X);
            var deltaY = Math.Abs(parentTouchPos.Y - dragStartPoint.Y);

            // The scroll timer also works as the "started" marker. After ProcessOnDragStarted has
            // created it, later moves skip the starting event and do not add the drag view again.
            ProcessOnDragStarted(parentTouchPos);

            minThreshold = 4;
            // Movement of more than 4 units on either axis counts as a real drag. For example, a
            // start at (100,100) and a touch at (103,105) gives deltaY 5, so it passes. Once
            // draggingPoint is set, later moves keep updating even if the touch comes back inside
            // the threshold.
            canDragOver = deltaX > minThreshold || deltaY > minThreshold;
            if (canDragOver || !draggingPoint.Equals(Point.Zero))
            {
                var isTimeline = SchedulerViewHelper.IsTimelineView(viewInfo!.View);
                var containerPoint = AppointmentsViewHelper.GetContainerPoints(parentTouchPos, platformView, viewInfo!.PlatformView, isTimeline, viewInfo!.IsVirtualizationNeeded);

                // In left-to-right layouts, X is measured from the start of the slot area: the
                // time ruler is subtracted from it (a timeline's points are its own, the resource
                // header not in them). In right-to-left layouts the container X is used as it is.
                // Y comes from the child position when one is given.
                draggingPoint = new Point(containerPoint.X - subtractionWidth,
                    childTouchPos != null ? childTouchPos.Value.Y : parentTouchPos.Y);
                ProcessOnDragOver(parentTouchPos);
            }
        }

        /// <summary>
        /// Handles the drop event when the drag operation completes with the current dragging point.
        /// </summary>
        internal void ProcessOnDrop()
        {
            ProcessOnDrop(draggingPoint);
        }

        /// <summary>
        /// Handles the drop event when the drag operation completes at a specific position.
        /// </summary>
        /// <param name="parentDropPos">The drop position in the parent container coordinates.</param>
        /// <param name="childDropPos">The drop position in child element coordinates (optional).</param>
        internal void ProcessOnDrop(Point parentDropPos, Point? childDropPos = null)
        {
            // The scroll timer is stopped first, so that no auto-scroll tick can move the view
            // while the drop is being resolved.
            StopTimer();
            // A drop counts only if the drag view was added, dragging is active and the movement
            // threshold was passed. In every other case the state is only reset.
            if (appViewInfo == null
                || appViewInfo.Appointment == null
                || dragPopup == null
                || viewInfo == null
                || !IsAppointmentDragging
                || !canDragOver)
            {
                ResetAppointmentDragging();
                return;
            }

            var isTimelineView = SchedulerViewHelper.IsTimelineView(viewInfo.View) || SchedulerViewHelper.IsHorizontalResourceViewDesktop(viewInfo);
            var containerPoint = AppointmentsViewHelper.GetContainerPoints(parentDropPos, platformView, viewInfo.PlatformView, isTimelineView, viewInfo.IsVirtualizationNeeded);
            if (editedAppointment == null)
            {
                ResetAppointmentDragging();
                return;
            }

            var calculatedX = !viewInfo.IsRTLLayout ? containerPoint.X - GetSubtractionWidth() : containerPoint.X;
            var calculatedY = childDropPos != null ? childDropPos.Value.Y : parentDropPos.Y;

            var (localPosTime, schedulerResource) = viewInfo!.GetPositionToDateTime(appViewInfo.AppointmentViewRect, dragStartPoint, new Point(calculatedX, calculatedY));

            var dropTime = localPosTime;

            // Month and TimelineMonth cells resolve only to a day, so the original time of day is
            // kept. For example, an appointment starting at 09:30 and dropped on the 12th starts
            // at 09:30 on the 12th.
            if (viewInfo.View == SchedulerView.Month || viewInfo.View == SchedulerView.TimelineMonth)
                dropTime = dropTime.Date.Add(editedAppointment.ActualStartTime.TimeOfDay);

            // The drop is abandoned, and no drop event is raised, when the min/max helper returns
            // true for this time, when the moved span would fall inside a visible time region, or
            // when the target day is a disabled date.
            if (SchedulerViewHelper.IsOutOfMinMaxDateRange(viewInfo.MinimumDateTime, viewInfo.MaximumDateTime, dropTime, false)
                || IsSpecialTimeRegion(editedAppointment, dropTime)
                || viewInfo.GetDisabledDates().Contains(dropTime.Date))
            {
                ResetAppointmentDragging();
                return;
            }

            // A drop point above the top of the time-slot area (negative Y) counts as a drop into
            // the all-day area.
            var isDroppingToAllDay = (calculatedY < 0);
            SchedulerResource? sourceResource = null;
            SchedulerResource? targetResource = schedulerResource;

            if (ResourceViewHelper.CanShowResourceView(viewInfo) || SchedulerViewHelper.IsHorizontalResourceViewDesktop(viewInfo) || SchedulerViewHelper.IsHorizontalResourceViewMobile(viewInfo))
            {
                // The source resource is the first id in the appointment's ResourceIds. Any other
                // ids are not considered.
                sourceResource = viewInfo!.SchedulerResources.FirstOrDefault((r) => r.Id.Equals(appViewInfo.Appointment.ResourceIds?.First()));
            }

            if (SchedulerViewHelper.IsHorizontalResourceViewMobile(viewInfo) && viewInfo.SchedulerResources != null && viewInfo.SchedulerResources.Count > 0)
            {
                // In the mobile horizontal resource view, the target is always the currently
                // selected resource, whatever the resource under the drop point.
                targetResource = viewInfo!.SchedulerResources.FirstOrDefault((r) => r.Id.Equals(viewInfo.ResourceView.SelectedResourceId));
            }

            AppointmentDropEventArgs eventArgs = new AppointmentDropEventArgs()
            {
                Appointment = editedAppointment,
                DropTime = dropTime,
                SourceResource = sourceResource,
                TargetResource = targetResource,
                IsDroppingToAllDay = isDroppingToAllDay
            };

            viewInfo?.RaiseAppointmentDropEvent(eventArgs);
            if (eventArgs.Cancel)
            {
                ResetAppointmentDragging();
                return;
            }

            // Drop handlers may cancel the drop or change DropTime, so the value is read back
            // after the event is raised.
            dropTime = eventArgs.DropTime;
            var actualDropTime = dropTime;
            // Recurring patterns and changed occurrences are passed to
            // AddChangedOcurrenceAppointment. This path skips the end-time, data and resource
            // updates below.
            if (editedAppointment != null
                && (editedAppointment.Type == SchedulerAppointmentType.ChangedOccurrence || !string.IsNullOrEmpty(editedAppointment?.RecurrenceRule)))
            {
                viewInfo?.AddChangedOcurrenceAppointment(appViewInfo!.Appointment!, dropTime, isDroppingToAllDay);
                ResetAppointmentDragging();
                return;
            }

            // The end time is computed before UpdateAppointmentData runs, because
            // GetAppointmentEndTime takes the duration from the appointment's current StartTime
            // and EndTime, and UpdateAppointmentData overwrites both.
            var endTime = GetAppointmentEndTime(editedAppointment!, parentDropPos, dropTime, isDroppingToAllDay);
            UpdateAppointmentData(editedAppointment!, actualDropTime, endTime, isDroppingToAllDay);

            if (viewInfo != null)
            {
                if (ResourceViewHelper.CanShowResourceView(viewInfo) || SchedulerViewHelper.IsHorizontalResourceViewDesktop(viewInfo))
                {
                    var resources = appViewInfo.Appointment.ResourceIds;
                    // The resource is swapped only when a target exists and the appointment does
                    // not already have it. The source id is removed and the target id is added.
                    if (targetResource != null && !targetResource.Id.Equals(resources) && !resources!.Contains(targetResource.Id))
                    {
                        appViewInfo.Appointment.ResourceIds?.Remove(sourceResource!.Id);
                        appViewInfo.Appointment.ResourceIds?.Add(targetResource.Id);
                    }
                }
            }

            ResetAppointmentDragging();
        }

        /// <summary>
        /// Ends the drag without a drop: the scroll timer is stopped and the drag state reset.
        /// </summary>
        internal void CancelDragging()
        {
            StopTimer();
            ResetAppointmentDragging();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Releases the resources used by the DragAndDropController.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing drops all references and the timer, so later calls find them null and
                // return early.
                dragPopup = null;
                viewInfo = null;
                appViewInfo = null;
                editedAppointment = null;
                platformView = null;

                scrollTimer?.Dispose();
                scrollTimer = null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the drag start event, initializing the drag operation and raising the drag starting event.
        /// </summary>
        /// <param name="dragPosition">The position of the move that starts the drag.</param>
        void ProcessOnDragStarted(Point dragPosition)
        {
            if (appViewInfo == null || !IsAppointmentDragging || scrollTimer != null || viewInfo == null)
            {
                return;
            }

            StartTimer();

            SchedulerResource? resource = null;
            if (ResourceViewHelper.CanShowResourceView(viewInfo) || SchedulerViewHelper.IsHorizontalResourceViewDesktop(viewInfo))
            {
                resource = viewInfo!.SchedulerResources.FirstOrDefault((r) => r.Id.Equals(appViewInfo.Appointment.ResourceIds?.First()));
            }

            AppointmentDragStartingEventArgs args = new AppointmentDragStartingEventArgs()
            {
                Appointment = appViewInfo.Appointment,
                Resource = resource
            };

            viewInfo?.RaiseAppointmentDragStartingEvent(args);
            // If a handler cancels the start, no drag view is added. Drag-over then returns early
            // because dragPopup is null, and a drop only resets the state.
            if (args.Cancel)
            {
                return;
            }

            AddDragAppView(dragPosition);
        }

        /// <summary>
        /// Handles the drag over event, updating the drag indicator position based on the current mouse position.
        /// </summary>
        /// <param name="dragPosition">The current position of the drag operation.</param>
        void ProcessOnDragOver(Point dragPosition)
        {
            if (dragPopup == null
                || appViewInfo == null
                || viewInfo == null
                || !IsAppointmentDragging)
            {
                return;
            }

            viewInfo!.HideContextMenu();
            viewInfo!.HideAppointmentTooltip();

            var isRTL = viewInfo!.IsRTLLayout;
            var containerBounds = appViewInfo.AppointmentViewRect;
            var (time, resource) = viewInfo!.GetPositionToDateTime(containerBounds, dragStartPoint, draggingPoint);

            AppointmentDragOverEventArgs eventArgs = new AppointmentDragOverEventArgs()
            {
                Appointment = appViewInfo.Appointment,
                DragPoint = dragPosition,
                DragTime = time,
                DragResource = resource
            };

            viewInfo?.RaiseAppointmentDragOverEvent(eventArgs);

            bool isTimeline = SchedulerViewHelper.IsTimelineView(viewInfo!.View);
            Rect newLocation = GetDragCopyRect(dragPosition, containerBounds);

            // The time label uses the configured format and the culture for the scheduler's
            // calendar type.
            var indicatorText = time.ToString(viewInfo!.DragDropSettings.TimeIndicatorTextFormat, SchedulerViewHelper.GetCurrentUICultureInfo(viewInfo.CalendarType));
            // The label stays empty until the preview's leading edge has moved past the start of
            // the area.
            indicatorText = CanShowDragTextIndicator(containerBounds) ? indicatorText : string.Empty;

            var isMonth = viewInfo!.View == SchedulerView.Month;
            // Timeline views other than Month pass the preview's own X to the indicator. Month and
            // day-type views pass the container width in right-to-left layouts and 0 otherwise.
            if (!isTimeline || isMonth)
            {
                dragPopup?.UpdateDragItemIndicator(appViewInfo, newLocation, isRTL ? totalWidth : 0, indicatorText);
            }
            else
            {
                dragPopup?.UpdateDragItemIndicator(appViewInfo, newLocation, newLocation.X, indicatorText);
            }
        }

        /// <summary>
        /// Gets the dragged copy's rectangle in the scheduler's layout for a drag position.
        /// </summary>
        /// <param name="dragPosition">The current position of the drag operation.</param>
        /// <param name="containerBounds">The dragged appointment's rectangle.</param>
        Rect GetDragCopyRect(Point dragPosition, Rect containerBounds)
        {
            // The grab offset inside the appointment is kept, so the preview does not jump under
            // the finger. For example, an appointment whose left edge is 50, grabbed at 80, has an
            // offset of 30, so a touch at 200 puts the preview's left edge at 170.
            var posX = dragPosition.X - (dragStartPoint.X - containerBounds.Left);
            var posY = dragPosition.Y - (dragStartPoint.Y - containerBounds.Top);

            bool isTimeline = SchedulerViewHelper.IsTimelineView(viewInfo!.View);
            var containerPoint = AppointmentsViewHelper.GetContainerPoints(new Point(posX, posY), platformView, viewInfo!.PlatformView, isTimeline, viewInfo!.IsVirtualizationNeeded);
            return new Rect(containerPoint.X + viewPlace.X, containerPoint.Y + viewPlace.Y, containerBounds.Width, containerBounds.Height);
        }

        /// <summary>
        /// Adds the drag appointment view to the scheduler and configures its size and position.
        /// </summary>
        /// <param name="dragPosition">The position of the move that starts the drag.</param>
        void AddDragAppView(Point dragPosition)
        {
            InitializeDragAppView();

            if (appViewInfo == null || viewInfo == null || dragPopup == null)
            {
                return;
            }

            Rect rect = GetDragCopyRect(dragPosition, appViewInfo.AppointmentViewRect);

            View? templatedView = null;
            var daysView = viewInfo!.DaysView;
            // This only checks whether a template is set for the view. The view itself is built in
            // CreateAppointmentTemplateViews.
            var template = SchedulerViewHelper.IsTimelineView(viewInfo!.View) ? viewInfo!.TimelineView!.AppointmentTemplate :
                (
                    SchedulerViewHelper.IsVerticalTimeSlotView(viewInfo!.View) ?
                    (!isAllDay ? daysView!.AppointmentTemplate : daysView!.AllDayAppointmentTemplate)
                    : viewInfo!.MonthView!.AppointmentTemplate
                );

            if (template != null)
            {
                templatedView = CreateAppointmentTemplateViews();
            }

            if (templatedView != null)
            {
                // The templated view is sized to the appointment's current rectangle, so the
                // preview matches the original.
                templatedView!.HeightRequest = rect.Height;
                templatedView!.WidthRequest = rect.Width;

                dragPopup.AddChild(templatedView);
            }

            dragPopup.UpdateDragItemIndicator(appViewInfo, newDraggedLocation: rect);
        }

        /// <summary>
        /// Initializes the drag appointment view, reusing the existing view if available.
        /// </summary>
        void InitializeDragAppView()
        {
            // A drag view is created only when none exists. RemoveDragAppView clears it, so each
            // new drag after a reset gets a fresh view.
            if (dragPopup == null)
            {
                dragPopup = new DragAppointmentView(viewInfo!);
            }

            viewInfo?.AddDraggableAppointmentView(dragPopup);
        }

        /// <summary>
        /// Updates the appointment's data properties with the new start and end times.
        /// </summary>
        /// <param name="editedAppointment">The appointment being edited.</param>
        /// <param name="startTime">The new start time for the appointment.</param>
        /// <param name="endTime">The new end time for the appointment.</param>
        /// <param name="isAllDay">Indicates whether the appointment is an all-day appointment.</param>
        void UpdateAppointmentData(SchedulerAppointment editedAppointment, DateTime startTime, DateTime endTime, bool isAllDay)
        {
            if (editedAppointment == null || viewInfo == null)
            {
                return;
            }

            Dictionary<string, AppointmentPropertyInfo> cache = viewInfo.PropertyInfoCache;
            // A bound data item is updated through the cached property accessors. Only properties
            // that are present in the cache and writable get a new value. With an empty cache,
            // nothing is written.
            if (editedAppointment?.DataItem != null)
            {
                if (cache == null || cache.Count == 0)
                {
                    return;
                }

                if (cache.ContainsKey("StartTime"))
                {
                    IPropertyAccessor? startTimeDataInfo = cache["StartTime"].ObjectInfo;
                    if (startTimeDataInfo != null && ((PropertyAccessor)startTimeDataInfo).PropertyInfo!.CanWrite)
                    {
                        startTimeDataInfo.SetValue(editedAppointment.DataItem, !isAllDay ? AppointmentHelper.ConvertTimeToSchedulerTimeZone(startTime, editedAppointment.StartTimeZone!, viewInfo.SchedulerTimeZoneInfo) : startTime);
                    }
                }

                if (cache.ContainsKey("EndTime"))
                {
                    IPropertyAccessor? endTimeDataInfo = cache["EndTime"].ObjectInfo;
                    if (endTimeDataInfo != null && ((PropertyAccessor)endTimeDataInfo).PropertyInfo!.CanWrite)
                    {
                        endTimeDataInfo.SetValue(editedAppointment.DataItem, !isAllDay ? AppointmentHelper.ConvertTimeToSchedulerTimeZone(endTime, editedAppointment.EndTimeZone!, viewInfo.SchedulerTimeZoneInfo) : endTime);
                    }
                }

                if (cache.ContainsKey("IsAllDay"))
                {
                    IPropertyAccessor? isAllDayDataInfo = cache["IsAllDay"].ObjectInfo;
                    if (isAllDayDataInfo != null && ((PropertyAccessor)isAllDayDataInfo).PropertyInfo!.CanWrite)
                    {
                        isAllDayDataInfo.SetValue(editedAppointment.DataItem, isAllDay);
                    }
                }
            }
            else
            {
                // For timed drops, the drop times are the actual times, in the scheduler time zone;
                // the stored times are converted into the appointment's own time zones.
                editedAppointment!.ActualStartTime = !isAllDay ? startTime : editedAppointment.StartTime;
                editedAppointment.StartTime = !isAllDay ? AppointmentHelper.ConvertTimeToSchedulerTimeZone(startTime, editedAppointment.StartTimeZone!, viewInfo!.SchedulerTimeZoneInfo) : startTime;
                editedAppointment.ActualEndTime = !isAllDay ? endTime : editedAppointment.EndTime;
                editedAppointment.EndTime = !isAllDay ? AppointmentHelper.ConvertTimeToSchedulerTimeZone(endTime, editedAppointment.EndTimeZone!, viewInfo!.SchedulerTimeZoneInfo) : endTime;
                editedAppointment.IsAllDay = isAllDay;
            }
        }

        /// <summary>
        /// Resets all drag-and-drop state variables and removes the drag view.
        /// </summary>
        void ResetAppointmentDragging()
        {
            RemoveDragAppView();

            // Clearing the dragging flag stops further drag-over work and makes pending timer
            // ticks return early.
            IsAppointmentDragging = false;
            canDragOver = false;
            appViewInfo = null;
            editedAppointment = null;
            childTouchPosition = null;
            parentTouchPosition = Point.Zero;
            dragStartPoint = Point.Zero;
            // A zero dragging point means the next drag must pass the movement threshold again.
            draggingPoint = Point.Zero;
        }

        /// <summary>
        /// Removes the drag appointment view from the scheduler.
        /// </summary>
        void RemoveDragAppView()
        {
            if (dragPopup == null)
            {
                return;
            }

            viewInfo?.RemoveDraggableAppointmentView(dragPopup);
            dragPopup = null;
        }

        /// <summary>
        /// Creates the template view for the dragged appointment using the appropriate data template or template selector.
        /// </summary>
        /// <returns>The created view for the appointment, or null if not possible to create.</returns>
        View? CreateAppointmentTemplateViews()
        {
            if (viewInfo == null || appViewInfo == null || appViewInfo!.Appointment == null)
            {
                return null;
            }

            DataTemplateSelector? dataTemplateSelector = null;
            var daysView = viewInfo.DaysView;
            var viewTemplate = SchedulerViewHelper.IsVerticalTimeSlotView(viewInfo.View) ? (!isAllDay ? daysView!.AppointmentTemplate : daysView!.AllDayAppointmentTemplate)
                : SchedulerViewHelper.IsTimelineView(viewInfo.View) ? viewInfo.TimelineView!.AppointmentTemplate : viewInfo.MonthView!.AppointmentTemplate;
            var appointment = appViewInfo.Appointment;
            var isRTL = viewInfo!.IsRTLLayout;

            if (viewTemplate is DataTemplateSelector selector)
            {
                dataTemplateSelector = selector;
            }

            // A template selector is resolved for this appointment before the view is created. A
            // plain template is used directly.
            if (dataTemplateSelector != null)
            {
                viewTemplate = dataTemplateSelector.SelectTemplate(appointment, dragPopup);
                return SchedulerViewHelper.CreateTemplateView(viewTemplate, appointment, isRTL);
            }

            return SchedulerViewHelper.CreateTemplateView(viewTemplate, appointment, isRTL);
        }

        /// <summary>
        /// Starts the auto-scroll timer if conditions are met for automatic navigation during drag operations.
        /// </summary>
        private void StartTimer()
        {
            DragDropSettings? dragDropSettings = viewInfo?.DragDropSettings;
            if (dragDropSettings == null || ((!dragDropSettings.AllowNavigation && !dragDropSettings.AllowScroll) || !IsAppointmentDragging))
            {
                return;
            }

            if (scrollTimer == null)
            {
                // The timer is created with its default interval. The first tick then sets the
                // interval from the auto-scroll position.
                this.scrollTimer = new Timer();
            }

            // Elapsed is subscribed here and unsubscribed in StopTimer. Ticks keep coming until
            // StopTimer runs on drop.
            scrollTimer!.Elapsed += OnScrollTimerElapsed;
            scrollTimer!.Start();
        }

        /// <summary>
        /// Stops the auto-scroll timer and cleans up its resources.
        /// </summary>
        private void StopTimer()
        {
            if (scrollTimer == null)
            {
                return;
            }

            // The handler is detached before the timer is disposed, so that no further tick
            // reaches this instance.
            scrollTimer.Elapsed -= OnScrollTimerElapsed;
            scrollTimer.Stop();
            scrollTimer?.Dispose();
            scrollTimer = null;
        }

        /// <summary>
        /// Handles the auto-scroll timer elapsed event, performing automatic navigation during drag operations.
        /// </summary>
        /// <param name="sender">The timer that triggered the event.</param>
        /// <param name="e">The event arguments.</param>
        private async void OnScrollTimerElapsed(object? sender, ElapsedEventArgs e)
        {
            // Read once: a drop on the UI thread sets it to null while this tick runs.
            var timer = scrollTimer;
            if (dragPopup == null
                || viewInfo == null
                || appViewInfo == null
                || timer == null
                || !IsAppointmentDragging)
            {
                return;
            }

            AutoScrollPosition autoScrollPosition = viewInfo!.GetAutoScrollPosition(appViewInfo!, dragStartPoint, draggingPoint);
            if (viewInfo?.DragDropSettings == null)
            {
                return;
            }

            // Paging to new dates waits AutoNavigationDelay between ticks. Plain scrolling near an
            // edge repeats every 10 ms.
            timer.Interval = (autoScrollPosition == AutoScrollPosition.LeftSwipe || autoScrollPosition == AutoScrollPosition.RightSwipe)
                ? viewInfo!.DragDropSettings.AutoNavigationDelay.TotalMilliseconds : TimeSpan.FromMilliseconds(10).TotalMilliseconds;

            // The number of visible weeks is passed to the navigation checks along with the view,
            // the visible dates and the min/max bound.
            var n = SchedulerViewHelper.GetNumberOfVisibleWeeks(viewInfo!.MonthView!);
            if (autoScrollPosition == AutoScrollPosition.LeftSwipe)
            {
                if (viewInfo?.VisibleDates == null || viewInfo?.View == null)
                {
                    return;
                }

                // In right-to-left layouts the swipe direction is reversed: a left swipe moves to
                // the next dates, bounded by MaximumDateTime, and a right swipe moves to the
                // previous dates, bounded by MinimumDateTime.
                if ((viewInfo!.IsRTLLayout && !SchedulerViewHelper.IsValidNextDatesNavigation(viewInfo!.VisibleDates!, viewInfo!.View, n, viewInfo!.MaximumDateTime))
                    || (!viewInfo!.IsRTLLayout && !viewInfo!.IsRTLLayout && !SchedulerViewHelper.IsValidPreviousDatesNavigation(viewInfo!.VisibleDates!, viewInfo!.View, n, viewInfo!.MinimumDateTime)))
                {
                    return;
                }
            }

            if (autoScrollPosition == AutoScrollPosition.RightSwipe)
            {
                if (viewInfo?.VisibleDates == null || viewInfo?.View == null)
                {
                    return;
                }

                if ((viewInfo!.IsRTLLayout && !SchedulerViewHelper.IsValidPreviousDatesNavigation(viewInfo!.VisibleDates!, viewInfo!.View, n, viewInfo!.MinimumDateTime))
                    || (!viewInfo!.IsRTLLayout && !SchedulerViewHelper.IsValidNextDatesNavigation(viewInfo!.VisibleDates!, viewInfo!.View, n, viewInfo!.MaximumDateTime)))
                {
                    return;
                }
            }

            // With no edge position there is nothing to scroll, and the next tick checks again.
            if (autoScrollPosition == AutoScrollPosition.None)
            {
                return;
            }

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the scroll update is
            // marshalled to the UI thread.
            // A drag ended while the tick was on its way (dropped, or cancelled) scrolls nothing.
            await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(() =>
            {
                if (IsAppointmentDragging)
                {
                    viewInfo?.UpdateScrollOnDrag(autoScrollPosition);
                }
            });
        }

        /// <summary>
        /// Calculates the end time for the appointment based on its duration and drop position.
        /// </summary>
        /// <param name="editingAppointment">The appointment being edited.</param>
        /// <param name="dropPosition">The position where the appointment is dropped.</param>
        /// <param name="droppingTime">The time where the appointment is dropped.</param>
        /// <param name="isAllDay">Indicates whether the appointment is an all-day appointment.</param>
        /// <returns>The calculated end time for the appointment.</returns>
        private DateTime GetAppointmentEndTime(SchedulerAppointment editingAppointment, Point dropPosition, DateTime droppingTime, bool isAllDay)
        {
            if (editingAppointment == null || viewInfo == null)
            {
                return default;
            }

            var duration = editingAppointment.EndTime - editingAppointment.StartTime;
            DateTime endTime = default;
            if (SchedulerViewHelper.IsVerticalTimeSlotView(viewInfo!.View))
            {
                // In day-type views, a timed drop gets a one-hour length if the appointment had
                // zero length, was all-day, or is spanned while spanned appointments are not
                // allowed in time slots. For example, an all-day appointment dropped on the 10:00
                // slot becomes 10:00–11:00. Any other appointment keeps its length, so 09:00–10:30
                // dropped at 14:00 becomes 14:00–15:30.
                duration = !isAllDay && (duration == TimeSpan.Zero || editingAppointment.IsAllDay || (editingAppointment.IsSpanned && !viewInfo!.DaysView!.AllowSpannedAppointmentsInTimeSlots)) ? new TimeSpan(1, 0, 0) : duration;
                endTime = droppingTime.Add(duration);
                if (!isAllDay && editingAppointment.IsSpanned && !viewInfo!.DaysView!.AllowSpannedAppointmentsInTimeSlots && dropPosition.Y > 0)
                {
                    endTime = droppingTime.AddHours(1);
                }
            }
            else
            {
                endTime = droppingTime.Add(duration);
            }

            return endTime;
        }

        /// <summary>
        /// Determines whether the dropping time falls within a special time region.
        /// </summary>
        /// <param name="appointment">The appointment being checked.</param>
        /// <param name="droppingTime">The time where the appointment is being dropped.</param>
        /// <returns>True if the dropping time is inside a time region; otherwise, false.</returns>
        bool IsSpecialTimeRegion(SchedulerAppointment appointment, DateTime droppingTime)
        {
            if (viewInfo == null)
            {
                return false;
            }

            var isTimeline = SchedulerViewHelper.IsTimelineView(viewInfo.View);
            // Only TimelineMonth sets the month flag for the region test. Month view does not.
            var isMonth = viewInfo.View == SchedulerView.TimelineMonth;
            // Regions are taken from the timeline settings in timeline views and from the days
            // view otherwise.
            var viewContent = !isTimeline ? (SchedulerTimeSlotView?)viewInfo.DaysView : viewInfo.TimelineView;
            var visibleTimeRegions = TimeRegionHelper.GetVisbleTimeRegions(viewContent, viewInfo.VisibleDates, viewInfo.FirstDayOfWeek, isTimeline);
            // The region test uses the appointment's full actual length from the drop time, so a
            // drop whose span crosses into a region is rejected even when the start is outside it.
            return TimeRegionHelper.IsDroppingInsideTimeRegion(visibleTimeRegions, droppingTime, droppingTime.Add(appointment.ActualEndTime - appointment.ActualStartTime), isMonth);
        }

        /// <summary>
        /// Calculates the width that needs to be subtracted from the drop position based on the current view type.
        /// </summary>
        /// <returns>The width to subtract from the X-coordinate in day-type views.</returns>
        double GetSubtractionWidth()
        {
            double subtractionWidth = 0;

            if (viewInfo == null)
            {
                return subtractionWidth;
            }

            // Day-type views subtract the time ruler width, which the appointments view's left
            // added to the points; with resources side by side the ruler is a view of its own,
            // not in the points, and nothing is subtracted. Month view subtracts nothing: its
            // appointments view hands the points on in its own space, the week-number column
            // already taken off, and no platform view adds it back. Timeline views subtract
            // nothing here.
            if (SchedulerViewHelper.IsVerticalTimeSlotView(viewInfo.View) && !SchedulerViewHelper.IsHorizontalResourceViewDesktop(viewInfo))
            {
                subtractionWidth = viewInfo!.DaysView!.TimeRulerWidth;
            }

            return subtractionWidth;
        }

        /// <summary>
        /// Determines whether the drag time indicator text can be shown for the dragged appointment.
        /// </summary>
        /// <param name="appViewInfo">The bounds of the dragged appointment.</param>
        /// <returns>True if the dragged appointment has moved past its start edge; otherwise, false.</returns>
        bool CanShowDragTextIndicator(Rect appViewInfo)
        {
            if (viewInfo == null || this.appViewInfo == null)
            {
                return false;
            }

            if (SchedulerViewHelper.IsVerticalTimeSlotView(viewInfo!.View))
            {
                // Day-type views test the vertical edge; all other views test the horizontal edge.
                // For example, a rect top of 40, grabbed at 60, with the dragging Y at 15 gives 15
                // - 20 = -5, so the label is hidden.
                return (draggingPoint.Y - (dragStartPoint.Y - appViewInfo.Top)) > 0;
            }

            return (draggingPoint.X - (dragStartPoint.X - appViewInfo.Left)) > 0;
        }

        #endregion
    }
}
