using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;
using Microsoft.Maui.Layouts;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

namespace Syncfusion.Maui.Scheduler
{
	/// <summary>
	/// Layout for all-day appointments in the scheduler's day view.
	/// </summary>
	internal class AllDayAppointmentsLayout : SchedulerLayout, ITouchListener
	{
		#region Fields

		/// <summary>
		/// Appointments View object to store all day appointments view
		/// </summary>
		private AllDayAppointmentsView appointmentsView;

		/// <summary>
		/// Selection view to show all day selection view
		/// </summary>
		private SelectionView? selectionView;

		/// <summary>
		/// Hover view to show all day mouse hover.
		/// </summary>
		private SchedulerMouseHoverView? hoverView;

		/// <summary>
		/// To store all day layout height
		/// </summary>
		private double allDayLayoutHeight;

		/// <summary>
		/// To store scheduler view information.
		/// </summary>
		private ISchedulerViewInfo schedulerViewInfo;

		/// <summary>
		/// To store dayView Interaction handler.
		/// </summary>
		private IDaysViewInteraction dayViewInteraction;

		/// <summary>
		/// To store visible dates.
		/// </summary>
		private List<DateTime> visibleDates;

		/// <summary>
		/// To store visible appointments.
		/// </summary>
		private List<SchedulerAppointment> visibleAppointments;

		/// <summary>
		/// To store the disabled dates 
		/// </summary>
		private List<DateTime> disabledDates;

		/// <summary>
		/// To store the scroll position with respect to the y axis.
		/// </summary>
		private double scrollYPosition;

		/// <summary>
		/// To store the scroll position with respect to the x axis.
		/// </summary>
		private double scrollXPosition;

		/// <summary>
		/// To store first touch time in desktop
		/// </summary>
		private DateTime? firstTouchTime;

		/// <summary>
		/// To store long press timer
		/// </summary>
		private IDispatcherTimer? longPressTimer;

		/// <summary>
		/// To store all day appointments template view.
		/// </summary>
		private AllDayAppointmentsTemplateView? allDayAppointmentsTemplateView;

		/// <summary>
		/// To store long pressed point
		/// </summary>
		private Point longPressedPoint;

		/// <summary>
		/// To store the offset with respect to the x axis.
		/// </summary>
		private double scrollXOffset;

		/// <summary>
		/// The property is used to store the view port width.
		/// </summary>
		private double viewPortWidth;
		
		/// <summary>
		/// Appointment resize view
		/// </summary>
		private AppointmentResizeView? appointmentResizeView;

		/// <summary>
		/// Appointment resize rectangle view
		/// </summary>
		private AppointmentResizeRectangle? appointmentResizeRectangle;

		/// <summary>
		/// To store resize mode 
		/// </summary>
		private AppointmentResizeEdge? appointmentResizeMode;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AllDayAppointmentsLayout" /> class. 
		/// </summary>
		/// <param name="visibleAppointments">appointments with current view range</param>
		/// <param name="visibleDates">Dates to be highlighted if view supports</param>
		/// <param name="schedulerViewInfo">SchedulerViewInfo with current view properties</param>
		/// <param name="timeRulerWidth">time ruler width</param>
		/// <param name="dayViewInteraction">Interaction handler for events</param>
		/// <param name="disabledDates">The disabled dates</param>
		/// <param name="semanticsNodeClick">Semantics tap gesture function associated to the layout.</param>
		internal AllDayAppointmentsLayout(
			List<SchedulerAppointment> visibleAppointments, 
			List<DateTime> visibleDates, 
			ISchedulerViewInfo schedulerViewInfo, 
			double timeRulerWidth,
			IDaysViewInteraction dayViewInteraction,
			List<DateTime> disabledDates,
			Action<SemanticsNode, bool> semanticsNodeClick)
		{
			this.schedulerViewInfo = schedulerViewInfo;
			this.dayViewInteraction = dayViewInteraction;

			allDayLayoutHeight = 0;
			this.visibleDates = visibleDates;
			this.disabledDates = disabledDates;
			this.visibleAppointments = visibleAppointments;

			appointmentsView = new AllDayAppointmentsView(visibleAppointments, visibleDates, schedulerViewInfo, dayViewInteraction, semanticsNodeClick);
			Add(appointmentsView);
			selectionView = new SelectionView(schedulerViewInfo, visibleDates);
			Add(selectionView);
			selectionView.InputTransparent = true;
			hoverView = new SchedulerMouseHoverView(schedulerViewInfo, visibleDates);
			hoverView.InputTransparent = true;
			Add(hoverView);
			this.AddTouchListener(this);
			longPressTimer = Dispatcher.CreateTimer();
			longPressTimer.Interval = TimeSpan.FromMilliseconds(300);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value representing the "all-day" appointment height
		/// </summary>
		private double AllDayAppointmentHeight
		{
			get
			{
				// The extra 1 adds a one-unit gap per row. Every height computed here uses this
				// value, not the raw setting.
				return this.schedulerViewInfo.DaysView.AllDayAppointmentHeight + 1;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Executes operations based on pointer actions
		/// </summary>
		/// <param name="e">Pointer Action Events</param>
		void ITouchListener.OnTouch(PointerEventArgs e)
		{
			AppointmentViewInfo? appointmentViewInfo = this.appointmentsView?.GetAppointmentViewInfo(e.TouchPoint);
			List<Rect>? selectedAppointmentRects = null;

			if (appointmentViewInfo != null)
			{
				selectedAppointmentRects = new List<Rect> { appointmentViewInfo.AppointmentViewRect };
			}

			// Resizing is handled only in multi-day views; in a horizontal resource desktop layout
			// it also requires IsResourceType.
			if (!SchedulerViewHelper.IsSingleNumberOfDay(this.schedulerViewInfo.View, this.schedulerViewInfo.DaysView.NumberOfVisibleDays))
			{
				if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo))
				{
					if (SchedulerViewHelper.IsResourceType(this.schedulerViewInfo))
					{
						this.HandleAppointmentResizing(e, selectedAppointmentRects);
					}
				}
				else
				{
					this.HandleAppointmentResizing(e, selectedAppointmentRects);
				}
			}

			// Drag and drop is fed pointer events only when no resize is in progress, so one
			// gesture cannot start both.
			if (!AppointmentsViewHelper.IsAppointmentResizing(this.schedulerViewInfo.AppointmentResizingController))
			{
				this.HandleDragDropOperation(e);
			}

			if (e.PointerDeviceType == PointerDeviceType.Mouse)
			{
				this.HandleAppointmentToolTip(e.TouchPoint);

				if (e.Action == PointerActions.Released || e.Action == PointerActions.Cancelled || e.Action == PointerActions.Exited)
				{
					this.schedulerViewInfo.HideAppointmentTooltip();
				}
			}

			if (e.PointerDeviceType == PointerDeviceType.Mouse)
			{
				if (e.Action == PointerActions.Pressed)
				{
					longPressedPoint = e.TouchPoint;
					this.StartLongPressTimer();
				}
				else if (e.Action == PointerActions.Moved && !AppointmentsViewHelper.IsAppointmentDragging(schedulerViewInfo.DragAndDropController))
				{
					this.StopLongPressTimer();
				}
				else if (e.Action == PointerActions.Released || e.Action == PointerActions.Cancelled)
				{
					this.StopLongPressTimer();
				}
			}

			if (e.Action == PointerActions.Moved)
			{
				// Hover updates are skipped while dragging or resizing so they do not redraw over
				// the moving appointment.
				if (AppointmentsViewHelper.IsAppointmentDragging(this.schedulerViewInfo.DragAndDropController) || AppointmentsViewHelper.IsAppointmentResizing(this.schedulerViewInfo.AppointmentResizingController))
				{
					return;
				}				

				SchedulerResource? selectedResource = null;
				if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo))
				{
					selectedResource = ResourceViewHelper.GetSelectedHorizontalResourceView(this.schedulerViewInfo, e.TouchPoint.X, this.Width);
				}
				DateTime? hoveredDate = SelectionHelper.GetDaysViewHoverDate(
					e.TouchPoint,
					this.visibleDates,
					this.schedulerViewInfo,
					this.Width);

				// Positions at or beyond lastAppendColumn - 1 belong to rows hidden behind the
				// collapsed area, or to its more indicator. A single-day view without horizontal
				// resources shows one more row before that cut-off.
				var lastAppendColumn = !SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo) && SchedulerViewHelper.IsSingleNumberOfDay(this.schedulerViewInfo.View, this.schedulerViewInfo.DaysView.NumberOfVisibleDays) ? 4 : 3;
													 
