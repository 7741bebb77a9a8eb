using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Core.Carousel;
using Syncfusion.Maui.Core.Hosting;
#if WINDOWS
using Microsoft.UI.Xaml.Data;
#endif
#if WINDOWS
using Microsoft.UI.Xaml.Input;
#endif
using Syncfusion.Maui.Calendar.Internals;
#if WINDOWS
using Microsoft.UI.Xaml.Media;
#endif
#if WINDOWS
using Microsoft.UI.Xaml.Shapes;
#endif
#if WINDOWS
using Microsoft.UI.Xaml;
#endif
#if WINDOWS
using Microsoft.UI.Xaml.Controls;
#endif
#if WINDOWS
using Microsoft.UI.Xaml.Controls.Primitives;
#endif
using Syncfusion.Maui.Graphics.Internals;
#if WINDOWS
using Windows.System;
#endif

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Represents a layout class that manages the month view in a scheduler.
    /// </summary>
    internal class MonthViewLayout : SchedulerLayout, INotifySchedulerLayout, ISchedulerView, ITapGestureListener, IGestureListener, IDoubleTapGestureListener, ILongPressGestureListener, INotifyMonthLayout, ITouchListener, IRightTapGestureListener, IScrollYPosition
    {
        #region Fields

        /// <summary>
        /// Represents an instance of scheduler appointment resize view which is used to display appointment resize indicator in month view.
        /// </summary>        
        private AppointmentResizeView? appointmentResizeView;

        /// <summary>
        /// Defines a month view class which is used to draw month cells and month view header in month view.
        /// </summary>
        private MonthView? monthView;

        /// <summary>
        /// Defines a selection view class which is use to update selection.
        /// </summary>
        private SelectionView? selectionView;

        /// <summary>
        /// Defines a mouse hover view class which is use to show mouse hover in scheduler.
        /// </summary>
        internal SchedulerMouseHoverView? HoverView = null;

        /// <summary>
        /// Represents a scroll view for displaying scrollable content within the month view.
        /// </summary>
        internal MonthInlineScrollView? MonthInlineScrollView;

        /// <summary>
        /// Defines a month appointment view class which is used to month appointments in month view.
        /// </summary>
        private MonthAppointmentsView? appointmentsView;

        /// <summary>
        /// A list of dates which should be disabled. 
        /// </summary>
        private List<DateTime>? disabledDates;

        /// <summary>
        /// Indicates whether the inline view is currently open.
        /// </summary>
        private bool isInlineViewOpen = false;

        /// <summary>
        /// Stores the current inline view date.
        /// </summary>
        internal DateTime? CurrentInlineViewDate;

        /// <summary>
        /// Stores the current inline view resource.
        /// </summary>
        internal SchedulerResource? CurrentInlineViewResource;

        /// <summary>
        /// Represents the first touch time.
        /// </summary>
        private DateTime? firstTouchTime = null;

        /// <summary>
        /// Represents the point where the long-press gesture was initiated.
        /// </summary>
        private Point longPressedPoint;

        /// <summary>
        /// Timer for long press.
        /// </summary>
        private IDispatcherTimer? longPressTimer = null;

        /// <summary>
        /// Check if the holding is triggered or interrupted in between.
        /// </summary>
        private bool isHoldingTriggered = false;

        /// <summary>
        /// Represents the appointment edge that is hit for resizing.
        /// </summary>
        private AppointmentResizeEdge? appointmentResizeMode = null;

        /// <summary>
        /// Represents an instance of a <see cref="MonthResourceViewControl" />.
        /// </summary>
        private MonthResourceViewControl? monthResourceViewControl;

        /// <summary>
        /// Represents the month week number layout.
        /// </summary>
        private MonthWeekNumberLayout? monthWeekNumberLayout;

        /// <summary>
        /// Represents an instance of the <see cref="ScrollViewExt" /> class within the MonthViewLayout class.
        /// </summary>
        private ScrollViewExt? monthResourceScrollView;

        /// <summary>
        /// Represents the resource layout for the month view.
        /// </summary>
        private ResourceHeaderLayout? monthResourceLayout;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MonthViewLayout"/> class.
        /// </summary>
        /// <param name="schedulerViewInfo">A view info class which stores the current state of the appointment view.</param>
        /// <param name="visibleDates">Represents a list of dates that are visible.</param>
        /// <param name="disabledDates">Represents a list of dates that are disabled.</param>
        /// <param name="selectedDate">Represents selected date.</param>
        /// <param name="isCurrentView">Represents whether month view is current view or not.</param>
        internal MonthViewLayout(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, List<DateTime>? disabledDates, DateTime? selectedDate, bool isCurrentView)
        {
            this.SchedulerViewInfo = schedulerViewInfo;
            VisibleDates = visibleDates;
            this.disabledDates = disabledDates;
            // The circle around today's number is sized from today's day text, 8 units of padding
            // and the day font size. A font size of -1 means the default size is used.
            double todayPadding = 8;
            double dayTextFontSize = this.SchedulerViewInfo.MonthView.CellStyle.TextStyle.FontSize == -1 ? SchedulerViewHelper.GetDefaultMonthDayFontSize() : this.SchedulerViewInfo.MonthView.CellStyle.TextStyle.FontSize;
            float todayCircleRadius = SchedulerViewHelper.GetTodayCircleRadius(DateTime.Now.Day.ToString(), todayPadding, (float)dayTextFontSize, this.SchedulerViewInfo.TodayTextStyle.FontAttributes, this.SchedulerViewInfo.TodayTextStyle.FontFamily);
            this.monthView = new MonthView(this.SchedulerViewInfo, visibleDates, this.disabledDates, todayCircleRadius, isCurrentView, new Action<SemanticsNode>(OnSemanticsNodeClick));
            this.appointmentsView = new MonthAppointmentsView(this.SchedulerViewInfo, visibleDates, todayCircleRadius, new Action<SemanticsNode>(this.OnAppointmentSemanticsClick), this.monthView.GetSemanticsNodes);
            // A preselected date that cannot be selected, because it is disabled, hidden or out of
            // range, is dropped. This way nothing is drawn for it.
            selectedDate = selectedDate != null && SelectionHelper.CanSelectMonthCell((DateTime)selectedDate, visibleDates, this.disabledDates, this.SchedulerViewInfo.MinimumDateTime, this.SchedulerViewInfo.MaximumDateTime, this.SchedulerViewInfo.MonthView) ? selectedDate : null;
            this.selectionView = new SelectionView(this.SchedulerViewInfo, visibleDates, selectedDate: selectedDate);
            this.selectionView.InputTransparent = true;
            this.HoverView = new SchedulerMouseHoverView(this.SchedulerViewInfo, visibleDates, showWorkHours: false);
            this.HoverView.InputTransparent = true;
            // The hover view is placed on top of the children that exist at this point.
            this.HoverView.ZIndex = Children.Count;

            // With horizontal resources on desktop, the shared views are hosted inside the
            // resource control instead of this layout.
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo))
            {
                AddMonthViewResource();
                AddWeekNumberLayout();
            }
            else
            {
                Add(this.monthView);
                Add(this.appointmentsView);
                Add(this.selectionView);
                Add(this.HoverView);
            }

            this.AddTouchListener(this);
            this.AddGestureListener(this);

            this.longPressTimer = Dispatcher.CreateTimer();
            // With a mouse, holding the button for 300 ms without moving fires the long-press path
            // through LongPressTimer_Tick.
            this.longPressTimer.Interval = TimeSpan.FromMilliseconds(300);

            if (selectedDate != null)
                if (this.SchedulerViewInfo.CellSelectionView.Background != null || this.SchedulerViewInfo.CellSelectionView.Template != null)
                    UpdateSelectionViewsZIndex();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a List of dates that are visible. 
        /// </summary>
        public List<DateTime> VisibleDates { get; set; }

        /// <summary>
        /// Gets or sets the scheduler view information.
        /// </summary>
        public ISchedulerViewInfo SchedulerViewInfo { get; set; }

        /// <inheritdoc/>
        bool IGestureListener.IsRequiredSingleTapGestureRecognizerToFail
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Interface Implementation

        void INotifySchedulerLayout.RemoveAppointmentResizingView()
        {
            if (this.appointmentResizeView == null)
                return;
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo))
                this.monthResourceViewControl?.Children.Remove(this.appointmentResizeView);
            else
                Children.Remove(this.appointmentResizeView);
            this.appointmentResizeView.DisconnectHandlers();
            this.appointmentResizeView = null;
        }

        void ISchedulerView.UpdateDisabledDatesChange(List<DateTime> disabledDates, bool isCurrentView)
        {
            // Two empty lists are treated as equal, so no redraw happens.
            if (this.disabledDates == disabledDates || (this.disabledDates.Count == 0 && disabledDates.Count == 0))
                return;
            this.disabledDates = disabledDates;
            this.monthView.UpdateDisabledDatesChange(disabledDates);
            if (isCurrentView)
                InvalidateSemantics();
        }

        void INotifySchedulerLayout.UpdateSemanticsNodes(bool isCurrentView)
        {
            this.appointmentsView?.InvalidateSemantics();
            this.monthView?.InvalidateSemanticsNode(isCurrentView);
        }

        void INotifySchedulerLayout.UpdateLayoutInteraction(bool showBusyIndicator)
        {
            this.IsEnabled = !showBusyIndicator;
        }

        void ISchedulerView.UpdateVisibleDatesChange(List<DateTime> visibleDates, bool isCurrentView)
        {
            // The check compares references only. A different list with the same dates still
            // refreshes every child view.
            if (VisibleDates == visibleDates)
                return;
            VisibleDates = visibleDates;
            this.selectionView.UpdateVisibleDates(VisibleDates);
            this.HoverView?.UpdateVisibleDates(VisibleDates);
            this.monthView.UpdateVisibleDatesChange(VisibleDates, isCurrentView);
            this.monthWeekNumberLayout?.UpdateVisibleDates(VisibleDates);
            if (isCurrentView)
                InvalidateSemantics();
        }

        /// <summary>
        /// It is used to update the selection view based on the selected date and appointment.
        /// </summary>
        /// <param name="selectedDate">The date that is currently selected.</param>
        /// <param name="appointment">The appointment that is associated with the selected date.</param>
        /// <param name="selectedResource">Represents the resource that is currently selected.</param>
        public bool UpdateSelection(DateTime? selectedDate, SchedulerAppointment? appointment = null, SchedulerResource? selectedResource = null)
        {
            if (appointment == null)
            {
                if (selectedDate != null && !SelectionHelper.CanSelectMonthCell((DateTime)selectedDate, VisibleDates, this.disabledDates, this.SchedulerViewInfo.MinimumDateTime, this.SchedulerViewInfo.MaximumDateTime, this.SchedulerViewInfo.MonthView))
                    selectedDate = null;

                this.selectionView.UpdateSelection(selectedDate);
                UpdateSelectionViewsZIndex();
            }
            else if (this.appointmentsView.CanSelectAppointment(appointment, out var rects))
            {
                Color appSelectionColor = SchedulerViewHelper.BrushToColorConverter(this.SchedulerViewInfo.SelectedAppointmentBackground);
                this.SchedulerViewInfo.TriggerSchedulerInteractionEvent(false, 0, null, SchedulerElement.Appointment, new List<object>() { appointment });
                this.selectionView.UpdateSelection(null, rects, this.SchedulerViewInfo.SelectedAppointmentBackground != null ? appSelectionColor : SelectionHelper.GetAppointmentSelectionColor(appointment.Background));
                return true;
            }

            return false;
        }

        void ITapGestureListener.OnTap(TapEventArgs e)
        {
            // After a long press, the tap that follows on release is ignored, so the cell is not
            // selected twice.
            if (this.isHoldingTriggered == false)
                OnInteractionEvent(e.TapPoint, true, e.TapCount);
        }

        void IDoubleTapGestureListener.OnDoubleTap(TapEventArgs e)
        {
            this.StopLongPressTimer();
            OnInteractionEvent(e.TapPoint, true, e.TapCount);
        }

        void ILongPressGestureListener.OnLongPress(LongPressEventArgs e)
        {
            this.isHoldingTriggered = true;
            // A long press acts as a hold, not a tap, and asks for the context menu. Dragging is
            // enabled afterwards.
            OnInteractionEvent(e.TouchPoint, false, 1, false, false, true);
            this.appointmentsView?.EnableAppointmentDragging();
            // Once a drag or resize has started, the platform scroller must stop direct
            // manipulation, or it would pan the resource scroll view.
            SetCancelManipulation();
        }

        void IRightTapGestureListener.OnRightTap(RightTapEventArgs e)
        {
            // A right click that comes after a hold is ignored, so the menu does not open twice.
            if (!isHoldingTriggered)
                OnInteractionEvent(e.TapPoint, false, 0, false, true, true);
        }

        bool ITouchListener.IsTouchHandled
        {
            get
            {
                // While a drag is in progress, touches are kept here so the drag keeps getting
                // moves.
                if (AppointmentsViewHelper.IsAppointmentDragging(this.SchedulerViewInfo.DragAndDropController))
                {
                    return true;
                }
                return false;
            }
        }

        void ITouchListener.OnTouch(PointerEventArgs e)
        {
            // With vertical navigation, the view header is not part of this layout, so its height
            // counts as 0.
            double viewHeaderHeight = this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0 : SchedulerViewHelper.GetViewHeaderHeight(this.SchedulerViewInfo.View, this.SchedulerViewInfo.MonthView.ViewHeaderSettings.Height);
            float weekNumberWidth = SchedulerViewHelper.GetMonthWeekNumberWidth(this.SchedulerViewInfo.ShowWeekNumber);
            var resourceViewHeight = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) && this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Horizontal ? ResourceViewHelper.GetTimelineResourceTotalHeight(this.SchedulerViewInfo) : 0;
            double touchYPosition = e.TouchPoint.Y - viewHeaderHeight - resourceViewHeight;
            double scrollXOffset = 0;
            SchedulerResource? schedulerResource = null;
            Point draggingPoint = e.TouchPoint;
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo))
            {
                // The RTL and LTR branches both use ScrollX as they stand.
                scrollXOffset = this.monthResourceScrollView != null ? this.SchedulerViewInfo.IsRTLLayout ? this.monthResourceScrollView.ScrollX : this.monthResourceScrollView.ScrollX : 0;
                // The week-number column is subtracted only in LTR, because in RTL it sits on the
                // far side.
                draggingPoint.X = this.SchedulerViewInfo.IsRTLLayout ? scrollXOffset + e.TouchPoint.X : scrollXOffset + e.TouchPoint.X - weekNumberWidth;
                schedulerResource = ResourceViewHelper.GetSelectedHorizontalResourceView(this.SchedulerViewInfo, draggingPoint.X, this.monthView.Width);
            }

            if (this.MonthInlineScrollView != null && this.MonthInlineScrollView.IsVisible)
            {
                var bounds = this.MonthInlineScrollView.Bounds;
                // The inline view's bounds are widened by 1 on each side, so pointer events on its
                // border are also left to the inline view and never reach the cells behind it.
                bounds = bounds.Inflate(1, 1);
                if (bounds.Contains(draggingPoint))
                {
                    this.HoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
                    return;
                }
            }

            var rects = this.appointmentsView.GetSelectedAppointmentViewRect(new Point(e.TouchPoint.X + scrollXOffset - (this.SchedulerViewInfo.IsRTLLayout ? 0 : weekNumberWidth), touchYPosition), out var schedulerAppointment);
            var inlineViewInfo = this.CanShowAppointmentsInlineView();
            var viewInfo = this.appointmentsView.GetAppointmentViewInfo(new Point(e.TouchPoint.X + scrollXOffset - (this.SchedulerViewInfo.IsRTLLayout ? 0 : weekNumberWidth), touchYPosition));
            var (startingAppointmentViewInfo, endingAppointmentViewInfo) = (default(AppointmentViewInfo), default(AppointmentViewInfo));
            if (viewInfo != null)
            {
                (startingAppointmentViewInfo, endingAppointmentViewInfo) = this.appointmentsView.GetMonthStartAndEndAppointmentViewInfo(viewInfo);
            }

            // While the inline view is open, resizing and drag and drop are skipped.
            if (!inlineViewInfo.ShouldShowInlineView)
            {
                HandleAppointmentResizing(e, rects, (startingAppointmentViewInfo, endingAppointmentViewInfo), scrollOffSet: scrollXOffset, resourceViewHeight: resourceViewHeight);
            }

            if (!AppointmentsViewHelper.IsAppointmentResizing(this.SchedulerViewInfo.AppointmentResizingController) && !inlineViewInfo.ShouldShowInlineView)
            {
                HandleDragDropOperation(e, weekNumberWidth, viewHeaderHeight, resourceViewHeight, scrollXOffset);
            }

            if (e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                HandleAppointmentToolTip(e.TouchPoint, schedulerAppointment);
                if ((e.Action == PointerActions.Released || e.Action == PointerActions.Cancelled || e.Action == PointerActions.Exited))
                    this.SchedulerViewInfo.HideAppointmentTooltip();
            }

            if (e.Action == PointerActions.Pressed)
                this.isHoldingTriggered = false;

            if (e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                if (e.Action == PointerActions.Pressed)
                {
                    this.longPressedPoint = e.TouchPoint;
                    this.StartLongPressTimer();
                }
                else if (e.Action == PointerActions.Moved && !AppointmentsViewHelper.IsAppointmentDragging(this.SchedulerViewInfo.DragAndDropController))
                {
                    this.StopLongPressTimer();
                }
                else if (e.Action == PointerActions.Released || e.Action == PointerActions.Cancelled)
                {
                    this.StopLongPressTimer();
                }
            }

            // Hover is cleared and kept off while dragging or resizing.
            if (AppointmentsViewHelper.IsAppointmentDragging(this.SchedulerViewInfo.DragAndDropController) || AppointmentsViewHelper.IsAppointmentResizing(this.SchedulerViewInfo.AppointmentResizingController))
            {
                this.HoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
                return;
            }

            if (e.Action == PointerActions.Moved)
            {
                // Cell hover is used only below the header rows and outside the week-number
                // column. The column's side flips in RTL.
                if (e.TouchPoint.Y > viewHeaderHeight + resourceViewHeight &&
                        (this.SchedulerViewInfo.IsRTLLayout ? e.TouchPoint.X < Width - weekNumberWidth : e.TouchPoint.X > weekNumberWidth))
                {
                    if (this.SchedulerViewInfo.CanHighlightView())
                    {
                        this.HoverView?.UpdateViewHeaderHover(-1);
                    }

                    var touchYPosition1 = e.TouchPoint.Y - viewHeaderHeight - resourceViewHeight;
                    var weekNumberWidth1 = this.SchedulerViewInfo.IsRTLLayout ? 0 : weekNumberWidth;
                    var viewWidth = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) ? this.monthView.Width : this.Width - weekNumberWidth;
                    var viewHeight = this.Height - viewHeaderHeight - resourceViewHeight;
                    var visibleColumnCount = NonWorkingDaysHelper.GetVisibleColumnCount(this.SchedulerViewInfo.MonthView);
                    var numberOfWeeks = SchedulerViewHelper.GetNumberOfVisibleWeeks(this.SchedulerViewInfo.MonthView);
                    var inlineViewHeight = SchedulerViewHelper.CalculateInlineViewHeight(numberOfWeeks, viewHeight / numberOfWeeks);
                    var rowIndex = (int)(touchYPosition1 / (viewHeight / numberOfWeeks));
                    var resourceIndex = ResourceViewHelper.GetResourceIndex(this.SchedulerViewInfo.SchedulerResources, schedulerResource?.Id);
                    // The Y position is shifted so the inline view's height, inserted below the
                    // open row, does not move the pick onto the wrong week.
                    SchedulerViewHelper.AdjustYPositionForDateCalculationWithInlineView(this.SchedulerViewInfo, inlineViewInfo, rowIndex, resourceIndex, visibleColumnCount, inlineViewHeight, ref touchYPosition1);

                    DateTime? selectedDate = SelectionHelper.GetMonthViewSelectedDate(new Point(this.SchedulerViewInfo.IsRTLLayout ? viewWidth - (e.TouchPoint.X + scrollXOffset) : e.TouchPoint.X + scrollXOffset - weekNumberWidth1, touchYPosition1), this.SchedulerViewInfo, false, VisibleDates, viewWidth, viewHeight);
                    // An unselectable cell with no appointment under the pointer clears all hover.
                    if (rects == null && (selectedDate == null || !SelectionHelper.CanSelectMonthCell((DateTime)selectedDate, VisibleDates, this.disabledDates, this.SchedulerViewInfo.MinimumDateTime, this.SchedulerViewInfo.MaximumDateTime, this.SchedulerViewInfo.MonthView)))
                    {
                        this.monthView.UpdateHoveredDate(null);
                        this.HoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
                        return;
                    }

                    if (this.SchedulerViewInfo.CellSelectionView.Background != null || this.SchedulerViewInfo.CellSelectionView.Template != null)
                        UpdateSelectionViewsZIndex(schedulerAppointment, true);

                    // Hover is on either the day cell or the appointment, never both.
                    this.monthView.UpdateHoveredDate(rects == null ? selectedDate : null, schedulerResource?.Id);
                    this.HoverView?.UpdateMouseHover(selectedDate, rects, false, schedulerAppointment, schedulerResource?.Id);
                }
                else
                {
                    if (this.SchedulerViewInfo.CanHighlightView() && viewHeaderHeight > 0)
                    {
                        if (e.TouchPoint.Y > resourceViewHeight && e.TouchPoint.Y < viewHeaderHeight + resourceViewHeight)
                        {
                            this.HoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);

                            if (this.SchedulerViewInfo.MonthView.ViewHeaderTemplate != null)
                                return;

                            // Header hover uses the X position in the header, after the scroll
                            // offset and the week-number width.
                            this.HoverView?.UpdateViewHeaderHover((int)(this.SchedulerViewInfo.IsRTLLayout ? e.TouchPoint.X + scrollXOffset : e.TouchPoint.X + scrollXOffset - weekNumberWidth));
                            return;
                        }
                    }

                    if (this.SchedulerViewInfo.CanHighlightView())
                    {
                        this.HoverView?.UpdateViewHeaderHover(-1);
                    }

                    this.HoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
                    this.monthView.UpdateHoveredDate(null);
                }
            }
            else if (e.Action == PointerActions.Exited)
            {
                this.HoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
                this.monthView.UpdateHoveredDate(null);
                if (this.SchedulerViewInfo.CanHighlightView())
                {
                    this.HoverView?.UpdateViewHeaderHover(-1);
                }
            }
        }

        void INotifySchedulerLayout.OnKeyDown(KeyEventArgs args, DateTime selectedDate, bool isAfterSwipe, SchedulerResource? schedulerResource)
        {
            if (!isAfterSwipe)
            {
                int index = ResourceViewHelper.GetResourceIndex(this.SchedulerViewInfo.SchedulerResources, this.SchedulerViewInfo.ResourceView.SelectedResourceId);
                // The selected resource is taken from the resource view settings. It is null when
                // the id does not match any resource.
                schedulerResource = index >= 0 ? this.SchedulerViewInfo.SchedulerResources![index] : null;
                UpdateSelectionOnKeyNavigation(args, selectedDate, schedulerResource);
            }
            else
            {
                // After a swipe, the date already computed is checked again on the new page, using
                // the same date for both old and new.
                ValidateDateOnKeyNavigation(args, selectedDate, selectedDate, schedulerResource);
            }
        }

        bool INotifyMonthLayout.IsAppointmentIndicatorMode()
        {
            return this.appointmentsView.IsAppointmentIndicatorMode();
        }

        void INotifySchedulerLayout.UpdateTodayTimer()
        {
            this.monthView.UpdateTodayTimer();
        }

        void INotifySchedulerLayout.UpdateVisibleAppointments(List<SchedulerAppointment> appointments, bool isCurrentView)
        {
            this.selectionView.ClearAppointmentSelection();
            // ToList gives the appointments view its own list object. The inline view is closed
            // because its content may be out of date.
            this.appointmentsView.UpdateVisibleAppointments(appointments.ToList(), VisibleDates);
            if (CanShowAppointmentsInlineView().ShouldShowInlineView == true)
            {
                CloseInlineView(isCurrentView);
            }
        }

        /// <summary>
        /// Invalidates the layout when the view header size only have been got changed.
        /// </summary>
        /// <param name="isHeightChange">Whether the height change is due to changing view header height.</param> 
        /// <param name="isCurrentView">Represents whether it is an active view or not.</param>
        void INotifySchedulerLayout.UpdateViewHeader(bool isHeightChange, bool isCurrentView)
        {
            if (isHeightChange)
            {
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo))
                {
                    // The week-number column is added or removed according to the current setting
                    // before measuring.
                    AddWeekNumberLayout();

                    if (this.monthResourceLayout != null)
                    {
                        this.monthResourceViewControl?.InvalidateMeasure();
                        this.monthWeekNumberLayout?.InvalidateDrawable();
                    }
                }

                InvalidateMeasure();
                this.monthView.InvalidateLayoutMeasure();
            }
            else
            {
                // Redrawing is needed only when a view header is shown.
                if (SchedulerViewHelper.GetViewHeaderHeight(this.SchedulerViewInfo.View, this.SchedulerViewInfo.MonthView.ViewHeaderSettings.Height) > 0)
                    this.monthView.InvalidateDrawable();
            }
        }

        void INotifySchedulerLayout.InvalidateAppointmentsDraw()
        {
            this.appointmentsView.InvalidateViewMeasure();
        }

        void INotifySchedulerLayout.InvalidateLayout()
        {
            InvalidateMeasure();
            this.monthResourceViewControl?.InvalidateLayout();
        }

        void INotifySchedulerLayout.InvalidateDrawView(string propertyName)
        {
            // A new minimum date can change which cells are shown, so a full measure is needed.
            // Other property changes only need a redraw.
            if (propertyName == nameof(this.SchedulerViewInfo.MinimumDateTime))
                this.monthView.InvalidateViewMeasure();
            else
                this.monthView.InvalidateDrawable();
            this.selectionView.UpdateSelection();
        }

        void INotifySchedulerLayout.UpdateTodayStyleChange()
        {
            // Today's style only matters when today is on this page.
            if (VisibleDates.Contains(DateTime.Now.Date))
                this.monthView.InvalidateDrawable();
        }

        void INotifyMonthLayout.UpdateAppointmentChange()
        {
            if (this.SchedulerViewInfo.MonthView.CellTemplate != null)
                this.monthView.UpdateAppointmentChange();
        }

        void INotifyMonthLayout.RemoveHorizontalViewHeaderTemplate()
        {
            this.monthView.RemoveViewHeadercellsHandler();
        }

        void INotifyMonthLayout.RemoveMonthCellTemplate()
        {
            this.monthView.RemoveMonthCellsHandler();
        }

        void INotifyMonthLayout.AddHorizontalViewHeaderTemplate()
        {
            this.monthView.CreateHorizontalViewHeaderTemplate();
        }

        void INotifyMonthLayout.UpdateResourceHeaderView()
        {
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo))
            {
                if (this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical)
                {
                    if (this.monthResourceViewControl != null && this.monthResourceLayout != null && this.monthResourceViewControl.Children.Contains(this.monthResourceLayout))
                    {
                        this.monthResourceViewControl.Children.Remove(this.monthResourceLayout);
                        this.monthResourceLayout.DisconnectHandlers();
                        this.monthResourceLayout = null;
                    }

                    // After the resource header is removed in vertical navigation, the horizontal
                    // resource scroll is reset to its start.
                    if (SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(this.SchedulerViewInfo))
                        this.monthResourceScrollView?.ScrollToAsync(0, this.monthResourceScrollView.ScrollY, false);
                }
                else
                    AddMonthResourceLayout();
            }
        }

        void INotifyMonthLayout.OnAppointmentIndicatorCountChanged()
        {
            this.appointmentsView.InvalidateDrawable();
        }

        (DateTime dateTime, SchedulerResource? resource) INotifySchedulerLayout.GetPositionToDateTime(Rect appViewRect, Point dragStartPoint, Point draggingPoint)
        {
            var isResource = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo);
            double weekNumberWidth = SchedulerViewHelper.GetMonthWeekNumberWidth(this.SchedulerViewInfo.ShowWeekNumber);
            weekNumberWidth = isResource ? 0 : weekNumberWidth;
            double viewWidth = this.monthView.Width - weekNumberWidth;
            double scrollOffset = isResource && this.monthResourceScrollView != null ? this.monthResourceScrollView.ScrollX : 0;
            var draggingX = draggingPoint.X + scrollOffset;
            SchedulerResource? resource = ResourceViewHelper.GetSelectedHorizontalResourceView(this.SchedulerViewInfo, draggingX, viewWidth);
            // A negative Y is clamped to 0, so a drag above the cells maps to the first row. When
            // no date is hit, DateTime.MinValue is returned.
            var draggingY = Math.Max(0, draggingPoint.Y);
            draggingX = this.SchedulerViewInfo.IsRTLLayout ? Math.Max(0, viewWidth - draggingX) : Math.Max(0, draggingX);
            DateTime? result = SelectionHelper.GetMonthViewSelectedDate(new Point(draggingX, draggingY), this.SchedulerViewInfo, false, VisibleDates, viewWidth, monthView.Height);
            return (result ?? DateTime.MinValue, resource);
        }

        DateTime? INotifySchedulerLayout.GetResizePositionToDateTime(Point resizingPoint)
        {
            var isResource = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo);
            var isRTL = this.SchedulerViewInfo.IsRTLLayout;
            var viewHeaderHeight = this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0 : SchedulerViewHelper.GetViewHeaderHeight(this.SchedulerViewInfo.View, this.SchedulerViewInfo.MonthView.ViewHeaderSettings.Height);
            float weekNumberWidth = SchedulerViewHelper.GetMonthWeekNumberWidth(this.SchedulerViewInfo.ShowWeekNumber);
            weekNumberWidth = isResource ? 0 : weekNumberWidth;
            double viewWidth = this.monthView.Width - weekNumberWidth;

            double x = resizingPoint.X;
            // The resource is worked out and then dropped. Only the date is returned for resizing.
            _ = ResourceViewHelper.GetSelectedHorizontalResourceView(this.SchedulerViewInfo, x, viewWidth);

            // Dates are resolved on the mirrored X in RTL. The resize call uses true for the
            // selection flag, while the drag call passes false.
            x = isRTL ? viewWidth - x : x;
            return SelectionHelper.GetMonthViewSelectedDate(new Point(x, resizingPoint.Y), this.SchedulerViewInfo, true, VisibleDates, viewWidth, monthView.Height - viewHeaderHeight);
        }

        AutoScrollPosition INotifySchedulerLayout.GetAutoScrollPosition(AppointmentViewInfo? appViewInfo, Point dragStartPoint, Point draggingPoint)
        {
            if (appViewInfo == null || this.SchedulerViewInfo == null || draggingPoint == Point.Zero)
            {
                return AutoScrollPosition.None;
            }

            bool isRtl = this.SchedulerViewInfo.IsRTLLayout;
            Rect appRect = appViewInfo.AppointmentViewRect;

            var weekNumberWidth = SchedulerViewHelper.GetMonthWeekNumberWidth(this.SchedulerViewInfo.ShowWeekNumber);
            var isResource = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo);
            weekNumberWidth = isResource ? 0 : weekNumberWidth;
            var viewWidth = this.monthView.Width - weekNumberWidth;
            var scrollXOffset = isResource && this.monthResourceScrollView != null ? this.monthResourceScrollView.ScrollX : 0;

            // The effective X coordinate on the scrollable surface.
            double effectiveDraggingX = draggingPoint.X + scrollXOffset;

            // The two edges are where the dragged appointment's left and right sides now sit. They
            // are found by keeping the grab offset that was measured at drag start.
            double leftBorderPos = effectiveDraggingX - (dragStartPoint.X - appRect.Left);
            double rightBorderPos = effectiveDraggingX + (appRect.Right - dragStartPoint.X);
            double edgeThreshold = 10;

            // Check for month-level swipe navigation first.
            if (leftBorderPos <= -edgeThreshold)
            {
                return AutoScrollPosition.LeftSwipe;
            }

            if (rightBorderPos >= viewWidth + edgeThreshold)
            {
                return AutoScrollPosition.RightSwipe;
            }

            // Check for intra-view horizontal scrolling for resource headers.
            if ((draggingPoint.X - (dragStartPoint.X - appRect.Left)) <= -edgeThreshold)
            {
                return AutoScrollPosition.Left;
            }

            // Check against the viewport width, not the total content width.
            if ((draggingPoint.X + (appRect.Right - dragStartPoint.X)) >= monthResourceScrollView?.Frame.Width + edgeThreshold)
            {
                return AutoScrollPosition.Right;
            }

            // Both branches return None.
            return (draggingPoint.X > viewWidth) && (draggingPoint.X > 0) ? AutoScrollPosition.None : AutoScrollPosition.None;
        }

        AutoScrollPosition INotifySchedulerLayout.GetAutoScrollPositionResize(AppointmentViewInfo? appViewInfo, Point resizingPoint)
        {
            var resizingController = this.SchedulerViewInfo.AppointmentResizingController;

            if (appViewInfo == null || this.SchedulerViewInfo == null || resizingController == null || resizingPoint == Point.Zero)
            {
                return AutoScrollPosition.None;
            }

            // Only handle horizontal scrolling for resource view - no vertical scrolling for month view
            if (!SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) || monthResourceScrollView == null)
            {
                return AutoScrollPosition.None;
            }

            var scrollOffset = monthResourceScrollView.ScrollX;
            var viewportWidth = monthResourceScrollView.Frame.Width;

            double edgeThreshold = 10;

            // Check for horizontal edge scrolling
            if (resizingPoint.X <= scrollOffset + edgeThreshold)
            {
                return AutoScrollPosition.Left;
            }

            if (resizingPoint.X >= scrollOffset + viewportWidth - edgeThreshold)
            {
                return AutoScrollPosition.Right;
            }

            // No vertical scrolling needed for month view
            return AutoScrollPosition.None;
        }

        void INotifySchedulerLayout.UpdateScrollOnDrag(AutoScrollPosition autoScrollPosition)
        {
            if (autoScrollPosition == AutoScrollPosition.None)
                return;

            var sender = this.SchedulerViewInfo;
            var allowNavigation = sender.DragDropSettings.AllowNavigation;
            var allowScroll = sender.DragDropSettings.AllowScroll;
            // The vertical scroll is kept while stepping horizontally by 10 units.
            double currentScrollY = this.monthResourceScrollView?.ScrollY ?? 0;

            if (allowNavigation && autoScrollPosition == AutoScrollPosition.LeftSwipe)
            {
                sender.Backward();
            }
            else if (allowNavigation && autoScrollPosition == AutoScrollPosition.RightSwipe)
            {
                sender.Forward();
            }
            else if (allowScroll && autoScrollPosition == AutoScrollPosition.Left)
            {
                this.monthResourceScrollView?.ScrollToAsync(this.monthResourceScrollView.ScrollX - 10, currentScrollY, false);
            }
            else if (allowScroll && autoScrollPosition == AutoScrollPosition.Right)
            {
                this.monthResourceScrollView?.ScrollToAsync(this.monthResourceScrollView.ScrollX + 10, currentScrollY, false);
            }
        }

        void INotifySchedulerLayout.UpdateScrollOnResizing(AutoScrollPosition autoScrollPosition)
        {
            if (autoScrollPosition == AutoScrollPosition.None || !SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo))
                return;

            if (!this.SchedulerViewInfo.AppointmentResizeSettings.AllowResizeScroll)
                return;

            var scrollOffset = 10;
            var scrolled = false;

            switch (autoScrollPosition)
            {
                case AutoScrollPosition.Left:
                    scrolled = ScrollHorizontalDuringResize(-scrollOffset);
                    break;
                case AutoScrollPosition.Right:
                    scrolled = ScrollHorizontalDuringResize(scrollOffset);
                    break;
            }

            // Scrolled is false whenever the edge was reached or the position was neither Left nor
            // Right. The resizing controller is told either way.
            this.SchedulerViewInfo.AppointmentResizingController?.NotifyScrollOccurred(scrolled);
        }

        void INotifySchedulerLayout.UpdateSelection(Point tapPoint, bool isTapped, int tapCount, bool isAllday, bool showContextMenu)
        {
            OnInteractionEvent(tapPoint, isTapped, tapCount, false, false, showContextMenu);
        }

        void INotifyMonthLayout.UpdateScrollPosition(double scrollOffset)
        {
            if (SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(this.SchedulerViewInfo))
                this.monthResourceScrollView?.ScrollToAsync(scrollOffset, 0, false);
        }

        /// <summary>
        /// Scrolling by Y is not supported in the month view.
        /// </summary>
        void IScrollYPosition.ScrollTo(double yPosition, double nodeHeight)
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// It is used to remove the visible appointment views in month view.
        /// </summary>
        internal void RemoveAppointmentViewsInView()
        {
            this.selectionView.ClearAppointmentSelection();
            // Appointments that are drawn without templates only need a redraw. Template views
            // must be removed and measured again.
            if (this.SchedulerViewInfo.MonthView.AppointmentTemplate == null)
            {
                this.appointmentsView.InvalidateDrawable();
                return;
            }

            this.appointmentsView.RemoveTemplateViews();
            this.appointmentsView.InvalidateViewMeasure();
        }

        /// <summary>
        /// Adds the appointment resize view.
        /// </summary>
        /// <param name="appointmentResizeView">Represents the appointment resize view.</param>
        internal void AddAppointmentResizeView(AppointmentResizeView appointmentResizeView)
        {
            this.appointmentResizeView = appointmentResizeView;
            Children.Add(this.appointmentResizeView);
        }

        /// <summary>
        /// Adds the appointment resizing view.
        /// </summary>
        /// <param name="appointmentResizeView">Represents the appointment resize view.</param>
        /// <param name="isAllDay">Indicates whether the appointment is an all-day event.</param>
        /// <param name="appointmentResizeRectangle">Information about the appointment resize rectangle.</param>
        internal void AddAppointmentResizingView(AppointmentResizeView appointmentResizeView, bool isAllDay, AppointmentResizeRectangle appointmentResizeRectangle)
        {
            // Only the first resize view is kept, and later calls are ignored until
            // RemoveAppointmentResizingView clears it.
            if (this.appointmentResizeView == null)
            {
                this.appointmentResizeView = appointmentResizeView;
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo))
                    this.monthResourceViewControl?.Children.Add(this.appointmentResizeView);
                else
                    Children.Add(this.appointmentResizeView);
            }
        }
        /// <summary>
        /// The result holds whether the inline view is open, the row of its date and the first
        /// column of its resource. Row or column is -1 when unknown. The view counts as shown only
        /// when more than one week is visible.
        /// </summary>
        internal (bool ShouldShowInlineView, int row, int index) CanShowAppointmentsInlineView()
        {
            var numberOfWeeks = SchedulerViewHelper.GetNumberOfVisibleWeeks(this.SchedulerViewInfo.MonthView);
            if (this.SchedulerViewInfo.MonthView.ShowAppointmentsInline)
            {
                if (MonthInlineScrollView?.IsVisible == true && numberOfWeeks > 1)
                {
                    int noOfColumns = NonWorkingDaysHelper.GetVisibleColumnCount(this.SchedulerViewInfo.MonthView);
                    int visibleIndex = this.CurrentInlineViewDate.HasValue ? VisibleDates.IndexOf(this.CurrentInlineViewDate.Value) : -1;
                    int rowSelectedIndex = visibleIndex >= 0 ? visibleIndex / noOfColumns : -1;
                    var resourceIndex = ResourceViewHelper.GetResourceIndex(this.SchedulerViewInfo.SchedulerResources, this.CurrentInlineViewResource?.Id);
                    // The resource index is turned into a column offset. Example: resource 2 with
                    // 7 columns gives 14.
                    resourceIndex = resourceIndex >= 0 ? resourceIndex * noOfColumns : -1;
                    return (true, rowSelectedIndex, resourceIndex);
                }
            }

            return (false, -1, -1);
        }
        internal void RemoveInlineAppointmentView()
        {

            if (this.MonthInlineScrollView != null)
            {
                CloseInlineView();
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) && this.monthResourceViewControl != null)
                    this.monthResourceViewControl.Remove(this.MonthInlineScrollView);
                else
                    Remove(this.MonthInlineScrollView);
                this.MonthInlineScrollView.DisconnectHandlers();
                this.MonthInlineScrollView = null;
            }
        }

        internal void UpdateInlineAppointmentViewStyle(string propertyName)
        {
            if (this.MonthInlineScrollView != null)
            {
                this.MonthInlineScrollView.UpdateInlineViewStyle(propertyName);
            }
        }
        internal void HandleInlineViewTap(DateTime selectedDate, SchedulerResource? selectedResource = null)
        {
            // Tapping the same date and resource again closes the inline view. Resources are
            // compared by reference.
            if (isInlineViewOpen && CurrentInlineViewDate == selectedDate
                 && ReferenceEquals(CurrentInlineViewResource, selectedResource))
            {
                CloseInlineView();
                return;
            }
            var selectedAppointments = this.appointmentsView.GetSelectedCellAppointments(selectedDate, selectedResource);

            // State is set after opening, so later taps compare against the date that was just
            // opened.
            OpenInlineView(selectedDate, selectedAppointments!);
            CurrentInlineViewDate = selectedDate;
            CurrentInlineViewResource = selectedResource;
            isInlineViewOpen = true;
            InvalidateSemantics(true);

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) && this.monthResourceViewControl != null)
                this.monthResourceViewControl.InvalidateMeasure();
            else
                InvalidateMeasure();
        }

        internal void UpdateResourceHeaderHeightChanged()
        {
            this.monthResourceViewControl?.InvalidateMeasure();
            this.monthWeekNumberLayout?.InvalidateDrawable();
            this.monthResourceLayout?.UpdateResourceHeaderLayout();
        }

        internal void CloseInlineView(bool isCurrentView = true)
        {
            if (this.MonthInlineScrollView != null)
            {
                // The view is hidden, not removed. OpenInlineView uses it again.
                this.MonthInlineScrollView.Close();
                MonthInlineScrollView.IsVisible = false;
            }

            if (monthView != null)
            {
                monthView.InvalidateDrawable();
                monthView.InvalidateMeasure();
            }

            if (appointmentsView != null)
            {
                appointmentsView.InvalidateDrawable();
                appointmentsView.InvalidateMeasure();
            }

            if (this.MonthInlineScrollView != null)
            {
                MonthInlineScrollView.InvalidateMeasure();
            }

            this.CurrentInlineViewDate = null;
            this.CurrentInlineViewResource = null;
            this.isInlineViewOpen = false;

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) && this.monthResourceViewControl != null)
                this.monthResourceViewControl.InvalidateMeasure();
            else
                this.InvalidateMeasure();
            InvalidateSemantics(isCurrentView);

            if (this.selectionView != null)
            {
                this.selectionView.ClearAppointmentSelection();
                this.selectionView.InvalidateDrawable();
                this.selectionView.InvalidateMeasure();
                this.HoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
            }
        }

        internal void UpdateHorizontalResourceViewLayout()
        {
            // Cell and header templates are rebuilt for the new layout before the views are moved.
            this.monthView.RemoveViewHeadercellsHandler();
            this.monthView.RemoveMonthCellsHandler();
            this.monthView.CreateHorizontalViewHeaderTemplate();
            this.monthView.CreateMonthCellTemplate();
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo))
            {
                // The views are moved into the resource control. HoverView is removed after the
                // inline view so it can be added again last, on top.
                Remove(this.monthView);
                Remove(this.appointmentsView);
                Remove(this.selectionView);
                RemoveInlineAppointmentView();
                Remove(this.HoverView);
                AddMonthViewResource();
                AddWeekNumberLayout();
            }
            else
            {
                if (this.monthResourceViewControl != null && this.monthResourceScrollView != null)
                {
                    Remove(this.monthResourceScrollView);
                    if (this.SchedulerViewInfo.MonthView.NavigationDirection != SchedulerMonthNavigationDirection.Vertical)
                    {
                        // The resource header exists only outside vertical navigation.
                        this.monthResourceViewControl.Remove(this.monthResourceLayout);
                        this.monthResourceLayout = null;
                    }

                    if (this.monthResourceViewControl.Contains(this.monthView))
                    {
                        this.monthResourceViewControl.Remove(this.monthView);
                        this.monthView.DisconnectHandlers();
                        // DisconnectHandlers runs before adding again to this layout, so the
                        // platform handler is created new for the new parent.
                        if (!Children.Contains(this.monthView))
                        {
                            Add(this.monthView);
                            this.monthView.InvalidateDrawable();
                        }
                    }

                    if (this.monthResourceViewControl.Contains(this.appointmentsView))
                    {
                        this.monthResourceViewControl.Remove(this.appointmentsView);
                        this.appointmentsView.DisconnectHandlers();
                        if (!Children.Contains(this.appointmentsView))
                        {
                            Add(this.appointmentsView);
                        }

                    }

                    if (this.monthResourceViewControl.Contains(this.selectionView))
                    {
                        this.monthResourceViewControl.Remove(this.selectionView);
                        this.selectionView.DisconnectHandlers();
                        if (!Children.Contains(this.selectionView))
                        {
                            Add(this.selectionView);
                        }

                    }

                    if (this.monthResourceViewControl.Contains(this.HoverView))
                    {
                        this.monthResourceViewControl.Remove(this.HoverView);
                        this.HoverView?.DisconnectHandlers();
                        if (!Children.Contains(this.HoverView))
                        {
                            Add(this.HoverView);
                        }
                    }

                    if (this.monthWeekNumberLayout != null && Children.Contains(this.monthWeekNumberLayout))
                    {
                        Remove(this.monthWeekNumberLayout);
                        this.monthWeekNumberLayout.DisconnectHandlers();
                        this.monthWeekNumberLayout = null;
                    }

                    RemoveInlineAppointmentView();
                    // The event is unhooked before handlers are disconnected, so scrolling no
                    // longer reaches this layout.
                    this.monthResourceScrollView.Scrolled -= MonthResourceScrollView_Scrolled;
                    this.monthResourceScrollView.DisconnectHandlers();
                    this.monthResourceScrollView = null;
                    this.monthResourceViewControl.DisconnectHandlers();
                    this.monthResourceViewControl = null;
                }
            }
        }

        internal void InvalidateLayoutMeasure(bool isCollectionChanged = false)
        {
            this.monthResourceLayout?.InvalidateLayoutMeasure(isCollectionChanged);
            this.monthResourceViewControl?.InvalidateMeasure();
        }
        #endregion

        #region Overrides
        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            var weekNumberWidth = SchedulerViewHelper.GetMonthWeekNumberWidth(this.SchedulerViewInfo.ShowWeekNumber);
            var scrollViewX = this.SchedulerViewInfo.IsRTLLayout ? 0 : weekNumberWidth;
            var monthWeekNumberLayoutX = this.SchedulerViewInfo.IsRTLLayout ? bounds.Width - weekNumberWidth : 0;
            var viewHeaderHeight = this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0 : SchedulerViewHelper.GetViewHeaderHeight(this.SchedulerViewInfo.View, this.SchedulerViewInfo.MonthView.ViewHeaderSettings.Height);
            var height = bounds.Height - viewHeaderHeight;


            var viewCount = SchedulerViewHelper.GetNumberOfVisibleWeeks(this.SchedulerViewInfo.MonthView);
            var inlineViewHeight = SchedulerViewHelper.CalculateInlineViewHeight(viewCount, height / viewCount);
            // The inline view sits right below the row of the open date, at a height worked out
            // from the row height.
            var rowIndex = SchedulerViewHelper.CalculateRowPosition(this);
            var yPos = SchedulerViewHelper.CalculateInlineViewYPosition(viewHeaderHeight, viewCount, height, inlineViewHeight, rowIndex);

            foreach (var view in Children)
            {
                // The month view covers the whole area, including the header and week-number
                // column, because it draws them.
                if (view == this.monthView)
                    view.Arrange(new Rect(0, 0, bounds.Width, bounds.Height));
                else if (view == this.monthResourceScrollView)
                {
                    view.Arrange(new Rect(scrollViewX, 0, bounds.Width - weekNumberWidth, bounds.Height));
                    if (this.SchedulerViewInfo.IsRTLLayout && this.monthResourceScrollView != null)
                    {
                        // In RTL, the resource content is scrolled to its end so the first
                        // resource shows at the right.
                        this.monthResourceScrollView.ScrollToAsync(bounds.Width, this.monthResourceScrollView.ScrollY, false);
                    }
                }
                else if (view == this.MonthInlineScrollView)
                {
                    if (this.SchedulerViewInfo.MonthView.ShowAppointmentsInline && this.MonthInlineScrollView.IsVisible)
                        view.Arrange(new Rect(0, yPos, bounds.Width, inlineViewHeight));
                }
                else if (view == this.HoverView)
                    view.Arrange(new Rect(scrollViewX, 0, bounds.Width - weekNumberWidth, bounds.Height));
                else if (view == this.monthWeekNumberLayout)
                    view.Arrange(new Rect(monthWeekNumberLayoutX, 0, weekNumberWidth, bounds.Height));
                else
                    view.Arrange(new Rect(scrollViewX, viewHeaderHeight, bounds.Width - weekNumberWidth, bounds.Height - viewHeaderHeight));
            }

            return bounds.Size;
        }

        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            // An infinite constraint measures as 0.
            var width = double.IsFinite(widthConstraint) ? widthConstraint : 0;
            var height = double.IsFinite(heightConstraint) ? heightConstraint : 0;
            var weekNumberWidth = SchedulerViewHelper.GetMonthWeekNumberWidth(this.SchedulerViewInfo.ShowWeekNumber);
            var viewHeaderHeight = this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0 : SchedulerViewHelper.GetViewHeaderHeight(this.SchedulerViewInfo.View, this.SchedulerViewInfo.MonthView.ViewHeaderSettings.Height);

            double childWidthConstraint = width - weekNumberWidth;
            double childHeightConstraint = height - viewHeaderHeight;
            var viewCount = SchedulerViewHelper.GetNumberOfVisibleWeeks(this.SchedulerViewInfo.MonthView);
            var inlineViewHeight = SchedulerViewHelper.CalculateInlineViewHeight(viewCount, childHeightConstraint / viewCount);
            foreach (var view in Children)
            {
                if (view == this.monthView)
                    view.Measure(width, height);
                else if (view == this.monthResourceScrollView)
                {
                    // The resource control needs the viewport width to size its columns before the
                    // scroll view measures it.
                    this.monthResourceViewControl?.UpdateViewPortWidth(childWidthConstraint);
                    view.Measure(childWidthConstraint, height);
                }
                else if (view == this.MonthInlineScrollView)
                {
                    if (this.SchedulerViewInfo.MonthView.ShowAppointmentsInline && this.MonthInlineScrollView.IsVisible)
                        view.Measure(width, inlineViewHeight);
                }
                else if (view == this.HoverView)
                    view.Measure(childWidthConstraint, childHeightConstraint);
                else if (view == this.monthWeekNumberLayout)
                    view.Measure(weekNumberWidth, height);
                else
                    view.Measure(childWidthConstraint, childHeightConstraint);
            }
            return new Size(width, height);
        }

        protected override Microsoft.Maui.Layouts.ILayoutManager CreateLayoutManager()
        {
            return new SchedulerLayoutManager(this);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the appointment resizing operation.
        /// </summary>
        /// <param name="e">Represents the touch event.</param>
        private void HandleAppointmentResizing(PointerEventArgs e, List<Rect>? selectedAppointmentRects, (AppointmentViewInfo? startingViewInfo, AppointmentViewInfo? endingViewInfo) spanAppointmentsInfo, double scrollOffSet, double resourceViewHeight)
        {
            if (this.SchedulerViewInfo.AppointmentResizingController != null && e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                double viewHeaderHeight = this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0 : SchedulerViewHelper.GetViewHeaderHeight(this.SchedulerViewInfo.View, this.SchedulerViewInfo.MonthView.ViewHeaderSettings.Height);
                float weekNumberWidth = SchedulerViewHelper.GetMonthWeekNumberWidth(this.SchedulerViewInfo.ShowWeekNumber);
                // Touch points are turned into appointment-view coordinates by adding the scroll
                // offset and removing the week-number column in LTR and the header rows.
                Point touchPos = new(e.TouchPoint.X + scrollOffSet - (this.SchedulerViewInfo.IsRTLLayout ? 0 : weekNumberWidth), e.TouchPoint.Y - viewHeaderHeight - resourceViewHeight);
                if (e.Action == PointerActions.Entered || e.Action == PointerActions.Moved)
                {
                    // While the pointer hovers, the code remembers whether it is on an
                    // appointment's left or right edge, so a following press starts a resize from
                    // that edge.
                    this.appointmentResizeMode = AppointmentResizingHelper.AnyLeftOrRightHit(selectedAppointmentRects, (float)touchPos.X, (float)touchPos.Y, spanAppointmentsInfo);

                    if (this.SchedulerViewInfo.AppointmentResizingController.IsAppointmentResizing)
                        this.SchedulerViewInfo.AppointmentResizingController.IsAppointmentResizingInProgress = true;

                    HandleAppointmentResizingOperation(e, touchPos);

                }
                else if (e.Action == PointerActions.Pressed && this.appointmentResizeMode != null)
                {
                    this.SchedulerViewInfo.AppointmentResizingController.AppointmentResizeMode = this.appointmentResizeMode;
                    this.appointmentsView?.UpdateAppointmentResizingState(true);
                    HandleAppointmentResizingOperation(e, touchPos);
                    SetCancelManipulation();
                }
                else if (e.Action == PointerActions.Released || e.Action == PointerActions.Exited || e.Action == PointerActions.Cancelled)
                {
                    // Finish the touch action of appointment resizing and initialize the appointment resizing variables.
                    HandleAppointmentResizingOperation(e, touchPos);
                    this.appointmentResizeMode = null;
                    this.SchedulerViewInfo.AppointmentResizingController.AppointmentResizeMode = this.appointmentResizeMode;
                    this.appointmentsView?.UpdateAppointmentResizingState(false);
                    this.SchedulerViewInfo.AppointmentResizingController.IsAppointmentResizingInProgress = false;
                }

                // The cursor is updated only while no resize runs, so the resize cursor stays
                // during a resize.
                if (!AppointmentsViewHelper.IsAppointmentResizing(this.SchedulerViewInfo.AppointmentResizingController))
                {
                    AppointmentResizingHelper.SetCursorFor(((Microsoft.Maui.IElementHandler?)this.Handler)?.PlatformView, this.appointmentResizeMode);
                }
            }
        }

        private void SetCancelManipulation()
        {
            if (AppointmentsViewHelper.IsAppointmentDragging(this.SchedulerViewInfo.DragAndDropController) || AppointmentsViewHelper.IsAppointmentResizing(this.SchedulerViewInfo.AppointmentResizingController))
            {
#if WINDOWS
                if (monthResourceViewControl != null && this.monthResourceViewControl.Handler != null &&
                    this.monthResourceViewControl.Handler.PlatformView is UIElement uiElement)
                {
                    uiElement.CancelDirectManipulations();
                }
#endif
            }
        }

        /// <summary>
        /// Handles the appointment resizing operations based on the touch action.
        /// </summary>
        /// <param name="e">Represents the touch event.</param>
        /// <param name="touchPos">The touch position coordinates.</param>
        private void HandleAppointmentResizingOperation(PointerEventArgs e, Point touchPos)
        {
            switch (e.Action)
            {
                case PointerActions.Pressed:
                    this.appointmentsView?.OnAppointmentResizingTouch(touchPos, GestureStatus.Started);
                    break;
                case PointerActions.Moved:
                    this.appointmentsView?.OnAppointmentResizingTouch(touchPos, GestureStatus.Running);
                    break;
                case PointerActions.Released:
                case PointerActions.Cancelled:
                case PointerActions.Exited:
                    this.appointmentsView?.OnAppointmentResizingTouch(touchPos, GestureStatus.Completed);
                    break;
            }
        }

        /// <summary>
        /// Invalidates the semantics of the month view and its appointments.
        /// </summary>
        /// <param name="isCurrentView">The current page view.</param>
        private void InvalidateSemantics(bool isCurrentView = false)
        {
            this.appointmentsView?.InvalidateSemantics();
            this.monthView?.InvalidateSemanticsNode(isCurrentView);
        }

        private void OnSemanticsNodeClick(SemanticsNode node)
        {
            // The point is moved 1 unit inside the node, so it falls in that cell and not on its
            // border.
            Point tapPoint = new Point(node.Bounds.Left + 1, node.Bounds.Top + 1);
            // Semantic taps give content coordinates, so header and week-number offsets are not
            // subtracted.
            OnInteractionEvent(tapPoint, true, 1, true, false, false);
        }

        private void OnAppointmentSemanticsClick(SemanticsNode node)
        {
            var list = this.appointmentsView.GetSelectedAppointmentViewRect(new Point(node.Bounds.Left, node.Bounds.Top), out var appointmentView);
            Color appSelectionColor = SchedulerViewHelper.BrushToColorConverter(this.SchedulerViewInfo.SelectedAppointmentBackground);

            if (appointmentView != null && list != null && list.Count > 0)
            {
                this.SchedulerViewInfo.TriggerSchedulerInteractionEvent(true, 1, null, SchedulerElement.Appointment, new List<object>() { appointmentView });
                this.selectionView.UpdateSelection(null, list, this.SchedulerViewInfo.SelectedAppointmentBackground != null ? appSelectionColor : SelectionHelper.GetAppointmentSelectionColor(appointmentView.Background));
            }
        }

        /// <summary>
        /// Adds the Week number Layout to the scheduler.
        /// </summary>
        private void AddWeekNumberLayout()
        {
            if (this.SchedulerViewInfo.ShowWeekNumber)
            {
                if (this.monthWeekNumberLayout == null)
                {
                    monthWeekNumberLayout = new MonthWeekNumberLayout(this.SchedulerViewInfo, VisibleDates);
                    Add(this.monthWeekNumberLayout);
                }
            }
            else
            {
                if (this.monthWeekNumberLayout != null)
                {
                    Remove(this.monthWeekNumberLayout);
                    this.monthWeekNumberLayout.DisconnectHandlers();
                    this.monthWeekNumberLayout = null;
                }
            }
        }

        /// <summary>
        /// Adds the month view resource view control.
        /// </summary>
        private void AddMonthViewResource()
        {
            if (this.monthResourceViewControl == null)
            {
                // The month view is passed in as well, so the resource control can size its
                // columns from it.
                this.monthResourceViewControl = new MonthResourceViewControl(this.SchedulerViewInfo, this, this.monthView!);

                this.monthResourceScrollView = new ScrollViewExt()
                {
                    Orientation = ScrollOrientation.Horizontal,
                    Content = this.monthResourceViewControl
                };
                this.monthResourceScrollView.Scrolled += MonthResourceScrollView_Scrolled;
                Add(this.monthResourceScrollView);
                // In vertical navigation no resource header is added.
                if (this.SchedulerViewInfo.MonthView.NavigationDirection != SchedulerMonthNavigationDirection.Vertical)
                    AddMonthResourceLayout();
                this.monthResourceViewControl.Add(this.monthView!);
                this.monthResourceViewControl.Add(this.appointmentsView!);
                this.monthResourceViewControl.Add(this.selectionView!);
                this.monthResourceViewControl.Add(this.HoverView);
            }
        }

        private void AddMonthResourceLayout()
        {
            if (this.monthResourceViewControl != null && this.monthResourceLayout == null)
            {
                this.monthResourceLayout = new ResourceHeaderLayout(this.SchedulerViewInfo, this);
                this.monthResourceLayout.UpdateMonthVisibleDate(this.VisibleDates, this.disabledDates);
                this.monthResourceViewControl.Add(this.monthResourceLayout);
                this.monthResourceViewControl.UpdateResourceLayout(this.monthResourceLayout);
            }
        }

        /// <summary>
        /// Handles the scrolled event of the MonthViewResourceScrollView.
        /// This event is triggered when the MonthViewResourceScrollView is scrolled.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void MonthResourceScrollView_Scrolled(object? sender, ScrolledEventArgs e)
        {
            this.SchedulerViewInfo.HideAppointmentTooltip();

            if (SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(this.SchedulerViewInfo))
                this.SchedulerViewInfo.UpdateResourceScrollChange(e.ScrollX, false);
        }

        /// <summary>
        /// Invokes this method for handling the gesture interaction.
        /// </summary>
        /// <param name="tapPoint">Represents the tap point.</param>
        /// <param name="isTapped">Represents the tap or long press.</param>
        /// <param name="tapCount">Represents the tap count.</param>
        /// <param name="isSemantic">Represents whether this event is triggered from semantic node or not.</param>
        /// <param name="isRightTapped">Represents whether this event is triggered from mouse right tap or not.</param>
        /// <param name="showContextMenu">Represents whether context menu should shown or not.</param>
        private void OnInteractionEvent(Point tapPoint, bool isTapped, int tapCount = 1, bool isSemantic = false, bool isRightTapped = false, bool showContextMenu = false)
        {
            var viewHeaderHeight = this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0 : SchedulerViewHelper.GetViewHeaderHeight(this.SchedulerViewInfo.View, this.SchedulerViewInfo.MonthView.ViewHeaderSettings.Height);
            var resourceHeaderHeight = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) && this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Horizontal ? ResourceViewHelper.GetTimelineResourceTotalHeight(this.SchedulerViewInfo) : 0;
            float weekNumberWidth = SchedulerViewHelper.GetMonthWeekNumberWidth(this.SchedulerViewInfo.ShowWeekNumber);
            var isResourceViewDesktop = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo);
            double viewWidth = isResourceViewDesktop ? this.monthView!.Width : Width - weekNumberWidth;
            double viewHeight = Height - viewHeaderHeight - resourceHeaderHeight;
            var isRTLLayout = this.SchedulerViewInfo.IsRTLLayout;
            double touchXPosition = isRTLLayout ? Width - tapPoint.X - weekNumberWidth : tapPoint.X - weekNumberWidth;
            // touchXPosition finds the week-number column. touchXPosition1 is the X used for
            // picking a date, mirrored in RTL.
            double touchXPosition1 = isRTLLayout ? viewWidth - tapPoint.X : isSemantic ? tapPoint.X : tapPoint.X - weekNumberWidth;
            double touchYPosition = isSemantic ? tapPoint.Y : tapPoint.Y - viewHeaderHeight - resourceHeaderHeight;
            double touchYPosition1 = touchYPosition;
            Point tapPoint1 = isRTLLayout ? new Point(Width - tapPoint.X, tapPoint.Y) : tapPoint;
            var numberOfWeeks = SchedulerViewHelper.GetNumberOfVisibleWeeks(this.SchedulerViewInfo.MonthView);
            int visibleColumnCount = NonWorkingDaysHelper.GetVisibleColumnCount(this.SchedulerViewInfo.MonthView);
            var inlineViewInfo = this.CanShowAppointmentsInlineView();

            double scrollOffset = 0;
            SchedulerResource? schedulerResource = null;
            Point tapPointXCord = tapPoint;

            if (isResourceViewDesktop)
            {
                scrollOffset = this.monthResourceScrollView != null ? this.SchedulerViewInfo.IsRTLLayout ? this.monthResourceScrollView.ScrollX : this.monthResourceScrollView.ScrollX : 0;
                touchXPosition1 = isRTLLayout ? touchXPosition1 - scrollOffset : touchXPosition1 + scrollOffset;
                tapPointXCord.X = this.SchedulerViewInfo.IsRTLLayout ? scrollOffset + tapPoint.X : scrollOffset + tapPoint.X - weekNumberWidth;
                schedulerResource = ResourceViewHelper.GetSelectedHorizontalResourceView(this.SchedulerViewInfo, tapPointXCord.X, this.monthView!.Width);
            }

            // On mobile, only the selected resource is shown, so taps belong to that resource.
            if (SchedulerViewHelper.IsHorizontalResourceViewMobile(this.SchedulerViewInfo) && this.SchedulerViewInfo.SchedulerResources != null && this.SchedulerViewInfo.SchedulerResources.Count > 0)
                schedulerResource = this.SchedulerViewInfo.SchedulerResources.FirstOrDefault(r => r.Id.Equals(this.SchedulerViewInfo.ResourceView.SelectedResourceId));

            if (this.MonthInlineScrollView != null && this.MonthInlineScrollView.IsVisible)
            {
                var bounds = this.MonthInlineScrollView.Bounds;
                bounds = bounds.Inflate(1, 1);
                if (bounds.Contains(tapPointXCord))
                {
                    return;
                }
            }

            int rowIndex = (int)(touchYPosition1 / (viewHeight / numberOfWeeks));
            int resourceIndex = ResourceViewHelper.GetResourceIndex(this.SchedulerViewInfo.SchedulerResources, schedulerResource?.Id);
            double inlineViewHeight = SchedulerViewHelper.CalculateInlineViewHeight(numberOfWeeks, viewHeight / numberOfWeeks);
            SchedulerViewHelper.AdjustYPositionForDateCalculationWithInlineView(this.SchedulerViewInfo, inlineViewInfo, rowIndex, resourceIndex, visibleColumnCount, inlineViewHeight, ref touchYPosition1);


            // A negative X lands in the week-number column. The week number is taken from the
            // first week start plus the row index times 7 days.
            if (touchXPosition < 0)
            {
                //week number cell
                if (touchYPosition > 0 && this.SchedulerViewInfo.ShowWeekNumber)
                {
                    DateTime firstDay = SchedulerDateTimeHelper.GetWeekStartDate(VisibleDates);
                    int weekRowIndex = (int)(touchYPosition1 / (viewHeight / numberOfWeeks));
                    int weekNumber = SchedulerViewHelper.GetWeekNumber(this.SchedulerViewInfo.CalendarType, firstDay.AddDays(weekRowIndex * 7), this.SchedulerViewInfo.FirstDayOfWeek);
                    var selectedDate = SelectionHelper.GetMonthViewSelectedDate(new Point(0, touchYPosition1), this.SchedulerViewInfo, true, VisibleDates, viewWidth, viewHeight);
                    this.SchedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped, tapCount, selectedDate, SchedulerElement.WeekNumber, null, weekNumber: weekNumber, isRightTapped: isRightTapped);
                }

                return;
            }

            // A negative Y lands in the view header. Taps above it, on the resource header, are
            // ignored.
            if (touchYPosition < 0)
            {
                //view header cell
                if (tapPoint.Y > resourceHeaderHeight)
                {
                    DateTime? selectedDate = SelectionHelper.GetMonthViewSelectedDate(new Point(touchXPosition1, 0), this.SchedulerViewInfo, true, VisibleDates, viewWidth, Height - viewHeaderHeight - resourceHeaderHeight);
                    this.SchedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped, tapCount, selectedDate, SchedulerElement.ViewHeader, null, selectedResource: schedulerResource, isRightTapped: isRightTapped);
                }

                return;
            }

            var rects = this.appointmentsView.GetSelectedAppointmentViewRect(new Point(tapPoint.X + scrollOffset - (isRTLLayout ? 0 : weekNumberWidth), touchYPosition), out SchedulerAppointment? schedulerAppointment);
            // Cell selection drawn with a background or template goes behind appointments when no
            // appointment is hit, and above them when one is.
            if (this.SchedulerViewInfo.CellSelectionView.Background != null || this.SchedulerViewInfo.CellSelectionView.Template != null)
                UpdateSelectionViewsZIndex(schedulerAppointment);

            if (schedulerAppointment != null && rects != null && rects.Count > 0)
            {
                DateTime? selectedDate = SelectionHelper.GetMonthViewSelectedDate(new Point(touchXPosition1, touchYPosition1), this.SchedulerViewInfo, false, VisibleDates, viewWidth, viewHeight);
                Color appSelectionColor = SchedulerViewHelper.BrushToColorConverter(this.SchedulerViewInfo.SelectedAppointmentBackground);
                this.SchedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped, tapCount, selectedDate, SchedulerElement.Appointment, new List<object>() { schedulerAppointment }, selectedResource: schedulerResource, isRightTapped: isRightTapped);

                // Selection view repainting not required when a context opens at selected position.
                if (isTapped || isRightTapped)
                    this.selectionView.UpdateSelection(null, rects, this.SchedulerViewInfo.SelectedAppointmentBackground != null ? appSelectionColor : SelectionHelper.GetAppointmentSelectionColor(schedulerAppointment.Background));

                if (showContextMenu)
                {
                    Point tapLocalPoint = AppointmentsViewHelper.GetContainerPoints(tapPoint1, ((Microsoft.Maui.IElementHandler?)this.Handler)?.PlatformView, this.SchedulerViewInfo.PlatformView, isAllDay: false, isVirtualizationNeeded: this.SchedulerViewInfo.IsVirtualizationNeeded);
                    this.SchedulerViewInfo.ShowContextMenu(SchedulerContextMenuType.Appointment, null, schedulerAppointment, schedulerAppointment.StartTime, tapLocalPoint);
                }

                if (this.CanShowAppointmentsInlineView().ShouldShowInlineView == true)
                {
                    CloseInlineView();
                }

            }
            else
            {
                DateTime? selectedDate = SelectionHelper.GetMonthViewSelectedDate(new Point(touchXPosition1, touchYPosition1), this.SchedulerViewInfo, false, VisibleDates, viewWidth, viewHeight);
                if (selectedDate == null || !SelectionHelper.CanSelectMonthCell((DateTime)selectedDate, VisibleDates, this.disabledDates, this.SchedulerViewInfo.MinimumDateTime, this.SchedulerViewInfo.MaximumDateTime, this.SchedulerViewInfo.MonthView))
                    return;

                // Only a single tap opens or toggles the inline view. Other interactions on a cell
                // close it.
                if (this.SchedulerViewInfo.MonthView.ShowAppointmentsInline && isTapped == true && tapCount == 1)
                {
                    this.HandleInlineViewTap(((DateTime)selectedDate), schedulerResource);
                }
                else if (this.CanShowAppointmentsInlineView().ShouldShowInlineView == true)
                {
                    CloseInlineView();
                }

                var appointments = this.appointmentsView.GetSelectedCellAppointments((DateTime)selectedDate, schedulerResource);
                UpdateSelectedDate(isTapped, tapCount, selectedDate, SchedulerElement.SchedulerCell, appointments, schedulerResource, isRightTapped: isRightTapped);

                if (isTapped || isRightTapped)
                    this.monthView.UpdateSelectedDate((DateTime)selectedDate);

                if (showContextMenu)
                {
                    Point tapLocalPoint = AppointmentsViewHelper.GetContainerPoints(tapPoint1, ((Microsoft.Maui.IElementHandler?)this.Handler)?.PlatformView, this.SchedulerViewInfo.PlatformView, isAllDay: false, isVirtualizationNeeded: this.SchedulerViewInfo.IsVirtualizationNeeded);
                    this.SchedulerViewInfo.ShowContextMenu(SchedulerContextMenuType.SchedulerCell, null, null, selectedDate, tapLocalPoint);
                }
            }
        }

        /// <summary>
        /// Updates the selection based on the passed date.
        /// </summary>
        /// <param name="isTapped">Represents the tap or long press.</param>
        /// <param name="tapCount">Represents the tap count.</param>
        /// <param name="selectedDate">Represents the selected date to update a selection.</param>
        /// <param name="element">Represents the scheduler element.</param>
        /// <param name="appointments">Represents the list of appointments.</param>
        /// <param name="selectedResource">Represents the resource that is associated with the selection.</param>
        /// <param name="isRightTapped">Represents whether this event is triggered from mouse right tap or not.</param>
        private void UpdateSelectedDate(bool isTapped, int tapCount, DateTime? selectedDate, SchedulerElement element, List<object> appointments, SchedulerResource ? selectedResource = null, bool isRightTapped = false)
        {
            this.SchedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped, tapCount, selectedDate, element, appointments, selectedResource: selectedResource, isRightTapped: isRightTapped);
            if (isTapped || isRightTapped)
            {
                UpdateSelection(selectedDate);
            }
        }

        /// <summary>
        /// Updates the selection view when key navigation done.
        /// </summary>
        /// <param name="args">The arguments of the event.</param>
        /// <param name="oldSelectedDate">The date before selection changed.</param>
        /// <param name="schedulerResource">Represents the resource instance which will map the calendar's resources property.</param>
        private void UpdateSelectionOnKeyNavigation(KeyEventArgs args, DateTime oldSelectedDate, SchedulerResource? schedulerResource = null)
        {
            DateTime? newDate;

            (newDate, schedulerResource) = KeyNavigationHelper.GetMonthKeyNavigationDate(this.SchedulerViewInfo, args, oldSelectedDate, this.VisibleDates, schedulerResource);

            ValidateDateOnKeyNavigation(args, oldSelectedDate, newDate, schedulerResource);
        }


        /// <summary>
        /// Validates the date on key navigation.
        /// </summary>
        /// <param name="args">The arguments of the event.</param>
        /// <param name="oldSelectedDate">The date before selection changed.</param>
        /// <param name="newDate">The new date that is used to update the selection.</param>
        /// <param name="schedulerResource">Represents the resource instance which will map the calendar's resources property.</param>
        private void ValidateDateOnKeyNavigation(KeyEventArgs args, DateTime oldSelectedDate, DateTime? newDate, SchedulerResource? schedulerResource = null)
        {
            if (newDate == null)
                return;
            var isResource = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo);
            var isHorizontalNavigation = args.Key == KeyboardKey.Right || args.Key == KeyboardKey.Left;
            var isCrossResourceMonthSwipeAllowed = !isResource || !isHorizontalNavigation || IsCrossResourceMonthSwipeAllowed(args, oldSelectedDate, newDate.Value);

            // Non-working days are hidden columns, so navigation repeats from that date in the
            // same direction until it lands on a shown day.
            if (NonWorkingDaysHelper.IsDateNonWorkingDay(newDate.Value.DayOfWeek, this.SchedulerViewInfo.MonthView))
            {
                UpdateSelectionOnKeyNavigation(args, newDate.Value, schedulerResource);
            }
            else if (!this.VisibleDates.Contains(newDate.Value.Date) ||
                      (this.SchedulerViewInfo.MonthView.NumberOfVisibleWeeks == 6
                        && oldSelectedDate.Month != newDate.Value.Month
                        && VisibleDates[15].Month != newDate.Value.Month
                        && isCrossResourceMonthSwipeAllowed))
            {
                this.SchedulerViewInfo.SwipeOnKeyNavigation(args, newDate.Value, schedulerResource);
            }
            else if (!SelectionHelper.CanSelectMonthCell(((DateTime)newDate).Date, VisibleDates, this.disabledDates, this.SchedulerViewInfo.MinimumDateTime, this.SchedulerViewInfo.MaximumDateTime, this.SchedulerViewInfo.MonthView))
            {
                // Disabled dates are stepped over by repeating the navigation from them. Dates
                // outside the minimum or maximum are not stepped over, so the selection stays
                // where it was.
                if (this.disabledDates.Contains(newDate.Value.Date) == true)
                {
                    UpdateSelectionOnKeyNavigation(args, newDate.Value, schedulerResource);
                }
            }
            else
            {
                if (this.CanShowAppointmentsInlineView().ShouldShowInlineView == true)
                    CloseInlineView();
                var appointments = this.appointmentsView.GetSelectedCellAppointments(newDate.Value);
                this.SchedulerViewInfo.TriggerSchedulerInteractionEvent(false, 0, newDate, SchedulerElement.SchedulerCell, appointments, selectedResource: schedulerResource, isKeyNavigation: true);
                UpdateSelection(newDate, selectedResource: schedulerResource);

                if (isResource && isHorizontalNavigation)
                    UpdateScrollOnKeyNavigation(newDate.Value);
            }
        }
        /// <summary>
        /// With horizontal resources, the left and right keys may turn the page only from the
        /// outermost resource. Left turns back from the first resource, and right turns forward
        /// from the last. In RTL the first and last resource indices trade places.
        /// </summary>
        private bool IsCrossResourceMonthSwipeAllowed(KeyEventArgs args, DateTime oldSelectedDate, DateTime newDate)
        {

            if (oldSelectedDate.Month == newDate.Month)
                return false;

            var resourceCount = this.SchedulerViewInfo.SchedulerResources?.Count ?? 0;
            // An unknown selected resource gives -1. That matches no boundary, so the page never
            // turns.
            var selectedResourceIndex = this.SchedulerViewInfo.SchedulerResources?.FindIndex(r => r.Id.Equals(this.SchedulerViewInfo.ResourceView.SelectedResourceId)) ?? -1;
            var isRTL = this.SchedulerViewInfo.IsRTLLayout;
            var firstResourceBoundary = isRTL ? resourceCount - 1 : 0;
            var lastResourceBoundary = isRTL ? 0 : resourceCount - 1;

            return args.Key == KeyboardKey.Left
                    ? (selectedResourceIndex == firstResourceBoundary && newDate < oldSelectedDate)
                    : (selectedResourceIndex == lastResourceBoundary && newDate > oldSelectedDate);
        }

        /// <summary>
        /// Handles the appointment tooltip based on the provided information.
        /// </summary>
        /// <param name="tapPoint">The point on the screen where the user tapped or touched, used to determine tooltip positioning.</param>
        /// <param name="schedulerAppointment">The appointment for which tooltip information is being displayed.</param>
        private void HandleAppointmentToolTip(Point tapPoint, SchedulerAppointment? schedulerAppointment)
        {
            if (schedulerAppointment != null)
            {
                // Tooltips are hidden during a drag, so they do not follow the dragged
                // appointment.
                if (this.SchedulerViewInfo.DragAndDropController == null || (this.SchedulerViewInfo.DragAndDropController != null && !this.SchedulerViewInfo.DragAndDropController.IsAppointmentDragging))
                {
                    Point appPoints = AppointmentsViewHelper.GetContainerPoints(tapPoint, ((Microsoft.Maui.IElementHandler?)this.Handler)?.PlatformView, this.SchedulerViewInfo.PlatformView, isAllDay: false, isVirtualizationNeeded: this.SchedulerViewInfo.IsVirtualizationNeeded);
                    this.SchedulerViewInfo.ShowAppointmentTooltip(appPoints, schedulerAppointment);
                    return;
                }
            }
            this.SchedulerViewInfo.HideAppointmentTooltip();
        }

        /// <summary>
        /// Updates the scroll position based on the key navigation event.
        /// </summary>
        private void UpdateScrollOnKeyNavigation(DateTime newDate)
        {
            if (this.monthResourceScrollView == null || !SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo))
                return;

            var dateIndex = this.VisibleDates.IndexOf(newDate.Date);
            if (dateIndex < 0)
                return;

            var resourceIndex = this.SchedulerViewInfo.SchedulerResources?.FindIndex(
                r => r.Id.Equals(this.SchedulerViewInfo.ResourceView.SelectedResourceId)) ?? 0;
            if (resourceIndex < 0)
                resourceIndex = 0;

            var visibleColumnCount = NonWorkingDaysHelper.GetVisibleColumnCount(this.SchedulerViewInfo.MonthView);
            var resourceCount = this.SchedulerViewInfo.SchedulerResources?.Count ?? 1;
            double weekNumberWidth = SchedulerViewHelper.GetMonthWeekNumberWidth(this.SchedulerViewInfo.ShowWeekNumber);
            var availableWidth = (this.DesiredSize.Width > 0 ? this.DesiredSize.Width : this.Width) - weekNumberWidth;
            var viewPortWidth = SchedulerViewHelper.HorizontalResourceViewDesktopViewPortWidth(this.SchedulerViewInfo, availableWidth);
            // Cell width spreads the viewport across every resource's columns. Example: 2100 / (7
            // * 3) = 100.
            var cellWidth = viewPortWidth / (visibleColumnCount * resourceCount);

            // The visible columns repeat for every resource, so the absolute column is offset by the resource index.
            var allVisibleColumnIndex = resourceIndex * visibleColumnCount + dateIndex % visibleColumnCount;
            var expectedScrollX = this.SchedulerViewInfo.IsRTLLayout
                ? viewPortWidth - ((allVisibleColumnIndex + 1) * cellWidth)
                : allVisibleColumnIndex * cellWidth;

            var currentScrollX = this.monthResourceScrollView.ScrollX;
            var scrollViewWidth = this.monthResourceScrollView.Frame.Width;
            var shouldScroll = false;

            var rightEdge = this.SchedulerViewInfo.IsRTLLayout
                ? this.monthResourceScrollView.ScrollX - scrollViewWidth
                : this.monthResourceScrollView.ScrollX + scrollViewWidth;

            // If the target cell lies past the trailing edge, scroll just far enough to bring its
            // far side into view. If it lies before the leading edge, scroll to its start.
            if ((!this.SchedulerViewInfo.IsRTLLayout && rightEdge < (expectedScrollX + cellWidth)) ||
                (this.SchedulerViewInfo.IsRTLLayout && rightEdge > (expectedScrollX - cellWidth)))
            {
                currentScrollX = this.SchedulerViewInfo.IsRTLLayout ? expectedScrollX - cellWidth + scrollViewWidth : expectedScrollX + cellWidth - scrollViewWidth;
                shouldScroll = true;
            }
            else if ((!this.SchedulerViewInfo.IsRTLLayout && this.monthResourceScrollView.ScrollX > expectedScrollX) ||
                     (this.SchedulerViewInfo.IsRTLLayout && this.monthResourceScrollView.ScrollX < expectedScrollX))
            {
                currentScrollX = this.SchedulerViewInfo.IsRTLLayout ? this.monthResourceScrollView.ScrollX + cellWidth : expectedScrollX;
                shouldScroll = true;
            }

            if (shouldScroll)
            {
                this.monthResourceScrollView.ScrollToAsync(currentScrollX, this.monthResourceScrollView.ScrollY, true);
            }
        }

        /// <summary>
        /// Handles the drag drop operation in scheduler view.
        /// </summary>
        /// <param name="e">Represents the touch event.</param>
        private void HandleDragDropOperation(PointerEventArgs e, float weekNumberWidth, double viewHeaderHeight, double resourceHeaderHeight, double scrollXOffset)
        {
            var dragAndDropController = this.SchedulerViewInfo;
            if (dragAndDropController.MonthView.AppointmentDisplayMode != SchedulerMonthAppointmentDisplayMode.Text)
                return;

            var isRtl = this.SchedulerViewInfo.IsRTLLayout;
            var touchPosX = e.TouchPoint.X - (isRtl ? 0 : weekNumberWidth);
            touchPosX += scrollXOffset;
            var touchPosY = e.TouchPoint.Y - viewHeaderHeight - resourceHeaderHeight;
            var touchPos = new Point(touchPosX, touchPosY);
            switch (e.Action)
            {
                case PointerActions.Pressed:
                    // The press time is stored so a touch move only starts a drag after the hold
                    // time. A mouse drags right away.
                    this.firstTouchTime = DateTime.Now;
                    appointmentsView?.OnTouch(touchPos, GestureStatus.Started);
                    break;
                case PointerActions.Moved:
                    var longHoldTime = SchedulerDateTimeHelper.GetDragDropHoldTimeMilliseconds();
                    if (e.PointerDeviceType == PointerDeviceType.Mouse)
                    {
                        appointmentsView?.OnTouch(touchPos, GestureStatus.Running);
                    }
                    else if (e.PointerDeviceType == PointerDeviceType.Touch && this.firstTouchTime != null && DateTime.Now.Subtract((DateTime)this.firstTouchTime).TotalMilliseconds > longHoldTime)
                    {
                        appointmentsView?.OnTouch(touchPos, GestureStatus.Running);
                    }

                    break;
                case PointerActions.Released:
                    appointmentsView?.OnTouch(touchPos, GestureStatus.Completed);
                    this.HoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
                    break;
            }
        }

        private void LongPressTimer_Tick(object? sender, EventArgs e)
        {
            this.isHoldingTriggered = true;
            OnInteractionEvent(this.longPressedPoint, false, 1, false, false, true);
            appointmentsView?.EnableAppointmentDragging();
            // The tick runs only once, because StopLongPressTimer stops the timer and detaches
            // this handler.
            this.StopLongPressTimer();
        }

        private void StartLongPressTimer()
        {
            if (this.longPressTimer != null)
            {
                // Start attaches the handler and Stop detaches it. An unbalanced pair would fire
                // the handler more than once on a tick.
                this.longPressTimer.Tick += LongPressTimer_Tick;
                this.longPressTimer.Start();
            }
        }

        private void StopLongPressTimer()
        {
            if (this.longPressTimer != null)
            {
                this.longPressTimer.Tick -= LongPressTimer_Tick;
                this.longPressTimer.Stop();
            }
        }

        private void UpdateSelectionViewsZIndex(SchedulerAppointment? appointmentView = null, bool isHover = false)
        {
            if (appointmentView != null)
            {
                if (isHover)
                {
                    if (this.HoverView != null)
                        this.HoverView.ZIndex = Children.Count;
                }
                else
                {
                    // The selection goes just below the hover view when an appointment is under
                    // it, and below everything otherwise.
                    this.selectionView.ZIndex = Children.Count - 1;
                }
            }
            else
            {
                if (isHover)
                {
                    if (this.HoverView != null)
                        this.HoverView.ZIndex = -1;
                }
                else
                {
                    this.selectionView.ZIndex = -1;
                }
            }
        }


        private void OpenInlineView(DateTime selectedDate, List<object>? appointments)
        {
            if (this.MonthInlineScrollView == null)
            {
                this.MonthInlineScrollView = new MonthInlineScrollView(this.SchedulerViewInfo);
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.SchedulerViewInfo) && this.monthResourceViewControl != null)
                    this.monthResourceViewControl.Add(this.MonthInlineScrollView);
                else
                    Children.Add(this.MonthInlineScrollView);
            }

            if (appointments != null && appointments.Count > 0)
            {
                // Entries that are not SchedulerAppointment are left out. An empty list shows only
                // the date.
                var appList = appointments.OfType<SchedulerAppointment>().ToList();
                this.MonthInlineScrollView.UpdateAppointments(selectedDate, appList);
            }
            else
            {
                this.MonthInlineScrollView.UpdateAppointments(selectedDate);
            }

            MonthInlineScrollView.IsVisible = true;

            if (monthView != null)
            {
                monthView.InvalidateDrawable();
                monthView.InvalidateMeasure();
            }

            if (appointmentsView != null)
            {
                appointmentsView.InvalidateDrawable();
                appointmentsView.InvalidateMeasure();
            }

            if (selectionView != null)
            {
                selectionView.InvalidateDrawable();
                selectionView.InvalidateMeasure();
            }

            if (this.MonthInlineScrollView != null)
            {
                MonthInlineScrollView.InvalidateMeasure();
                this.HoverView?.UpdateMouseHover(null, null, false, null, null, false, 0);
            }
        }

        private bool ScrollHorizontalDuringResize(double scrollDelta)
        {
            if (this.monthResourceScrollView == null)
                return false;

            var currentScrollX = this.monthResourceScrollView.ScrollX;
            // The maximum scroll is the content width minus the viewport width, and never less
            // than zero. A step that would pass either end is dropped and reports that no scroll
            // happened.
            var maxScrollX = Math.Max(0, this.monthResourceScrollView.ContentSize.Width - this.monthResourceScrollView.Width);
            var targetScrollX = currentScrollX + scrollDelta;

            bool didScroll = targetScrollX >= 0 && targetScrollX <= maxScrollX;
            if (!didScroll)
            {
                return false;
            }

            this.monthResourceScrollView.ScrollToAsync(targetScrollX, this.monthResourceScrollView.ScrollY, animated: false);
            return didScroll;
        }
        #endregion
    }
}
