using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.Maui.Scheduler
{
    internal class ResourceHeaderLayout : SchedulerLayout, ITapGestureListener, IGestureListener, ILongPressGestureListener, IDoubleTapGestureListener, ITouchListener, IRightTapGestureListener
    {
        #region Fields

        /// <summary>
        /// Represents a hosting of vertical view header when viewing <see cref="VerticalMonthView"/> within a resource view.
        /// </summary>
        private VerticalMonthViewHeader? verticalMonthViewHeader;

        /// <summary>
        /// Specifies the top border view for the day view grid.
        /// </summary>
        /// <remarks>
        /// The dayViewTopBorder view is used to define the upper boundary of the day view grid, providing a clear visual 
        /// separation between the day view and the header or all-day section. This view is especially important when switching between 
        /// views such as day, week, work week, month, timeline month, and timeline view, ensuring consistent layout and proper 
        /// visual hierarchy across the scheduler interface.
        /// </remarks>
        private Line? dayViewTopBorder;

        /// <summary>
        /// Specifies the layout manager responsible for arranging appointments in the all-day region.
        /// </summary>
        private AllDayAppointmentsLayout? allDayAppointmentsLayout;

        /// <summary>
        /// Contains the list of visible all-day appointments currently displayed in the scheduler.
        /// </summary>
        private List<SchedulerAppointment>? allDayAppointments;

        /// <summary>
        /// Specifies the total height of the all-day region, including the header area when applicable.
        /// </summary>
        private double allDayLayoutHeight;

        /// <summary>
        /// Specifies the height of the view header, which includes space for weekday, date, and all-day region.
        /// </summary>
        /// <remarks>
        /// The view header area consists of the weekday, date, and the all-day region. When resource support is enabled in the scheduler, this 
        /// region is extended to accommodate an additional resource row.
        /// </remarks>
        private double viewHeaderHeight;

        /// <summary>
        /// Specifies the height of the horizontal resource header.
        /// </summary>
        /// <remarks>
        /// The horizontal resource view extends to the entire width of the scheduler, displaying resources within the range provided by 
        /// the <see cref="SchedulerResourceView.Resources"/> property in a horizontal layout. Users can apply combinations of <see cref="SchedulerView"/> types, 
        /// such as views with or without the all-day region, to customize the scheduler’s appearance and functionality.
        /// </remarks>
        private double horizontalResourceHeight;

        /// <summary>
        /// Represents the overall height of the resource header layout.
        /// This value is used to determine the combined height of all resource header elements.
        /// </summary>
        private double resourceHeaderLayoutHeight;

        /// <summary>
        /// Specifies the header displayed above the days view, showing weekday names and dates.
        /// </summary>
        private DayHeaderView? viewHeader;

        /// <summary>
        /// Specifies the view for custom day view headers used within resource views when the <see cref="DaysViewSettings.ViewHeaderTemplate"/> property is set.
        /// </summary>
        /// <remarks>
        /// The <see cref="DayViewViewHeaderTemplateView"/> represents a <see cref="DataTemplate"/> view for the view header that are displayed above 
        /// the resource layout. The view is essential for displaying custom day headers alongside resources, including default or horizontal resource types, 
        /// and manages interactions such as hover effects and displaying event details when the day view header element is tapped.
        /// </remarks>
        private DayViewViewHeaderTemplateView? dayViewViewHeaderTemplateView;

        /// <summary>
        /// Represents the collection of dates that are currently visible within the scheduler view.
        /// </summary>
        private List<DateTime>? visibleDates;

        /// <summary>
        /// Represents the collection of dates that are to be disabled within the scheduler view.
        /// </summary>
        private List<DateTime> disabledDates;

        /// <summary>
        /// Specifies the viewport width for rendering the view.
        /// </summary>
        private double viewPortWidth;

        /// <summary>
        /// Represents the information about the scheduler view.
        /// </summary>
        private ISchedulerViewInfo schedulerViewInfo;

        /// <summary>
        /// Specifies the header displayed above of the resource view. 
        /// </summary>
        /// <remarks>
        /// The <see cref="ResourceHeaderView"/> displays the resource header section in a scheduler view. This view is used when the 
        /// <see cref="SchedulerResourceView.HeaderTemplate"/> property is not set. Each <see cref="SchedulerResource"/> is represented by an image 
        /// and text below the resource view, allowing users to identify which resource the scheduler displays. This view is responsible for rendering resources, supporting horizontal 
        /// and vertical resource view types.
        /// </remarks>
        private ResourceHeaderView resourceView;

        /// <summary>
        /// Represents the mouse hover view within the <see cref="ResourceHeaderLayout"/>.
        /// </summary>
        private SchedulerMouseHoverView hoverView;

        /// <summary>
        /// Represents the point where a long press interaction occurred in the resource header layout.
        /// </summary>
        private Point longPressedPoint;

        /// <summary>
        /// Represents the layout template view within the <see cref="ResourceHeaderLayout"/>.
        /// </summary>
        private ResourceLayoutTemplateView? resourceLayoutTemplateView;

        /// <summary>
        /// Represents the timer used for detecting long press interactions in the resource header layout.
        /// </summary>
        private IDispatcherTimer? longPressTimer;

        /// <summary>
        /// Represents a value indicating whether an long pressed Hold event has been triggered.
        /// </summary>
        private bool isHoldingTriggered;

        /// <summary>
        /// Specifies the horizontal scroll offset for positioning resource elements.
        /// </summary>
        private double scrollXOffset;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceHeaderLayout"/> class, which represents the rendering layout for resource headers
        /// within the scheduler view. This constructor sets up the layout based on the provided scheduler information, scrolling behavior, and
        /// layout geometry, supporting both standard and custom header templates.
        /// </summary>
        /// <param name="schedulerViewInfo">Provides access to the current scheduler state, including view configuration, layout settings, and resource metadata.</param>
        /// <param name="scrollTo">Determines vertical scroll position based on resource index, useful for auto-scrolling to a specific resource.</param>
        public ResourceHeaderLayout(ISchedulerViewInfo schedulerViewInfo, IScrollYPosition scrollTo)
        {
            this.schedulerViewInfo = schedulerViewInfo;

            // Desktop horizontal resource views other than month build the all-day list and a top
            // border line here and create their resource header later through CreateResourceView;
            // every other case gets its resource header immediately.
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo) && this.schedulerViewInfo.View != SchedulerView.Month)
            {
                allDayAppointments = new List<SchedulerAppointment>();

                CreateHorizontalLine();
            }
            else
            {
                resourceView = new ResourceHeaderView(this.schedulerViewInfo, scrollTo, OnSemanticsNodeClick, true, null);
                Add(resourceView);
            }


            //Header tempalte for provide our default hover effect.
            if (schedulerViewInfo.ResourceView?.HeaderTemplate == null || SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo))
            {
                hoverView = new SchedulerMouseHoverView(schedulerViewInfo, null, 0, true);
                Add(hoverView);
                hoverView.InputTransparent = true;
                // Placing the hover view at the current child count keeps it above every child
                // added so far; it is input transparent, so taps still reach the views beneath it.
                hoverView.ZIndex = Children.Count;
                //If we use hover view means we need to handle touch operation for hover view. So, the hover view is not mouse based view if we using mouse means will shown default hover.
                this.AddTouchListener(this);
            }

            // We need to prevent the drag and drop when the touch interaction is started, it will calculate in touch event.
            this.AddGestureListener(this);

            // The 300 millisecond interval is the hold time after a touch press before it is
            // treated as a long press.
            longPressTimer = Dispatcher.CreateTimer();
            longPressTimer.Interval = TimeSpan.FromMilliseconds(300);
            longPressTimer.Tick += LongPressTimer_Tick;
        }

        #endregion

        #region Private Methods

        bool IGestureListener.IsRequiredSingleTapGestureRecognizerToFail => false;

        void ITapGestureListener.OnTap(TapEventArgs e)
        {
            // Once a hold has fired for this press, the tap that ends the same press must not
            // raise a second interaction.
            if (!isHoldingTriggered)
            {
                OnInteractionEvent(e.TapPoint, isTapped: true, e.TapCount);
            }

            isHoldingTriggered = false;
        }

        void IDoubleTapGestureListener.OnDoubleTap(TapEventArgs e)
        {
            // The long press timer will be called after 300 milliseconds, it will conflict with the double tap handler. So, while double tap timer started means we need to stop the long timer.
            StopLongPressTimer();
            OnInteractionEvent(e.TapPoint, isTapped: true, e.TapCount);
        }

        void ILongPressGestureListener.OnLongPress(LongPressEventArgs e)
        {
            // Marks the press as held so the following tap and right tap handlers ignore it.
            isHoldingTriggered = true;
            OnInteractionEvent(e.TouchPoint, isTapped: false, 1, false, true);
        }

        void IRightTapGestureListener.OnRightTap(RightTapEventArgs e)
        {
            if (!isHoldingTriggered)
            {
                // A tap count of 0 keeps the right tap out of the long press path in
                // OnInteractionEvent, so it never enables appointment dragging.
                OnInteractionEvent(e.TapPoint, isTapped: false, tapCount: 0, showContextMenu: true, isRightTapped: true);
            }

            isHoldingTriggered = false;
        }

        void ITouchListener.OnTouch(Syncfusion.Maui.Core.Internals.PointerEventArgs e)
        {
            // Cleared on every press, of any input, so a hold from an earlier press cannot
            // suppress taps of this new press.
            if (e.Action == PointerActions.Pressed)
            {
                isHoldingTriggered = false;
            }

            if (!schedulerViewInfo.CanHighlightView() || hoverView is null)
            {
                return;
            }

            // When we touch interaction entered on ResourceHeaderLayout we started the long press timer it used to prevent long press on appointment, while start the timer only for not end and canceled action.
            if (e.PointerDeviceType == PointerDeviceType.Touch)
            {
                // The timer runs only for touch input and only between press and release or
                // cancel; mouse input never starts it.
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

            // Touch hovered action
            if (e.Action == PointerActions.Entered)
            {
                // Children such as the all-day layout or template views can be added after
                // construction and take higher indexes, so the hover view is raised again on each
                // enter to stay on top.
                if (hoverView.ZIndex != Children.Count)
                {
                    hoverView.ZIndex = Children.Count;
                }

                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo))
                {
                    SchedulerResource selectedResource = ResourceViewHelper.GetSelectedHorizontalResourceView(schedulerViewInfo, e.TouchPoint.X, DesiredSize.Width);
                    // Hit testing needs both date lists; before a view header or all-day layout
                    // has supplied them, hover is ignored.
                    if (visibleDates == null || disabledDates == null)
                    {
                        return;
                    }

                    DateTime? viewHeaderHoverDate = SelectionHelper.GetDaysViewHoverDate(e.TouchPoint, visibleDates, schedulerViewInfo, Width);
                    if (viewHeaderHoverDate == null)
                    {
                        return;
                    }

                    if (SchedulerViewHelper.IsResourceType(schedulerViewInfo))
                    {
                        // In the resource type layout the resource row sits on top, so any point
                        // above its height belongs to the resource header.
                        bool checkViewHeaderHoverHeight = e.TouchPoint.Y < horizontalResourceHeight;

                        // A vertical month resource view has no horizontal resource row height, so
                        // the resource area is instead bounded by the total timeline resource
                        // height.
                        if (horizontalResourceHeight == 0 && !checkViewHeaderHoverHeight && SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(schedulerViewInfo))
                        {
                            // Date header should not visible any day cells. 
                            checkViewHeaderHoverHeight = e.TouchPoint.Y < ResourceViewHelper.GetTimelineResourceTotalHeight(schedulerViewInfo);
                        }

                        // Resource view hover action
                        if (e.TouchPoint.Y > 0 && checkViewHeaderHoverHeight && schedulerViewInfo.ResourceView?.HeaderTemplate == null)
                        {
                            hoverView?.UpdateMouseHover(dateTime: viewHeaderHoverDate, null, isMouseOverHeader: false, selectedAllDayRegion: null, resourceId: selectedResource?.Id, isResourceView: true, viewHeaderHeight);
                        }

                        // View header hover action
                        else if (viewHeaderHeight > 0 && e.TouchPoint.Y > horizontalResourceHeight && e.TouchPoint.Y < (horizontalResourceHeight + viewHeaderHeight))
                        {
                            UpdateDayViewHeaderMouseHover(e, selectedResource, viewHeaderHoverDate);
                        }

                        // AllDay hovered is handle in AllDayAppointment layout based on snaps need to show the region.
                        else
                        {
                            hoverView?.UpdateMouseHover(dateTime: null, null, false, null, null, false, 0.0);
                        }
                    }
                    else
                    {
                        //DayHeaderView Hovered action 
                        if (viewHeaderHeight > 0 && e.TouchPoint.Y > 0 && e.TouchPoint.Y < viewHeaderHeight)
                        {
                            UpdateDayViewHeaderMouseHover(e, selectedResource, viewHeaderHoverDate);
                        }

                        // Resource view hover action
                        else if (e.TouchPoint.Y > viewHeaderHeight && e.TouchPoint.Y < (horizontalResourceHeight + viewHeaderHeight) && schedulerViewInfo.ResourceView?.HeaderTemplate == null)
                        {
                            hoverView?.UpdateMouseHover(dateTime: viewHeaderHoverDate, null, isMouseOverHeader: false, selectedAllDayRegion: null, resourceId: selectedResource?.Id, isResourceView: true, viewHeaderHeight);
                        }

                        // AllDay hovered is handle in AllDayAppointment layout based on snaps need to show the region.
                        else
                        {
                            hoverView?.UpdateMouseHover(dateTime: null, null, false, null, null, false, 0.0);
                        }
                    }
                }
                else
                {
                    // Points at or above the top edge are ignored, which also avoids resolving a
                    // resource from a negative offset.
                    if (e.TouchPoint.Y > 0)
                    {
                        SchedulerResource? selectedResource = null;
                        if (ResourceViewHelper.CanShowResourceView(schedulerViewInfo))
                        {
                            selectedResource = ResourceViewHelper.GetSelectedResource(schedulerViewInfo, e.TouchPoint.Y, DesiredSize.Height);
                        }

                        hoverView?.UpdateMouseHover(dateTime: null, null, false, null, selectedResource?.Id, false, 0.0);
                    }
                }
            }
            else if (e.Action == PointerActions.Exited)
            {
                // Leaving the layout clears any hover highlight so none stays behind.
                hoverView?.UpdateMouseHover(dateTime: null, null, false, null, null, false, 0.0);
            }
        }

        /// <summary>
        /// Inserts the vertical month view header into the current layout at the appropriate position.
        /// </summary>
        /// <param name="verticalMonthViewHeader">Provides the header view for a <see cref="VerticalMonthView"/> 
        /// when displayed within a resource view, showing dates in a vertical layout.</param>
        internal void AddViewHeader(VerticalMonthViewHeader verticalMonthViewHeader)
        {
            this.verticalMonthViewHeader = verticalMonthViewHeader;
            // Index 1 keeps the month header just after the first child, below the hover view and
            // any later children in drawing order.
            Insert(1, this.verticalMonthViewHeader);
        }

        /// <summary>
        /// Removes the specified vertical month view header from the layout if it matches the currently tracked header.
        /// </summary>
        /// <param name="verticalMonthViewHeader">Specifies the header view to be removed.</param>
        internal void RemoveViewHeader(VerticalMonthViewHeader verticalMonthViewHeader)
        {
            // Only the header this layout is tracking is removed, so a stale caller cannot detach
            // a different header.
            if (this.verticalMonthViewHeader == verticalMonthViewHeader && Contains(this.verticalMonthViewHeader))
            {
                Remove(this.verticalMonthViewHeader);
                this.verticalMonthViewHeader = null;
            }
        }

        internal void InvalidateDrawView()
        {
            resourceView?.InvalidateDrawable();
        }

        internal void UpdateVisibleDatesChange(List<DateTime> visibleDates)
        {
            allDayAppointmentsLayout?.UpdateVisibleDatesChange(visibleDates);
            resourceView?.UpdateVisibleDatesChange(visibleDates);
            resourceLayoutTemplateView?.UpdateVisibleDatesChange(visibleDates);
            this.visibleDates = visibleDates;
        }

        /// <summary>
        /// Invalidates the semantics nodes for the resource header and day view header elements.
        /// </summary>
        /// <param name="isCurrentView">Indicates if current view only.</param>
        internal void UpdateSemanticsNodes(bool isCurrentView)
        {
            resourceView?.InvalidateSemanticsNode(isCurrentView);
            viewHeader?.InvalidateSemanticsNode(isCurrentView);
        }

        /// <summary>
        /// Enables appointment dragging within the all day appointment layout for drag and drop operations.
        /// Activates dragging functionality to allow users to move all day appointments within the scheduler.
        /// </summary>
        internal void EnableAppointmentDragging()
        {
            allDayAppointmentsLayout?.EnableAppointmentDragging();
        }

        /// <summary>
        /// Scrolls the scheduler view vertically with the specified offset.
        /// </summary>
        /// <param name="newOffset">Specifies the amount by which the schedule view should scroll vertically.</param>
        /// <param name="newXOffset">Specifies the amount by which the schedule resource view should scroll horizontally.</param>
        internal void SetScrollOffset(double newOffset, double newXOffset)
        {
            allDayAppointmentsLayout?.SetScrollOffset(newOffset, newXOffset);
        }

        /// <summary>
        /// Updates the all day appointment layout height when with animation offset.
        /// </summary>
        /// <param name="animationOffset">Specifies the animation offset.</param>
        /// <param name="isExpandedView">Specifies whether the view is in expanded state or not.</param>
        internal void UpdateAllDayLayoutHeight(double animationOffset, bool isExpandedView)
        {
            allDayAppointmentsLayout?.UpdateAllDayLayoutHeight(animationOffset, isExpandedView);
        }

        internal void OnSlotSemanticsNodeClick(Point tapPoint, bool isRTL)
        {
            allDayAppointmentsLayout?.OnSlotSemanticsNodeClick(tapPoint, isRTL);
        }

        /// <summary>
        /// Gets the day view header height for single number of days view only.
        /// </summary>
        /// <param name="dayViewHeaderHeight">Specifies the day view header height</param>
        /// <returns>return the single number of days view header height.</returns>
        internal double GetSingleDayViewHeaderHeight(double dayViewHeaderHeight)
        {
            return SchedulerViewHelper.IsSingleNumberOfDay(schedulerViewInfo.View, schedulerViewInfo.DaysView.NumberOfVisibleDays) && allDayAppointmentsLayout != null
                   && allDayAppointmentsLayout.IsExpandable() ? dayViewHeaderHeight - (schedulerViewInfo.DaysView.AllDayAppointmentHeight + 1)
                   : dayViewHeaderHeight;
        }

        /// <summary>
        /// Gets height calculated for all-day region.
        /// </summary>
        /// <param name="viewHeaderHeight">Specifies the height of the day view header excluding all-day region height for work week view in mobile platform.</param>
        /// <returns>Returns the height calculated for all-day region.</returns>
        internal double GetAllDayLayoutHeight(double viewHeaderHeight)
        {
            // Without an all-day layout the passed height is returned unchanged.
            return allDayAppointmentsLayout != null ? allDayAppointmentsLayout.GetAllDayLayoutHeight(viewHeaderHeight) : viewHeaderHeight;
        }

        /// <summary>
        /// Invalidates all day appointments draw.
        /// </summary>
        internal void InvalidateAllDayAppointmentsDraw()
        {
            allDayAppointmentsLayout?.InvalidateAllDayAppointmentsDraw();
        }

        /// <summary>
        /// Update view header height.
        /// </summary>
        internal void UpdateViewHeaderHeight()
        {
            allDayAppointmentsLayout?.UpdateViewHeaderHeight();
        }

        /// <summary>
        /// Update isExpanded.
        /// </summary>
        internal void UpdateIsExpanded()
        {
            allDayAppointmentsLayout?.UpdateIsExpanded();
        }

        internal void ClearAppointmentSelection()
        {
            allDayAppointmentsLayout?.ClearAppointmentSelection();
        }

        internal bool UpdateAppointmentSelection(SchedulerAppointment appointment, SchedulerResource? selectedResource = null)
        {
            // A missing all-day layout counts as no selection made.
            return allDayAppointmentsLayout?.UpdateAppointmentSelection(appointment, selectedResource) == true;
        }

        internal bool IsExpaned()
        {
            return allDayAppointmentsLayout?.IsExpaned() == true;
        }

        internal bool IsExpandable()
        {
            return allDayAppointmentsLayout?.IsExpandable() == true;
        }

        /// <summary>
        /// Update the visible appointments collection.
        /// </summary>
        /// <param name="visibleAppointments">The visible appointments.</param>
        internal void UpdateVisibleAppointments(List<SchedulerAppointment> visibleAppointments)
        {
            allDayAppointmentsLayout?.UpdateVisibleAppointments(visibleAppointments);
        }

        /// <summary>
        /// Creates a <see cref="DayHeaderView"/>.
        /// </summary>
        /// <param name="viewHeaderInfo">Specifies the information about scheduler view header.</param>
        /// <param name="visibleDates">Specifies the visible dates.</param>
        /// <param name="disabledDates">The disabled dates.</param>
        /// <param name="semanticsNodeClick">Specifies the action to be performed when semantics node(Day header cell) is clicked.</param>
        internal void CreateViewHeader(ISchedulerViewInfo viewHeaderInfo, List<DateTime> visibleDates, List<DateTime> disabledDates, Action<SemanticsNode> semanticsNodeClick, bool isCurrentView)
        {
            // The header is created once; later date changes go through the update methods rather
            // than a new header.
            if (viewHeader == null)
            {
                viewHeader = new DayHeaderView(viewHeaderInfo, visibleDates, disabledDates, semanticsNodeClick, isCurrentView);
                Add(viewHeader);
                this.visibleDates = visibleDates;
                this.disabledDates = disabledDates;
            }
        }

        /// <summary>
        /// Creates a <see cref="ResourceHeaderView"/> when it is not created yet.
        /// </summary>
        internal void CreateResourceView(ISchedulerViewInfo viewHeaderInfo, IScrollYPosition scrollTo, Action<SemanticsNode, bool> semanticsNodeClick, List<DateTime> visibleDates, bool isCurrentView)
        {
            // Creation is skipped when the constructor has already made a resource header for
            // non-desktop or month layouts.
            if (resourceView == null)
            {
                resourceView = new ResourceHeaderView(schedulerViewInfo, scrollTo, OnSemanticsNodeClick, isCurrentView, visibleDates);
                Add(resourceView);
            }
        }

        /// <summary>
        /// Update the over disabled dates collection.
        /// </summary>
        /// <param name="disabledDates">The disabled dates.</param>
        internal void UpdateDisabledDatesChange(List<DateTime> disabledDates)
        {
            viewHeader?.UpdateDisabledDatesChange(disabledDates);
            allDayAppointmentsLayout?.UpdateDisabledDatesChange(disabledDates);
            this.disabledDates = disabledDates;
        }

        internal void UpdateTodayTimer()
        {
            viewHeader?.UpdateTodayTimer();
        }

        /// <summary>
        /// Invalidates measure and arrange the resource.
        /// </summary>
        internal void UpdateResourceHeaderLayout()
        {
            InvalidateMeasure();
            resourceView?.InvalidateDrawable();
        }

        /// <summary>
        /// Update  view header visible dates for re-draw texts.
        /// </summary>
        internal void UpdateViewHeaderVisiblesDates(List<DateTime> visibleDates, bool isCurrentView)
        {
            viewHeader?.UpdateVisibleDates(visibleDates, isCurrentView);
            dayViewViewHeaderTemplateView?.UpdateVisibleDates(visibleDates);
        }

        /// <summary>
        /// Update hover  view visible dates for re-draw texts. 
        /// </summary>
        internal void UpdateHoverViewVisiblesDates(List<DateTime> visibleDates)
        {
            hoverView?.UpdateVisibleDates(visibleDates);
        }

        internal void UpdateViewHeaderDrawableView()
        {
            viewHeader?.InvalidateDrawable();
        }

        internal void UpdateViewHeaderLayout()
        {
            viewHeader?.InvalidateTemplateMeasure();
            dayViewViewHeaderTemplateView?.InvalidateTemplateMeasure();
        }

        internal void RemoveViewHeaderHandler()
        {
            if (viewHeader != null)
            {
                viewHeader?.RemoveViewHeaderTemplateHandler();
                Remove(viewHeader);
                // The platform handler is disconnected only when one was created, after the view
                // has left the children so it is not drawn again.
                if (viewHeader?.Handler != null && viewHeader.Handler.PlatformView != null)
                {
                    viewHeader.Handler.DisconnectHandler();
                }
                viewHeader = null;
            }

            // The template header is removed together with the default header so the two are never
            // left out of step.
            RemoveViewHeaderTemplateViewHandler();
        }

        internal void UpdateViewPortWidth(double width)
        {
            viewPortWidth = width;
            if (allDayAppointmentsLayout != null)
            {
                allDayAppointmentsLayout.UpdateViewPortWidth(width);
            }

            // A new viewport width changes the measured width of the virtualized children, so
            // measure has to run again.
            InvalidateMeasure();
        }

        /// <summary>
        /// These heights drive both arrangement and hit testing; interaction bands are computed
        /// from them, so they must be set before taps can be resolved correctly.
        /// </summary>
        internal void UpdateResourceViewGridHeight(double allDayLayoutHeight, double viewHeaderHeight, double horizontalResourceHeight, double resourceHeaderLayoutHeight)
        {
            this.allDayLayoutHeight = allDayLayoutHeight;
            this.viewHeaderHeight = viewHeaderHeight;
            this.horizontalResourceHeight = horizontalResourceHeight;
            this.resourceHeaderLayoutHeight = resourceHeaderLayoutHeight;
        }

        internal void UpdateMonthResourceGridHeight(double viewHeaderHeight, double horizontalResourceHeight, double resourceHeaderLayoutHeight)
        {
            this.viewHeaderHeight = viewHeaderHeight;
            this.horizontalResourceHeight = horizontalResourceHeight;
            this.resourceHeaderLayoutHeight = resourceHeaderLayoutHeight;
        }

        internal void InvalidateLayoutMeasure(bool isCollectionChanged)
        {
            resourceView?.InvalidateViewMeasure(isCollectionChanged);
            resourceLayoutTemplateView?.InvalidateViewMeasure(isCollectionChanged);
            InvalidateMeasure();
        }

        internal void InvalidateResourceHeaderLayout()
        {
            resourceView?.InvalidateViewMeasure(true);
            resourceLayoutTemplateView?.InvalidateViewMeasure(true);
        }

        internal void CreateAllDayAppointmentLayout(
            List<SchedulerAppointment> visibleAppointments,
            List<DateTime> visibleDates,
            double timeRulerWidth,
            IDaysViewInteraction dayViewInteraction,
            List<DateTime> disabledDates,
            Action<SemanticsNode, bool> semanticsNodeClick)
        {
            allDayAppointmentsLayout = new AllDayAppointmentsLayout(visibleAppointments, visibleDates, schedulerViewInfo, timeRulerWidth, dayViewInteraction, disabledDates, semanticsNodeClick);
            Add(allDayAppointmentsLayout);
            this.visibleDates = visibleDates;
            this.disabledDates = disabledDates;
        }

        internal void UpdateMonthVisibleDate(List<DateTime> visibleDates, List<DateTime> disabledDates)
        {
            this.visibleDates = visibleDates;
            this.disabledDates = disabledDates;
        }

        internal void UpdateScrollOffset(double hOffset)
        {
            scrollXOffset = hOffset;
            resourceView?.UpdateScrollOffset(hOffset);
            viewHeader?.UpdateScrollOffset(hOffset);
            allDayAppointmentsLayout?.UpdateScrollOffset(hOffset);
            hoverView?.UpdateScrollOffset(hOffset);
        }

        internal void UpdateTotalDayViewWidth(double width)
        {
            resourceView?.UpdateTotalDayViewWidth(width);
            allDayAppointmentsLayout?.UpdateTotalDayViewWidth(width);
            viewHeader?.UpdateTotalDayViewWidth(width);
            hoverView?.UpdateTotalDayViewWidth(width);
        }

        internal void InvalidateLayoutDrawable()
        {
            resourceView?.InvalidateDrawable();
            viewHeader?.InvalidateDrawable();
            allDayAppointmentsLayout?.InvalidateLayoutDrawable();
            hoverView?.InvalidateDrawable();
        }

        internal void InvalidateArrange()
        {
            // Reuses the arrange geometry to update absolute layout bounds for children without a
            // full arrange pass.
            CalculateArrangeRectPosition(new Rect(0, 0, Width, Height), out var resourceYPos, out var viewHeaderYPos, out var allDayYPosition, out var dayViewTopBorderYPos, out var realXPosition, out var childWidth, out _);
            foreach (var child in this.Children)
            {
                if (child == viewHeader)
                {
                    AbsoluteLayout.SetLayoutBounds(viewHeader, new Rect(realXPosition, viewHeaderYPos, childWidth, viewHeaderHeight));
                }
                else if (child == resourceView)
                {
                    AbsoluteLayout.SetLayoutBounds(resourceView, new Rect(realXPosition, resourceYPos, childWidth, horizontalResourceHeight));
                }
                else if (child == dayViewTopBorder)
                {
                    // The line is drawn horizontally from 0 to the child width at the top of its 1
                    // pixel high box.
                    dayViewTopBorder.X1 = 0;
                    dayViewTopBorder.X2 = childWidth;
                    dayViewTopBorder.Y1 = 0;
                    dayViewTopBorder.Y2 = 0;
                    AbsoluteLayout.SetLayoutBounds(dayViewTopBorder, new Rect(realXPosition, dayViewTopBorderYPos, childWidth, 1));
                }
                else if (child == hoverView)
                {
                    // The hover view covers the resource row and the day header but stops where
                    // the all-day region begins.
                    AbsoluteLayout.SetLayoutBounds(hoverView, new Rect(realXPosition, 0, childWidth, allDayYPosition));
                }
            }

            allDayAppointmentsLayout?.InvalidateArrange();
        }

        internal void AddAppointmentResizeView(AppointmentResizeView appointmentResizeView, AppointmentResizeRectangle appointmentResizeRectangle)
        {
            allDayAppointmentsLayout?.AddAppointmentResizeView(appointmentResizeView, appointmentResizeRectangle);
        }

        internal void RemoveAppointmentResizeView()
        {
            allDayAppointmentsLayout?.RemoveAppointmentResizeView();
        }

        /// <summary>
        /// Defines the position of child elements within the resource header layout container and returns the actual bounds for each child element. 
        /// This method is responsible for arranging views like day view headers (weekday, date), all-day region, and resource views based on the 
        /// scheduler's configuration.
        /// </summary>
        /// <param name="bounds">Specifies the location(x and y) and  size (width and height) of this view that defines its arrange area.</param>
        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            // Non-desktop layouts stack resources in the full timeline resource height, which
            // every child fills.
            double height = ResourceViewHelper.GetTimelineResourceTotalHeight(schedulerViewInfo);

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo))
            {
                // This local height is used only for the vertical month header; the other children
                // use the stored view header height.
                var viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(schedulerViewInfo.View, schedulerViewInfo.MonthView.ViewHeaderSettings.Height);
                CalculateArrangeRectPosition(bounds, out var resourceYPos, out var viewHeaderYPos, out var allDayYPosition, out var dayViewTopBorderYPos, out var realXPosition, out var childWidth, out _);

                foreach (var child in this.Children)
                {
                    if (child == viewHeader)
                    {
                        child.Arrange(new Rect(realXPosition, viewHeaderYPos, childWidth, this.viewHeaderHeight));
                    }
                    else if (child == allDayAppointmentsLayout)
                    {
                        // The all-day layout spans the full bounds width from 0 rather than the
                        // virtualized window, since it handles its own scroll offset.
                        child.Arrange(new Rect(0, allDayYPosition, bounds.Width, allDayLayoutHeight));
                    }
                    else if (child == dayViewTopBorder)
                    {
                        dayViewTopBorder.X1 = 0;
                        dayViewTopBorder.X2 = childWidth;
                        dayViewTopBorder.Y1 = 0;
                        dayViewTopBorder.Y2 = 0;
                        child.Arrange(new Rect(realXPosition, dayViewTopBorderYPos, childWidth, 1));
                    }
                    else if (child == resourceView)
                    {
                        if (schedulerViewInfo.View == SchedulerView.Month)
                        {
                            child.Arrange(new Rect(realXPosition, 0, childWidth, height));
                        }
                        else
                        {
                            child.Arrange(new Rect(realXPosition, resourceYPos, childWidth, horizontalResourceHeight));
                        }
                    }
                    else if (child is VerticalMonthViewHeader)
                    {
                        child.Arrange(new Rect(realXPosition, height, childWidth, viewHeaderHeight));
                    }
                    else if (child == resourceLayoutTemplateView)
                    {
                        child.Arrange(new Rect(0, resourceYPos, bounds.Width, this.horizontalResourceHeight));
                    }
                    else if (child == dayViewViewHeaderTemplateView)
                    {
                        child.Arrange(new Rect(0, viewHeaderYPos, bounds.Width, this.viewHeaderHeight));
                    }
                    else if (child == hoverView)
                    {
                        // A zero all-day position means both header heights are 0; the hover view
                        // is then only arranged for vertical month resource views, over the whole
                        // resource height.
                        if (allDayYPosition == 0)
                        {
                            if (SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(this.schedulerViewInfo))
                            {
                                child.Arrange(new Rect(realXPosition, 0, childWidth, ResourceViewHelper.GetTimelineResourceTotalHeight(this.schedulerViewInfo)));
                            }
                        }
                        else
                        {
                            child.Arrange(new Rect(realXPosition, 0, childWidth, allDayYPosition));
                        }
                    }
                    else
                    {
                        // Any other child is placed in the resource row band.
                        child.Arrange(new Rect(realXPosition, resourceYPos, childWidth, horizontalResourceHeight));
                    }
                }
            }
            else
            {
                foreach (var child in this.Children)
                {
                    child.Arrange(new Rect(0, 0, bounds.Width, height));
                }
            }

            return new Size(bounds.Width, bounds.Height);
        }

        /// <summary>
        /// Calculates the position and width of child elements based on the scheduler view's layout requirements and virtualization state.
        /// </summary>
        /// <param name="bounds">Specifies the bounds rectangle that defines the total width available for positioning the child elements.</param>
        /// <param name="resourceYPosition">Specifies the Y position of the resource view.</param>
        /// <param name="viewHeaderYPosition">Specifies the Y position of the view header.</param>
        /// <param name="allDayYPosition">Specifies the Y position of the all day grid.</param>
        /// <param name="dayViewTopBorderYPosition">Specifies the Y position of the day view top border.</param>
        /// <param name="realXPosition">Specifies the calculated real X position.</param>
        /// <param name="childWidth">Specifies the width of the child element to be arranged.</param>
        /// <param name="width">Specifies the width of whole view.</param>
        internal void CalculateArrangeRectPosition(Rect bounds,
            out double resourceYPosition,
            out double viewHeaderYPosition,
            out double allDayYPosition,
            out double dayViewTopBorderYPosition,
            out double realXPosition,
            out double childWidth,
            out double width)
        {
            width = bounds.Width;
            childWidth = schedulerViewInfo.IsVirtualizationNeeded ? SchedulerViewHelper.GetViewPortWidth(viewPortWidth) : width;
            // With virtualization the children are a window of viewport width starting one third
            // of a viewport before the scroll offset, clamped at 0; for example a scroll of 900
            // and width 600 gives 700, while a scroll of 100 gives 0.
            realXPosition = schedulerViewInfo.IsVirtualizationNeeded ? (scrollXOffset - (childWidth / 3)) > 0 ? scrollXOffset - (childWidth / 3) : 0 : 0;
            // Resource type layouts place the resource row above the day header; otherwise the day
            // header comes first and the resource row below it.
            if (SchedulerViewHelper.IsResourceType(schedulerViewInfo))
            {
                resourceYPosition = 0;
                viewHeaderYPosition = horizontalResourceHeight;

                //Reduces the placing of the view to draw fill.
                dayViewTopBorderYPosition = horizontalResourceHeight - 1;
            }
            else
            {
                viewHeaderYPosition = 0;
                resourceYPosition = viewHeaderHeight;

                //Reduces the placing of the view to draw fill.
                dayViewTopBorderYPosition = viewHeaderHeight - 1;
            }

            // The all-day region always starts below both header bands; for example a 40 resource
            // row and 60 day header put it at 100.
            allDayYPosition = horizontalResourceHeight + viewHeaderHeight;
        }

        /// <summary>
        /// Measures the layout of the resource header view including its child headers. 
        /// Calculates widths and heights.
        /// </summary>
        /// <param name="widthConstraint">The width constraint to determine the width of resource header layouts.</param>
        /// <param name="heightConstraint">The height constraint.</param>
        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            // An infinite width constraint is measured as 0 rather than passed on.
            var width = double.IsFinite(widthConstraint) ? widthConstraint : 0;
            var height = ResourceViewHelper.GetTimelineResourceTotalHeight(schedulerViewInfo);
            var viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(schedulerViewInfo.View, schedulerViewInfo.MonthView.ViewHeaderSettings.Height);
            var isHorizontalResourceDesktop = SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo);

            if (isHorizontalResourceDesktop && schedulerViewInfo.View != SchedulerView.Month || SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(schedulerViewInfo))
            {
                // Desktop horizontal resource views and vertical month resource views measure to
                // the computed resource viewport width instead of the constraint.
                width = SchedulerViewHelper.HorizontalResourceViewDesktopViewPortWidth(schedulerViewInfo, viewPortWidth);
                height = SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(schedulerViewInfo) ? height : resourceHeaderLayoutHeight;
            }

            var realWidth = width;
            // Virtualized children are measured to the viewport window while the total day view
            // width is passed on so they can offset their drawing.
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo) && schedulerViewInfo.IsVirtualizationNeeded)
            {
                realWidth = SchedulerViewHelper.GetViewPortWidth(viewPortWidth);
                UpdateTotalDayViewWidth(width);

                // We need to add the resource layout template view and dayview header template view to reference only the horizontal resource view
                if (schedulerViewInfo.ResourceView.HeaderTemplate != null && resourceLayoutTemplateView == null && resourceView != null)
                {
                    resourceView.RemoveHandlers();
                    resourceLayoutTemplateView = new ResourceLayoutTemplateView(schedulerViewInfo, visibleDates!);
                    // Template views are inserted at the index of the default view they replace,
                    // taking its place in drawing order beneath later children such as the hover
                    // view.
                    Insert(Children.IndexOf(resourceView), resourceLayoutTemplateView);
                }

                if (schedulerViewInfo.DaysView.ViewHeaderTemplate != null && dayViewViewHeaderTemplateView == null && viewHeader != null)
                {
                    viewHeader.RemoveViewHeaderTemplateHandler();
                    dayViewViewHeaderTemplateView = new DayViewViewHeaderTemplateView(schedulerViewInfo, visibleDates!);
                    Insert(Children.IndexOf(viewHeader), dayViewViewHeaderTemplateView);
                }
            }
            else
            {
                // Without virtualization the default views host the templates themselves, so any
                // separate template view is removed first and the default view switched back to
                // its own template content.
                if (schedulerViewInfo.ResourceView.HeaderTemplate != null)
                {
                    if (resourceLayoutTemplateView != null)
                    {
                        RemoveHandlerResourceViewTemplateViews();
                        resourceView?.UpdateResourceTemplateView();
                    }

                    resourceView?.UpdateIntialResourceTemplateView();
                }

                if (schedulerViewInfo.DaysView.ViewHeaderTemplate != null)
                {
                    if (dayViewViewHeaderTemplateView != null)
                    {
                        RemoveViewHeaderTemplateViewHandler();
                        viewHeader?.UpdateDayHeaderTemplateView();
                    }
                    viewHeader?.UpdateIntialDayHeaderTemplateView();
                }
            }
            foreach (var item in this.Children)
            {
                if (isHorizontalResourceDesktop)
                {
                    if (item == resourceView)
                    {
                        if (schedulerViewInfo.View == SchedulerView.Month)
                        {
                            resourceView.Measure(realWidth, height);
                        }
                        else
                        {
                            resourceView.Measure(realWidth, this.horizontalResourceHeight);
                        }
                    }
                    else if (item == verticalMonthViewHeader)
                    {
                        verticalMonthViewHeader.Measure(realWidth, viewHeaderHeight);
                    }
                    else if (item == resourceLayoutTemplateView)
                    {
                        resourceLayoutTemplateView.Measure(width, this.horizontalResourceHeight);
                    }
                    else if (item == viewHeader)
                    {
                        viewHeader.Measure(realWidth, this.viewHeaderHeight);
                    }
                    else if (item == dayViewViewHeaderTemplateView)
                    {
                        dayViewViewHeaderTemplateView.Measure(width, this.viewHeaderHeight);
                    }
                    else if (item == allDayAppointmentsLayout)
                    {
                        allDayAppointmentsLayout.Measure(width, allDayLayoutHeight);
                    }
                    else if (item == dayViewTopBorder)
                    {
                        dayViewTopBorder.Measure(realWidth, 1);
                    }
                    else
                    {
                        // When both header bands are 0, the hover view is measured only for
                        // vertical month resource views, matching how it is arranged.
                        if (horizontalResourceHeight == 0 && this.viewHeaderHeight == 0)
                        {
                            if (SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(schedulerViewInfo))
                            {
                                hoverView?.Measure(realWidth, ResourceViewHelper.GetTimelineResourceTotalHeight(schedulerViewInfo));
                            }
                        }
                        else
                        {
                            hoverView?.Measure(realWidth, this.horizontalResourceHeight + this.viewHeaderHeight);
                        }
                    }
                }
                else
                {
                    // Outside desktop horizontal resource layouts every child gets the same width
                    // and height.
                    item.Measure(width, height);
                }
            }

            this.DesiredSize = new Size(width, height);

            return this.DesiredSize;
        }

        /// <summary>
        /// Creates a layout manager specifically for the resource header layout.
        /// </summary>
        /// <returns>Returns a layout manager for the resource header layout.</returns>
        protected override ILayoutManager CreateLayoutManager()
        {
            return new SchedulerLayoutManager(this);
        }

        // Creates the day view top border
        private void CreateHorizontalLine()
        {
            dayViewTopBorder = new Line()
            {
                StrokeThickness = 1,
                Stroke = schedulerViewInfo.CellBorderBrush,
            };
            dayViewTopBorder.HeightRequest = 1;
            Add(dayViewTopBorder);
        }

        // Onclick handling in Semantics node
        private void OnSemanticsNodeClick(SemanticsNode node)
        {
            #region To Improve Accessibility
            // The point is moved one unit inside the node bounds so the band comparisons, which
            // exclude their edges, resolve it to the node's own element.
            var tapPoint = new Point(node.Bounds.Left + 1, node.Bounds.Top + 1);
            OnInteractionEvent(tapPoint);
            #endregion
        }

        private void OnInteractionEvent(Point interactionPoint, bool isTapped = true, int tapCount = 1, bool isRightTapped = false, bool showContextMenu = false)
        {
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo))
            {
                // Without both date lists no header date can be resolved, so the interaction is
                // dropped.
                if (visibleDates == null || disabledDates == null)
                {
                    return;
                }

                SchedulerResource selectedResource = ResourceViewHelper.GetSelectedHorizontalResourceView(schedulerViewInfo, interactionPoint.X, DesiredSize.Width);
                DateTime? viewHeaderHoverDate = SelectionHelper.GetDaysViewHoverDate(interactionPoint, visibleDates, schedulerViewInfo, Width);

                if (SchedulerViewHelper.IsResourceType(schedulerViewInfo))
                {
                    if (interactionPoint.Y > 0 && interactionPoint.Y < horizontalResourceHeight)
                    {
                        schedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped: isTapped, tapCount: tapCount, null, SchedulerElement.ResourceHeader, null, false, selectedResource, isRightTapped: isRightTapped);
                    }
                    else if (viewHeaderHeight > 0 && (interactionPoint.Y > horizontalResourceHeight && interactionPoint.Y < (horizontalResourceHeight + viewHeaderHeight)))
                    {
                        if (viewHeaderHoverDate == null)
                        {
                            return;
                        }

                        // Disabled dates and dates outside the minimum and maximum range raise no
                        // view header event.
                        if (!SelectionHelper.CanSelectViewHeader(viewHeaderHoverDate.Value, disabledDates, schedulerViewInfo.MinimumDateTime, schedulerViewInfo.MaximumDateTime, schedulerViewInfo.View))
                        {
                            // Do not select InActive viewheaderhover;
                            return;
                        }

                        schedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped: isTapped, tapCount: tapCount, viewHeaderHoverDate, SchedulerElement.ViewHeader, null, false, selectedResource, isRightTapped: isRightTapped);
                    }
                    else if (allDayLayoutHeight > 0 && ((interactionPoint.Y > horizontalResourceHeight + viewHeaderHeight) && (interactionPoint.Y < (horizontalResourceHeight + viewHeaderHeight) + allDayLayoutHeight)))
                    {
                        // The point is shifted into the all-day layout's own coordinates by
                        // removing the heights of the two header bands above it.
                        allDayAppointmentsLayout?.OnTapGestureAction(new Point(interactionPoint.X, interactionPoint.Y - (horizontalResourceHeight + viewHeaderHeight)), isTapped, tapCount, schedulerViewInfo.IsRTLLayout, selectedResource, isRightTapped, showContextMenu);
                    }
                    // A long press, which arrives as not tapped with a count of 1, enables
                    // dragging of all-day appointments; right taps pass a count of 0 and do not.
                    if (!isTapped && tapCount == 1)
                    {
                        allDayAppointmentsLayout?.EnableAppointmentDragging();
                    }
                }
                else
                {
                    if (viewHeaderHeight > 0 && interactionPoint.Y > 0 && interactionPoint.Y < viewHeaderHeight)
                    {
                        if (viewHeaderHoverDate == null)
                        {
                            return;
                        }

                        if (!SelectionHelper.CanSelectViewHeader(viewHeaderHoverDate.Value, disabledDates, schedulerViewInfo.MinimumDateTime, schedulerViewInfo.MaximumDateTime, schedulerViewInfo.View))
                        {
                            // Do not select when day head disabled
                            return;
                        }

                        schedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped: isTapped, tapCount: tapCount, viewHeaderHoverDate, SchedulerElement.ViewHeader, null, false, null, isRightTapped: isRightTapped);
                    }
                    else if (interactionPoint.Y > viewHeaderHeight && interactionPoint.Y < (horizontalResourceHeight + viewHeaderHeight))
                    {
                        // A resource header tap here also carries the date under the point, so it
                        // is ignored when no date is found.
                        if (viewHeaderHoverDate == null)
                        {
                            return;
                        }

                        schedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped: isTapped, tapCount: tapCount, viewHeaderHoverDate, SchedulerElement.ResourceHeader, null, false, selectedResource, isRightTapped: isRightTapped);
                    }
                    else if (allDayLayoutHeight > 0 && ((interactionPoint.Y > horizontalResourceHeight + viewHeaderHeight) && (interactionPoint.Y < (horizontalResourceHeight + viewHeaderHeight) + allDayLayoutHeight)))
                    {
                        allDayAppointmentsLayout?.OnTapGestureAction(new Point(interactionPoint.X, interactionPoint.Y - (horizontalResourceHeight + viewHeaderHeight)), isTapped, tapCount, schedulerViewInfo.IsRTLLayout, selectedResource, isRightTapped, showContextMenu);
                    }

                    if (!isTapped && tapCount == 1)
                    {
                        allDayAppointmentsLayout?.EnableAppointmentDragging();
                    }
                }
            }
            else if (!SchedulerViewHelper.IsHorizontalResourceViewMobile(schedulerViewInfo))
            {
                if (interactionPoint.Y > 0)
                {
                    SchedulerResource? selectedResource = ResourceViewHelper.GetSelectedResource(schedulerViewInfo, interactionPoint.Y, DesiredSize.Height);
                    schedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped: isTapped, tapCount: tapCount, null, SchedulerElement.ResourceHeader, null, false, selectedResource, isRightTapped: isRightTapped);
                }
            }
        }

        private void UpdateDayViewHeaderMouseHover(Syncfusion.Maui.Core.Internals.PointerEventArgs e, SchedulerResource? selectedResource, DateTime? dateTime)
        {
            // View header hover is shown only when highlighting and view navigation allow it;
            // otherwise any hover is cleared.
            if (SelectionHelper.IsViewHeaderMouseHover(schedulerViewInfo.CanHighlightView, schedulerViewInfo.AllowViewNavigation, schedulerViewInfo.AllowedViews, schedulerViewInfo.View))
            {
                if (viewHeader == null || hoverView == null || disabledDates == null || dateTime == null)
                {
                    return;
                }

                if (!SelectionHelper.CanSelectTimeSlot(dateTime.Value, disabledDates, schedulerViewInfo.MinimumDateTime, schedulerViewInfo.MaximumDateTime, schedulerViewInfo.View, schedulerViewInfo.DaysView))
                {
                    // Do not select the disabled view header date.
                    hoverView.UpdateViewHeaderHover(-1, dateTime: null, resourceId: null, isResourceView: false, height: 0);
                }
                else
                {
                    var xPosition = e.TouchPoint.X;

                    // The x position is truncated to a whole number when passed as the hover
                    // index.
                    hoverView.UpdateViewHeaderHover((int)xPosition, dateTime: dateTime, resourceId: selectedResource?.Id, isResourceView: false, height: this.horizontalResourceHeight);
                }
            }
            else
            {
                hoverView?.UpdateMouseHover(dateTime: null, null, false, null, null, false, 0.0);
            }
        }

        private void LongPressTimer_Tick(object? sender, EventArgs e)
        {
            // Sets the hold flag before raising the event so the tap that ends the press is
            // ignored.
            isHoldingTriggered = true;
            OnInteractionEvent(longPressedPoint, isTapped: false);
            // Stopping on the first tick makes a hold fire only once per press.
            StopLongPressTimer();
        }

        private void StartLongPressTimer()
        {
            longPressTimer?.Start();
        }

        private void StopLongPressTimer()
        {
            longPressTimer?.Stop();
        }

        private void RemoveViewHeaderTemplateViewHandler()
        {
            if (dayViewViewHeaderTemplateView != null)
            {
                dayViewViewHeaderTemplateView?.RemoveViewHeaderTemplateHandler();
                Remove(dayViewViewHeaderTemplateView);
                if (dayViewViewHeaderTemplateView?.Handler != null && dayViewViewHeaderTemplateView.Handler.PlatformView != null)
                {
                    dayViewViewHeaderTemplateView.Handler.DisconnectHandler();
                }
                dayViewViewHeaderTemplateView = null;
            }
        }

        private void RemoveHandlerResourceViewTemplateViews()
        {
            if (resourceLayoutTemplateView != null)
            {
                resourceLayoutTemplateView.RemoveHandlers();
                Remove(resourceLayoutTemplateView);
                if (resourceLayoutTemplateView?.Handler != null)
                {
                    if (resourceLayoutTemplateView?.Handler.PlatformView != null)
                    {
                        resourceLayoutTemplateView?.Handler.DisconnectHandler();
                    }
                }
                resourceLayoutTemplateView = null;
            }
        }

        #endregion
    }
}