				if (appointmentViewInfo != null && this.hoverView != null)
				{
					// While collapsed, hovering an appointment in such a row highlights the cell
					// instead of the appointment rect.
					if (appointmentViewInfo.Position >= (lastAppendColumn - 1) && !this.appointmentsView.IsExpaned())
					{
						this.UpdateAlldayCellHighLight(hoveredDate, selectedResource?.Id);
						return;
					}

					// The hover view is raised above the appointments so the appointment outline
					// draws on top. UpdateAlldayCellHighLight resets ZIndex to 0 so the cell
					// highlight stays underneath.
					this.hoverView.ZIndex = this.Children.Count - 1; 
					selectedAppointmentRects = new List<Rect> { appointmentViewInfo.AppointmentViewRect };
					this.hoverView?.UpdateMouseHover(null, selectedAppointmentRects, false, null);
				}
				else if (this.hoverView != null)
				{					
					if (hoveredDate == null || !SelectionHelper.CanSelectTimeSlot(hoveredDate.Value, this.disabledDates, this.schedulerViewInfo.MinimumDateTime, this.schedulerViewInfo.MaximumDateTime, this.schedulerViewInfo.View, this.schedulerViewInfo.DaysView))
					{
						this.hoverView?.UpdateMouseHover(null, null, false, null);
						return;
					}

					this.UpdateAlldayCellHighLight(hoveredDate, selectedResource?.Id);
				}
			}
			else if (e.Action == PointerActions.Exited)
			{
				this.hoverView?.UpdateMouseHover(null, null, false, null);
			}
		}

		/// <summary>
		/// Called when day slot semantics node click is performed. 
		/// </summary>
		/// <param name="tapPoint">The tap point.</param>
		/// <param name="isRTL">The value represents the RTL</param>
		internal void OnSlotSemanticsNodeClick(Point tapPoint, bool isRTL)
		{			
			this.OnTapGestureAction(tapPoint, true, 0, isRTL);
		}

		/// <summary>
		/// Updates the visible dates when update the visible dates in dayscollection.
		/// </summary>
		/// <param name="visibleDates">The visible dates list.</param>
		internal void UpdateVisibleDatesChange(List<DateTime> visibleDates)
		{
			this.visibleDates = visibleDates;
			this.appointmentsView?.UpdateVisibleDates(visibleDates);
			this.allDayAppointmentsTemplateView?.UpdateVisibleDates(visibleDates);
			this.selectionView?.UpdateVisibleDates(visibleDates);
			this.hoverView?.UpdateVisibleDates(visibleDates);
		}

		/// <summary>
		/// Updates the disabled dates when scheduler disabled dates collection changed.
		/// </summary>
		/// <param name="disabledDates">The disabled dates list.</param>
		internal void UpdateDisabledDatesChange(List<DateTime> disabledDates)
		{
			// Same list instance means nothing changed; two empty lists are treated as equal as
			// well.
			if (this.disabledDates == disabledDates)
			{
				return;
			}
			else if(this.disabledDates.Count == 0 && disabledDates.Count == 0)
			{
				return;
			}

			this.disabledDates = disabledDates;
		}

		/// <summary>
		/// Add Appointment resize view
		/// </summary>
		/// <param name="appointmentResizeView">Appointment resize view</param>
		/// <param name="appointmentResizeRectangle">Appointment resize rectangle</param>
		internal void AddAppointmentResizeView(AppointmentResizeView? appointmentResizeView, AppointmentResizeRectangle? appointmentResizeRectangle = null)
		{
			if (this.appointmentResizeView == null)
			{
				// Only the first resize view is kept; later calls are ignored until
				// RemoveAppointmentResizeView clears it. The scroll offset is applied before
				// adding so the view first draws at the current position.
				this.appointmentResizeView = appointmentResizeView!;
				this.appointmentResizeView.UpdateScrollOffset(this.scrollXOffset);
				this.Children.Add(this.appointmentResizeView);
			}

			if (appointmentResizeRectangle != null && this.appointmentResizeRectangle == null)
			{				
				this.appointmentResizeRectangle = appointmentResizeRectangle;
				appointmentResizeRectangle.UpdateScrollOffset(this.scrollXOffset);
				this.Children.Add(this.appointmentResizeRectangle);
			}
		}

		/// <summary>
		/// Remove Appointment resize view
		/// </summary>
		internal void RemoveAppointmentResizeView()
		{
			if (this.appointmentResizeView != null)
			{
				this.Children.Remove(this.appointmentResizeView);
				this.appointmentResizeView?.Handler?.DisconnectHandler();
				this.appointmentResizeView = null;
			}

			if (this.appointmentResizeRectangle != null)
			{
				this.Children.Remove(this.appointmentResizeRectangle);
				this.appointmentResizeRectangle?.Handler?.DisconnectHandler();
				this.appointmentResizeRectangle = null;
			}
		}

		/// <summary>
		/// Updates visibleAppointments while navigation
		/// </summary>
		/// <param name="visibleAppointments">appointments with current view range</param>
		internal void UpdateVisibleAppointments(List<SchedulerAppointment> visibleAppointments)
		{
			this.allDayLayoutHeight = 0;
			this.selectionView?.ClearAppointmentSelection();
			this.visibleAppointments = visibleAppointments;
			this.appointmentsView?.UpdateVisibleAppointments(visibleAppointments);
			this.allDayAppointmentsTemplateView?.UpdateVisibleAppointments(visibleAppointments);
			// The template view needs the view infos recomputed from the new appointments, so this
			// runs after appointmentsView has been updated.
			this.allDayAppointmentsTemplateView?.GetAppointmentViewsInfo(this.appointmentsView?.GetAppointmentViewsInfo().Item1, this.appointmentsView?.GetAppointmentViewsInfo().Item2);
			this.allDayAppointmentsTemplateView?.UpdateAllDayAppointmentsTemplateView();
		}

		/// <summary>
		/// Updates the expanded state when scheduler visible dates is changed.
		/// </summary>
		internal void UpdateIsExpanded()
		{
			this.appointmentsView.UpdateIsExpaned();
		}

		/// <summary>
		/// Set scroll offset to layout
		/// </summary>
		/// <param name="newOffset">New scrolling offset with respect to the y position</param>
		/// <param name="newXOffset">New scrolling offset with respect to the x position</param>
		internal void SetScrollOffset(double newOffset, double newXOffset)
		{
			if (this.scrollYPosition == newOffset && this.scrollXPosition == newXOffset)
			{
				return;
			}

			scrollYPosition = newOffset;
			scrollXPosition = newXOffset;
		}

		/// <summary>
		/// Update the tap action of the point in all day layout.
		/// </summary>
		/// <param name="tapPoint">The tapped Point</param>
		/// <param name="isTapped">The value to check whether the view is tapped</param>
		/// <param name="tapCount">Gets the tap count</param>
		/// <param name="isRTL">isRTL value</param>
		/// <param name="selectedResource">To store resource</param>
		/// <param name="isRightTapped">The value to check whether the view is right tapped</param>
		/// <param name="showContextMenu">The context menu</param>
		internal void OnTapGestureAction(Point tapPoint, bool isTapped, int tapCount, bool isRTL, SchedulerResource? selectedResource = null, bool isRightTapped = false, bool showContextMenu = false)
		{
			bool isAppointmentInteracted = false;
			if (this.allDayAppointmentsTemplateView != null)
			{
				// Before hit-testing, the more-appointment item info is synced from the template
				// view so taps land on the templated indicators.
				this.appointmentsView.GetMoreAppointmentItemInfo(this.allDayAppointmentsTemplateView.GetMoreAppointmentViewsInfo());
			}
			var dateTime = SelectionHelper.GetDaysViewHoverDate(
					tapPoint,
					this.visibleDates,
					this.schedulerViewInfo,
					this.Width);
			this.appointmentsView.OnTapGestureAction(tapPoint, isTapped, tapCount, isRTL, out isAppointmentInteracted, selectedResource, isRightTapped);
			this.UpdateAppointmentSelection(isTapped, tapCount, isAppointmentInteracted, dateTime, selectedResource, -1, isRightTapped);

			if (showContextMenu)
			{
				double totalWidth = this.Bounds.Width;
				// In RTL with resources the tap X is mirrored across the width plus the time
				// ruler, because the container point is measured from the opposite edge.
				if (isRTL && selectedResource != null)
				{
					totalWidth += this.schedulerViewInfo.DaysView.TimeRulerWidth;
				}

				Point containerPoint = AppointmentsViewHelper.GetContainerPoints(isRTL ? new Point(totalWidth - tapPoint.X, tapPoint.Y) : tapPoint, this.Handler?.PlatformView, this.schedulerViewInfo.PlatformView, false, schedulerViewInfo.IsVirtualizationNeeded);
				var elementType = isAppointmentInteracted ? SchedulerContextMenuType.Appointment : SchedulerContextMenuType.AllDay;
				var appointment = isAppointmentInteracted ? this.appointmentsView?.GetSelectedAppointmentViewInfo(isAppointmentInteracted, dateTime, selectedResource?.Id)?.Appointment : null;

				this.schedulerViewInfo.ShowContextMenu(elementType, selectedResource, appointment, dateTime, containerPoint, true);
			}
		}

		/// <summary>
		/// Checks whether the all day layout is expanded.
		/// </summary>
		/// <returns>Returns true when the all day layout is in expanded state</returns>
		internal bool IsExpaned()
		{
			return this.appointmentsView.IsExpaned();
		}

		/// <summary>
		/// Checks whether the all day layout expandable icon is visible.
		/// </summary>
		/// <returns>Returns true when the all day layout have expandable icon</returns>
		internal bool IsExpandable()
		{
			return this.appointmentsView.IsExpandable();
		}

		/// <summary>
		/// Invalidate when AppointmentBackground and AppointmentTextColor changed
		/// </summary>
		internal void InvalidateAllDayAppointmentsDraw()
		{
			this.InvalidateDraw();
			this.appointmentsView.InvalidateDrawable(); 
		}

		/// <summary>
		/// Invalidate measure of this layout
		/// </summary>
		internal void InvalidateDraw()
		{
			this.InvalidateMeasure();
		}

		/// <summary>
		/// Clear appointment selections
		/// </summary>
		internal void ClearAppointmentSelection()
		{
			this.selectionView?.UpdateSelection(null, null);
		}

		/// <summary>
		/// To get all day layout height
		/// </summary>
		/// <param name="viewHeaderHeight">ViewHeader height value</param>
		/// <returns>returns all day layout height</returns>
		internal double GetAllDayLayoutHeight(double viewHeaderHeight)
		{
			// Zero means the cached height is invalid. UpdateVisibleAppointments and
			// UpdateViewHeaderHeight reset it to 0 so the next call recomputes it, and a real
			// height of 0 is recomputed on every call.
			if (this.allDayLayoutHeight == 0.0)
			{
				double allDayHeight = this.appointmentsView.GetMaxPosition() * this.AllDayAppointmentHeight;
 
				// In a single day view without horizontal resources, the all day height is
				// increased to the view header height when it is smaller.
				if (!SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo) && allDayHeight < viewHeaderHeight && SchedulerViewHelper.IsSingleNumberOfDay(schedulerViewInfo.View, schedulerViewInfo.DaysView.NumberOfVisibleDays))
				{

					allDayHeight = viewHeaderHeight;
				}
				double collapsedAllDayLayoutHeight = this.GetCollapsedAllDayLayoutHeight(allDayHeight);
				// The collapsed height applies only when the content is taller than it and the
				// view is not expanded. Example: content of 5 rows * 25 = 125 against a collapsed
				// 70 gives 70; when expanded it gives 125.
				allDayLayoutHeight = allDayHeight > collapsedAllDayLayoutHeight && !this.IsExpaned() ? collapsedAllDayLayoutHeight : allDayHeight;
			}

			return this.allDayLayoutHeight;
		}

		/// <summary>
		/// To update ViewHeaderHeight in all day layout
		/// </summary>
		internal void UpdateViewHeaderHeight()
		{
			this.allDayLayoutHeight = 0d;
		}

		/// <summary>
		/// Enables appointment dragging if the view header is expanded or if the record is a recurring instance.
		/// </summary>
		internal void EnableAppointmentDragging()
		{
			this.appointmentsView?.EnableAppointmentDragging();
		}

		/// <summary>
		/// Method to update allday layout height during expanding and collapsing
		/// </summary>
		/// <param name="animationOffset">animation offset</param>
		/// <param name="isExpandedView">expanded value</param>
		internal void UpdateAllDayLayoutHeight(double animationOffset, bool isExpandedView)
		{
			var oldAllDayHeight = this.allDayLayoutHeight;
			if (isExpandedView)
			{
				double newAllDayHeight = this.appointmentsView.GetMaxPosition() * this.AllDayAppointmentHeight;
				// Linear interpolation from the current height toward the full content height.
				// Example: old 70, new 125, offset 0.5 gives 70 + 55 * 0.5 = 97.5. The offset is
				// expected to lie in [0, 1].
				this.allDayLayoutHeight = oldAllDayHeight + ((newAllDayHeight - oldAllDayHeight) * animationOffset);
			}
			else
			{
				// The collapsed target is computed from the current, animating height. Each step
				// moves the current height by animationOffset of the remaining gap.
				double collapsedAllDayLayoutHeight = this.GetCollapsedAllDayLayoutHeight(this.allDayLayoutHeight);
				this.allDayLayoutHeight = oldAllDayHeight - ((oldAllDayHeight - collapsedAllDayLayoutHeight) * animationOffset);
			}

			// Selection rects were computed for the old height, so they are cleared while the
			// height changes.
			this.ClearAppointmentSelection();
		}

		/// <summary>
		/// Remove handlers in WinUI platform
		/// </summary>
		internal void RemoveHandlers()
		{
			if (this.appointmentsView != null)
			{
				this.appointmentsView.RemoveAppointmentTemplateHandlers();
				this.appointmentsView.RemoveMoreTemplateHandlers();
				this.Remove(this.appointmentsView);
				if (this.appointmentsView.Handler != null && this.appointmentsView.Handler.PlatformView != null)
				{
					this.appointmentsView.Handler.DisconnectHandler();
				}
			}

			this.RemoveAllDayAppointmentTemplateViewHandler();

			if (this.selectionView != null)
			{
				this.Remove(this.selectionView);
				if (this.selectionView.Handler != null && this.selectionView.Handler.PlatformView != null)
				{
					selectionView.Handler.DisconnectHandler();
				}
			}

			if (this.hoverView != null)
			{
				this.Remove(this.hoverView);
				if (this.hoverView?.Handler != null && this.hoverView.Handler.PlatformView != null)
				{
					hoverView.Handler.DisconnectHandler();
				}

				this.hoverView = null;
			}	
		}

		/// <summary>
		/// Update the tap action of the appointment in all day layout.
		/// </summary>
		/// <param name="appointment">scheduler appointment</param>
		/// <param name="selectedResource">Selected resource</param>
		/// <returns>Whether the appointment was updated for selection.</returns>
		internal bool UpdateAppointmentSelection(SchedulerAppointment appointment, SchedulerResource? selectedResource = null)
		{
			if (this.appointmentsView.CanSelectAppointment(appointment, out List<Rect>? selectedRects))
			{
				var appointmentSelectionColor = SchedulerViewHelper.BrushToColorConverter(this.schedulerViewInfo.SelectedAppointmentBackground);

				this.schedulerViewInfo.TriggerSchedulerInteractionEvent(false, 0, null, SchedulerElement.Appointment, new List<object> { appointment }, selectedResource: selectedResource);

				this.selectionView?.UpdateSelection(
					null,
					selectedRects,
					this.schedulerViewInfo.SelectedAppointmentBackground != null ? appointmentSelectionColor : SelectionHelper.GetAppointmentSelectionColor(appointment.Background));
				return true;
			}

			return false;
		}

		/// <summary>
		/// Method to update width of viewport
		/// </summary>
		/// <param name="width">Changed value of the viewport width</param>
		internal void UpdateViewPortWidth(double width)
		{
			this.viewPortWidth = width;
		}

		/// <summary>
		/// Method to update offset of scroll
		/// </summary>
		/// <param name="hOffset">Changed value of the scroll offset</param>
		internal void UpdateScrollOffset(double hOffset)
		{
			this.scrollXOffset = hOffset;
			this.appointmentsView?.UpdateScrollOffset(hOffset);
			this.selectionView?.UpdateScrollOffset(hOffset);
			this.appointmentResizeView?.UpdateScrollOffset(hOffset);
			this.appointmentResizeRectangle?.UpdateScrollOffset(hOffset);
			this.hoverView?.UpdateScrollOffset(hOffset);
		}

		/// <summary>
		/// Method to update this total day view width
		/// </summary>
		/// <param name="width">Updated Total day view width</param>
		internal void UpdateTotalDayViewWidth(double width)
		{
			this.appointmentsView?.UpdateTotalDayViewWidth(width);
			this.selectionView?.UpdateTotalDayViewWidth(width);
			this.hoverView?.UpdateTotalDayViewWidth(width);
		}

		/// <summary>
		/// Method to invalidate each child of appointment
		/// </summary>
		internal void InvalidateLayoutDrawable()
		{
			this.appointmentsView?.InvalidateDrawable();
			this.appointmentResizeView?.InvalidateDrawable();
			this.appointmentResizeRectangle?.InvalidateDrawable();
			this.selectionView?.InvalidateDrawable();
			this.hoverView?.InvalidateDrawable();
		}

		/// <summary>
		/// Method to invalidate arrange and position child
		/// </summary>
		internal void InvalidateArrange()
		{
			this.CalculateArrangeRectPosition(new Rect(0, 0, Width, Height), out double idealStartXPosition, out double allDayChildWidth, out double startPosition);
			foreach (var child in this.Children)
			{
				if (child == this.appointmentsView)
				{
					AbsoluteLayout.SetLayoutBounds(this.appointmentsView, new Rect(idealStartXPosition, 0, allDayChildWidth, this.Height));
				}
				else if (child == this.appointmentResizeView && this.schedulerViewInfo.DaysView.AllDayAppointmentTemplate != null)
				{
					AbsoluteLayout.SetLayoutBounds(this.appointmentResizeView, new Rect(idealStartXPosition, 0, allDayChildWidth, this.Height));
				}
				else if (child == this.appointmentResizeRectangle)
				{
					AbsoluteLayout.SetLayoutBounds(this.appointmentResizeRectangle, new Rect(idealStartXPosition, 0, allDayChildWidth, this.Height));
				}
				else if (child == this.selectionView)
				{
					AbsoluteLayout.SetLayoutBounds(this.selectionView, new Rect(idealStartXPosition, 0, allDayChildWidth, this.Height));
				}
				else if (child == this.hoverView)
				{
					AbsoluteLayout.SetLayoutBounds(this.hoverView, new Rect(idealStartXPosition, 0, allDayChildWidth, this.Height));
				}
			}
		}

		/// <summary>
		/// Arrange all child elements inside this layout
		/// </summary>
		/// <param name="bounds">bounds value</param>
		/// <returns>returns Size</returns>
		internal override Size LayoutArrangeChildren(Rect bounds)
		{
			this.CalculateArrangeRectPosition(bounds, out double idealStartXPosition, out double allDayChildWidth, out double startPosition);
			foreach (var child in this.Children)
			{
				if (child == this.selectionView)
				{
					if (this.schedulerViewInfo.IsVirtualizationNeeded && this.schedulerViewInfo.CellSelectionView.Template != null)
					{
						this.selectionView.UpdateDrawingOrder();
						child.Arrange(new Rect(startPosition, 0, bounds.Width, bounds.Height));
					}
					else
					{
						this.selectionView.UpdateDrawingOrder();
						child.Arrange(new Rect(idealStartXPosition, 0, allDayChildWidth, bounds.Height));
					}
				}
				else if (child == this.allDayAppointmentsTemplateView && this.schedulerViewInfo.IsVirtualizationNeeded)
				{
					child.Arrange(new Rect(startPosition, 0, bounds.Width, bounds.Height));
				}
				else if (child == this.appointmentResizeView || child == this.appointmentResizeRectangle)
				{
					if (this.schedulerViewInfo.DaysView.AllDayAppointmentTemplate == null || child == this.appointmentResizeRectangle)
					{
						child.Arrange(new Rect(idealStartXPosition, 0, allDayChildWidth, bounds.Height));
					}
					else
					{
						child.Arrange(new Rect(startPosition, 0, bounds.Width, bounds.Height));
					}
				}
		        else   
		        {   
		           child.Arrange(new Rect(idealStartXPosition, 0, allDayChildWidth, bounds.Height));   
		        } 				
			}

			return bounds.Size;
		}

		/// <summary>
		/// Used to calculate the arrangement rectangle position.
		/// </summary>
		/// <param name="bounds">bounds value</param>
		/// <param name="realStartXPosition">Contains the real start x-position</param>
		/// <param name="childWidth">Contains the child width</param>
		/// <param name="startPosition">Contains the start position</param>
		internal void CalculateArrangeRectPosition(Rect bounds, out double realStartXPosition, out double childWidth, out double startPosition)
		{
			// A 1-unit start offset is used only for a single-day view without horizontal
			// resources and with a positive width. LayoutMeasure subtracts the same 1 from the
			// width.
			startPosition = SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo) || !SchedulerViewHelper.IsSingleNumberOfDay(schedulerViewInfo.View, schedulerViewInfo.DaysView.NumberOfVisibleDays) || !(bounds.Width > 0) ? 0 : 1;
			var effectiveContentWidth = bounds.Width - startPosition;
			childWidth = schedulerViewInfo.IsVirtualizationNeeded ? SchedulerViewHelper.GetViewPortWidth(this.viewPortWidth) : effectiveContentWidth;
			// With virtualization, children start a third of the viewport width before the scroll
			// offset, clamped at 0. Example: offset 500, viewport 300 gives 400; offset 50 gives
			// 0.
			double idealStartXPosition = schedulerViewInfo.IsVirtualizationNeeded ? this.scrollXOffset - (childWidth / 3) > 0 ? this.scrollXOffset - (childWidth / 3) : 0 : 0;
			// The 1-unit start offset is not added in RTL.
			realStartXPosition = schedulerViewInfo.IsVirtualizationNeeded ? schedulerViewInfo.IsRTLLayout ? idealStartXPosition : idealStartXPosition + startPosition : startPosition;
		}

		/// <summary>
		/// Measure the all day layout
		/// </summary>
		/// <param name="widthConstraint">widthConstraint value</param>
		/// <param name="heightConstraint">heightConstraint value</param>
		/// <returns>returns Size</returns>
		internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
		{
			widthConstraint = widthConstraint - (!SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo) && SchedulerViewHelper.IsSingleNumberOfDay(this.schedulerViewInfo.View, this.schedulerViewInfo.DaysView.NumberOfVisibleDays) && widthConstraint > 0 ? 1 : 0);
			// An infinite height constraint is measured as 0; the actual height comes from
			// GetAllDayLayoutHeight.
			heightConstraint = double.IsFinite(heightConstraint) ? heightConstraint : 0;
			double allDayViewWidth = widthConstraint;

			if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo))
			{
				if (this.schedulerViewInfo.IsVirtualizationNeeded)
				{
					allDayViewWidth = SchedulerViewHelper.GetViewPortWidth(this.viewPortWidth);

					// Desktop virtualization support	
					this.UpdateTotalDayViewWidth(widthConstraint);
					if ((this.schedulerViewInfo.DaysView.AllDayAppointmentTemplate != null || this.schedulerViewInfo.DaysView.MoreAppointmentsTemplate != null) && this.allDayAppointmentsTemplateView == null)
					{
						this.appointmentsView.RemoveAppointmentTemplateHandlers();
						this.appointmentsView.RemoveMoreTemplateHandlers();
						this.allDayAppointmentsTemplateView = new AllDayAppointmentsTemplateView(visibleAppointments, this.visibleDates, this.schedulerViewInfo, this.dayViewInteraction);
						// The template view is inserted just below the appointments view in the
						// child order so the appointments view draws over it.
						this.Insert(this.Children.IndexOf(appointmentsView), allDayAppointmentsTemplateView);
						allDayAppointmentsTemplateView?.GetAppointmentViewsInfo(this.appointmentsView?.GetAppointmentViewsInfo().Item1, this.appointmentsView?.GetAppointmentViewsInfo().Item2);
						allDayAppointmentsTemplateView?.UpdateAllDayAppointmentsTemplateView();
					}
				}
				else
				{
					if (this.schedulerViewInfo.DaysView.AllDayAppointmentTemplate != null || this.schedulerViewInfo.DaysView.MoreAppointmentsTemplate != null)
					{
						if (allDayAppointmentsTemplateView != null)
						{
							// Without virtualization the separate template view is removed, and
							// the appointments view rebuilds its own view infos.
							this.RemoveAllDayAppointmentTemplateViewHandler();
							this.appointmentsView.UpdateAppointmentViewsInfo();
						}
					}
				}
			}

			foreach (var child in this.Children)
			{
				if (child == selectionView)
				{
					if (this.schedulerViewInfo.IsVirtualizationNeeded && this.schedulerViewInfo.CellSelectionView.Template != null)
					{
						this.selectionView.UpdateDrawingOrder();
						child.Measure(widthConstraint, heightConstraint);
					}
					else
					{
						this.selectionView.UpdateDrawingOrder();
						child.Measure(allDayViewWidth, heightConstraint);
					}
				}
				else if (child == allDayAppointmentsTemplateView && this.schedulerViewInfo.IsVirtualizationNeeded)
				{
					child.Measure(widthConstraint, heightConstraint);
				}
				else
				{
					child.Measure(allDayViewWidth, heightConstraint);
				}
			}

			return new Size(widthConstraint, heightConstraint);
		}

		protected override ILayoutManager CreateLayoutManager()
		{
			return new SchedulerLayoutManager(this);
		}

		#endregion

		#region Private methods
		/// <summary>
		/// Method to handle appointment resizing
		/// </summary>
		/// <param name="e">PointerEvent value</param>
		/// <param name="selectedAppointmentRects">Selected appointment rect</param>
		private void HandleAppointmentResizing(PointerEventArgs e, List<Rect>? selectedAppointmentRects)
		{
			if (this.schedulerViewInfo.AppointmentResizingController != null && e.PointerDeviceType == PointerDeviceType.Mouse)
			{
				if (e.Action == PointerActions.Moved || e.Action == PointerActions.Entered)
				{
					// The edge hit is recorded on hover so that a later Pressed knows which edge
					// to resize; Pressed is ignored when no edge is under the pointer.
					this.appointmentResizeMode = AppointmentResizingHelper.AnyLeftOrRightHit(selectedAppointmentRects, (float)e.TouchPoint.X, 0, (null, null));

					if (this.schedulerViewInfo.AppointmentResizingController.IsAppointmentResizing)
					{
						this.schedulerViewInfo.AppointmentResizingController.IsAppointmentResizingInProgress = true;
					}

					this.HandleAppointmentResizingOperation(e);
				}
				else if (e.Action == PointerActions.Pressed && this.appointmentResizeMode != null)
				{
					this.schedulerViewInfo.AppointmentResizingController.AppointmentResizeMode = this.appointmentResizeMode;
					this.appointmentsView?.UpdateAppointmentResizingState(true);
					this.HandleAppointmentResizingOperation(e);
				}
				else if ((e.Action == PointerActions.Cancelled || e.Action == PointerActions.Exited || e.Action == PointerActions.Released))
				{
					this.HandleAppointmentResizingOperation(e);
					this.appointmentResizeMode = null;
					this.schedulerViewInfo.AppointmentResizingController.AppointmentResizeMode = this.appointmentResizeMode;
					this.appointmentsView?.UpdateAppointmentResizingState(false);
					this.schedulerViewInfo.AppointmentResizingController.IsAppointmentResizingInProgress = false;
				}

				// The cursor is changed only when no resize is active, so it stays fixed during a
				// resize.
				if (!AppointmentsViewHelper.IsAppointmentResizing(this.schedulerViewInfo.AppointmentResizingController))
				{
					AppointmentResizingHelper.SetCursorFor(this.Handler?.PlatformView, this.appointmentResizeMode);
				}
			}
		}

		/// <summary>
		/// Method to handle appointment resizing operation
		/// </summary>
		/// <param name="e">PointerEvent value</param>
		private void HandleAppointmentResizingOperation(PointerEventArgs e)
		{
			Point point = new Point(e.TouchPoint.X, e.TouchPoint.Y);
			switch (e.Action)
			{
				case PointerActions.Pressed:
					this.appointmentsView?.OnAppointmentResizingTouch(point, GestureStatus.Started);
					break;
				case PointerActions.Moved:
					this.appointmentsView?.OnAppointmentResizingTouch(point, GestureStatus.Running);
					break;
				case PointerActions.Released:
				case PointerActions.Cancelled:
				case PointerActions.Exited:
					this.appointmentsView?.OnAppointmentResizingTouch(point, GestureStatus.Completed);
					break;
			}
		}

		/// <summary>
		/// Performs an action when the long press timer elapses
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">Event arguments associated with the timer elapsed event.</param>
		private void LongPressTimer_Tick(object? sender, EventArgs e)
		{
			// Dragging is not enabled while a resize is running, so a long press during a resize
			// only opens the context menu.
			if (!AppointmentsViewHelper.IsAppointmentResizing(schedulerViewInfo.AppointmentResizingController))
			{
				this.appointmentsView?.EnableAppointmentDragging();
			}

			SchedulerResource? selectedResource = ResourceViewHelper.GetSelectedHorizontalResourceView(schedulerViewInfo, longPressedPoint.X, this.DesiredSize.Width);
			this.OnTapGestureAction(longPressedPoint, false, 0, this.schedulerViewInfo.IsRTLLayout, selectedResource, false, true);
			// Stopping here makes the long press fire once per press rather than every 300 ms.
			this.StopLongPressTimer();
		}

		/// <summary>
		/// To remove platform view
		/// </summary>
		private void RemoveAllDayAppointmentTemplateViewHandler()
		{
			if (this.allDayAppointmentsTemplateView != null)
			{
				this.allDayAppointmentsTemplateView.RemoveAppointmentTemplateHandlers();
				this.allDayAppointmentsTemplateView.RemoveMoreTemplateHandlers();
				this.Remove(this.allDayAppointmentsTemplateView);
				if (this.allDayAppointmentsTemplateView.Handler != null && this.allDayAppointmentsTemplateView.Handler.PlatformView != null)
				{
					this.allDayAppointmentsTemplateView.Handler.DisconnectHandler();
				}

				this.allDayAppointmentsTemplateView = null;
			}
		}

		/// <summary>
		/// Start's a timer with a specified 300ms interval before initiating the long press action
		/// </summary>
		private void StartLongPressTimer()
		{
			if (this.longPressTimer != null)
			{
				// Tick is attached on each press and detached in StopLongPressTimer. This keeps
				// only one handler attached, provided every Start is paired with a Stop before the
				// next press.
				this.longPressTimer.Tick += this.LongPressTimer_Tick;
				this.longPressTimer.Start();
			}
		}

		/// <summary>
		/// Stop the long press timer and perform necessary navigation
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
		/// Method to update all day hover view.
		/// </summary>
		/// <param name="dateTime"> Date time value</param>
		/// <param name="selectedResourceId">Selected resource Id</param>
		private void UpdateAlldayCellHighLight(DateTime? dateTime, object? selectedResourceId = null)
		{
			if (this.hoverView == null)
			{
				return;
			}

			this.hoverView.ZIndex = 0;
			var appointmentViewInfo = appointmentsView.GetSelectedAppointmentViewInfo(false, dateTime, selectedResourceId);
			hoverView.UpdateMouseHover(dateTime, null, true, appointmentViewInfo?.Appointment, selectedResourceId);
		}

		/// <summary>
		/// To get all day layout height
		/// </summary>
		/// <param name="allDayHeight">AllDay height value</param>
		/// <returns>returns all day layout height</returns>
		private double GetCollapsedAllDayLayoutHeight(double allDayHeight)
		{
			// Starting value only; both branches below overwrite it, so the collapsed height never
			// comes from this number.
			double allDayLayoutHeight = 60;
			double viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(this.schedulerViewInfo.View, this.schedulerViewInfo.DaysView.ViewHeaderSettings.Height);
			float visibleCount = 20;
			var maximumAppointmentCount = this.appointmentsView.GetMaximumAppointmentCount();

			// In a single day view the maximum visible appointment count is recalculated from the view header height
			// when the view header is taller than the visible appointments, so the collapsed height is not too small.
			int maximumPosition = this.appointmentsView.GetMaxPosition();
			var visibleAppointmentHeights = maximumAppointmentCount * this.AllDayAppointmentHeight;
			// Collapsed height when more rows exist than fit: every visible row but the last at
			// full height plus a 20-unit strip for the last row. Example: with 3 visible rows and
			// an appointment height of 25 (24 + 1), (3 - 1) * 25 + 20 = 70.
			double newVisibleAppointmentHeights = ((maximumAppointmentCount - 1) * this.AllDayAppointmentHeight) + visibleCount;

			var isDayView = !SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo) && SchedulerViewHelper.IsSingleNumberOfDay(this.schedulerViewInfo.View, this.schedulerViewInfo.DaysView.NumberOfVisibleDays);
			// In a single-day view the visible row count is recomputed from the view header height
			// when that header is taller than the visible rows. The count is then read again
			// because the call changes it.
			if (isDayView && maximumPosition > maximumAppointmentCount && viewHeaderHeight > visibleAppointmentHeights)
			{
				this.appointmentsView.UpdateMaxSingleDayAppointmentCount(viewHeaderHeight);
				maximumAppointmentCount = this.appointmentsView.GetMaximumAppointmentCount();
			}

			// The shortened height is used only when rows overflow. Otherwise every row shows at
			// full height, so maximumPosition * AllDayAppointmentHeight is the natural height.
			if (maximumPosition > maximumAppointmentCount)
			{
				allDayLayoutHeight = newVisibleAppointmentHeights;
			}
			else
			{
				allDayLayoutHeight = maximumPosition * this.AllDayAppointmentHeight;
			}

			// In a single-day view the collapsed area is never shorter than the view header. This
			// matches the clamp in GetAllDayLayoutHeight.
			if (isDayView && allDayLayoutHeight < viewHeaderHeight)
			{
				allDayLayoutHeight = viewHeaderHeight;
			}

			return allDayLayoutHeight;
		}

		/// <summary>
		/// Updates selection view with new selection
		/// </summary>
		/// <param name="isTapped">The value whether it is tapped</param>
		/// <param name="tapCount">Gets the tap count</param>
		/// <param name="isAppointmentInteracted">The value whether the appointment is interacted</param>
		/// <param name="dateTime">Nullable DateTime value</param>
		/// <param name="selectedResource">Selected resource</param>
		/// <param name="columnIndex">The value contains the column index</param>
		/// <param name="isRightTapped">The value whether the appointment is right tapped</param>
		private void UpdateAppointmentSelection(bool isTapped, int tapCount, bool isAppointmentInteracted, DateTime? dateTime, SchedulerResource? selectedResource = null, int columnIndex = -1, bool isRightTapped = false)
		{
			var appointmentViewInfo = this.appointmentsView.GetSelectedAppointmentViewInfo(isAppointmentInteracted, dateTime, selectedResource?.Id, columnIndex);

			// With no appointment hit, a tap or right tap selects the all-day cell, but only for a
			// selectable date; disabled dates and dates outside the min/max range are ignored.
			if (appointmentViewInfo == null || appointmentViewInfo.Appointment is null)
			{
				if (isTapped || isRightTapped)
				{
					if (dateTime == null || !SelectionHelper.CanSelectTimeSlot(dateTime.Value, this.disabledDates, this.schedulerViewInfo.MinimumDateTime, this.schedulerViewInfo.MaximumDateTime, this.schedulerViewInfo.View, this.schedulerViewInfo.DaysView))
					{
						return;
					}

					this.selectionView?.UpdateSelection(dateTime, null, null, false, true);
					// The time-slot selection is cleared so only one selection shows across the
					// all-day area and the time slots.
					this.dayViewInteraction.ClearTimeSlotSelection();
				}

				return;
			}

			var appointmentSelectionColor = SchedulerViewHelper.BrushToColorConverter(this.schedulerViewInfo.SelectedAppointmentBackground);
			// An explicit SelectedAppointmentBackground overrides the color derived from the
			// appointment background.
			Color selectionAppointmentColor = this.schedulerViewInfo.SelectedAppointmentBackground == null ? SelectionHelper.GetAppointmentSelectionColor(appointmentViewInfo.Appointment.Background) : appointmentSelectionColor;

			if (isAppointmentInteracted)
			{
				this.schedulerViewInfo.TriggerSchedulerInteractionEvent(isTapped, tapCount, dateTime, SchedulerElement.Appointment, new List<object> { appointmentViewInfo.Appointment }, isRightTapped: isRightTapped, selectedResource: selectedResource);
			}

			if (isTapped || isRightTapped)
			{
				this.selectionView?.UpdateSelection(
						dateTime,
						new List<Rect> { appointmentViewInfo.AppointmentViewRect },
						selectionAppointmentColor,
						isAppointmentInteracted);
				this.dayViewInteraction.ClearTimeSlotSelection();
			}
		}

		/// <summary>
		/// Invoked when the drag and drop operation is handled
		/// </summary>
		/// <param name="e">point value</param>
		private void HandleDragDropOperation(PointerEventArgs e)
		{
			var allDayHeight = schedulerViewInfo.GetAllDayHeight(true);

			var scrollAbsPoint = new Point(e.TouchPoint.X, e.TouchPoint.Y);
			// Above the all-day boundary Y becomes negative relative to the time slots. Below it,
			// the vertical scroll offset is added so the point maps into the scrolled time-slot
			// content.
			Point resourceHeaderAndTimeRulerPoint = new Point(e.TouchPoint.X, e.TouchPoint.Y > allDayHeight ? (e.TouchPoint.Y - allDayHeight) + scrollYPosition : (e.TouchPoint.Y - allDayHeight));

			if (e.Action == PointerActions.Pressed)
			{
				firstTouchTime = DateTime.Now;
				this.appointmentsView.OnTouch(scrollAbsPoint, Point.Zero, GestureStatus.Started);
			}
			else if (e.Action == PointerActions.Moved)
			{
				var holdTimeMilliseconds = SchedulerDateTimeHelper.GetDragDropHoldTimeMilliseconds();
				if (e.PointerDeviceType == PointerDeviceType.Mouse)
				{
					this.appointmentsView?.OnTouch(scrollAbsPoint, resourceHeaderAndTimeRulerPoint, GestureStatus.Running);
				}
				else if (e.PointerDeviceType == PointerDeviceType.Touch)
				{
					if (firstTouchTime.HasValue)
					{
						// On touch, a move is treated as a drag only after the hold time has
						// passed since the press; earlier moves are ignored. Mouse moves drag
						// immediately.
						if ((DateTime.Now.Subtract(firstTouchTime.Value).TotalMilliseconds) > holdTimeMilliseconds)
						{
							this.appointmentsView?.OnTouch(scrollAbsPoint, resourceHeaderAndTimeRulerPoint, GestureStatus.Running);
						}
					}
				}
			}
			else if (e.Action == PointerActions.Released)
			{
				this.appointmentsView?.OnTouch(scrollAbsPoint, resourceHeaderAndTimeRulerPoint, GestureStatus.Completed);
				this.hoverView?.UpdateMouseHover(null, null, false, null);
			}
		}

		/// <summary>
		/// Handles display and removal of appointment tooltips based on user interactions
		/// </summary>
		/// <param name="interactionPoint">interaction point</param>
		private void HandleAppointmentToolTip(Point interactionPoint)
		{
			AppointmentViewInfo? appointmentViewInfo = this.appointmentsView.GetAppointmentViewInfo(interactionPoint);
			if (appointmentViewInfo != null)
			{
				bool isTimelineView = SchedulerViewHelper.IsTimelineView(this.schedulerViewInfo.View);
				Point pointerPoint = AppointmentsViewHelper.GetContainerPoints(interactionPoint, this.Handler?.PlatformView, this.schedulerViewInfo.PlatformView, isTimelineView, this.schedulerViewInfo.IsVirtualizationNeeded);
				this.schedulerViewInfo.ShowAppointmentTooltip(pointerPoint, appointmentViewInfo.Appointment);
			}
			else
			{
				this.schedulerViewInfo.HideAppointmentTooltip();
			}
		}

		/// <summary>
		/// Method to calculate allday point with view header height.
		/// </summary>
		/// <param name="point">touch point</param>
		/// <returns>Returns a point.</returns>
		private Point CalculatePointWithViewHeaderOffset(Point point)
		{
			double viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(this.schedulerViewInfo.View, this.schedulerViewInfo.DaysView.ViewHeaderSettings.Height);
			bool isSingleNumberOfDay = SchedulerViewHelper.IsSingleNumberOfDay(this.schedulerViewInfo.View, schedulerViewInfo.DaysView.NumberOfVisibleDays);
			return new Point(point.X, point.Y + (isSingleNumberOfDay ? 0 : viewHeaderHeight));
		}
		#endregion
	}
}
