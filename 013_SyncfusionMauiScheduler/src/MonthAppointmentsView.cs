/*
 * Draws and hit-tests the appointments of a month grid in one of three modes: text bars with
 * "more" dots, small indicator circles, or nothing. UpdateVisibleAppointments is the entry point.
 * It filters by resource, drops appointments outside the shown month, cuts multi-day appointments
 * into one piece per week row, and then builds either per-piece view infos or per-date indicator
 * lists. OnDraw, ArrangeContent and the hit-test, selection, drag, resize and semantics methods
 * all read those shared lists, and spanAppointmentsInfo maps each piece back to its original. Bar
 * visibility is decided during drawing, so hit tests reflect the last draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Represents a view that handles displaying appointments in the Scheduler's month view.
    /// </summary>
    internal class MonthAppointmentsView : SfView
    {
        #region Fields        
        /// <summary>
        /// Pool of "more appointments" markers, one per flat cell index and resource column in use.
        /// Entries with CanReuse set are idle and are recycled before new ones are made, and only
        /// entries that are not reusable are drawn.
        /// </summary>
        private List<MoreAppointmentsViewInfo>? moreAppointmentsViewsInfo;

        /// <summary>
        /// Date-keyed lists used in indicator mode and when text mode falls back to indicators.
        /// Only dates with at least one appointment get a key, so a missing key means an empty
        /// cell.
        /// </summary>
        private Dictionary<DateTime, List<SchedulerAppointment>>? indicatorAppointmentsInfo;

        /// <summary>
        /// The appointments left after resource filtering, leading/trailing removal and splitting,
        /// in helper order. A split appointment appears here only as its pieces, never as the
        /// original.
        /// </summary>
        private List<SchedulerAppointment>? visibleAppointments;

        /// <summary>
        /// Dates of the grid in row-major order: dividing a date's index by the visible column
        /// count gives its row, and the remainder gives its column.
        /// </summary>
        private List<DateTime> visibleDates;

        /// <summary>
        /// Supplies the month cell semantics nodes. It receives the view width, the height, the id
        /// to start numbering from and a flag, and its nodes are appended after the appointment
        /// nodes.
        /// </summary>
        private Func<double, double, int, bool, List<SemanticsNode>?>? getMonthCellSemantics;

        /// <summary>
        /// Represents split appointment base on visible dates.
        /// Key - Actual appointment.
        /// Value - Split appointments.
        /// </summary>
        private Dictionary<SchedulerAppointment, List<SchedulerAppointment>>? spanAppointmentsInfo = null;

        /// <summary>
        /// Represents whether the month appointment view has enough space to show actual appointments.
        /// </summary>
        private bool isIndicatorEnabled = false;

        /// <summary>
        /// Template view created or reused for each appointment view info when a month
        /// AppointmentTemplate is set. ArrangeContent takes each view's layout bounds from its
        /// key's rect.
        /// </summary>
        private Dictionary<AppointmentViewInfo, Microsoft.Maui.Controls.View>? templateViewsInfo;

        /// <summary>
        /// One entry per appointment piece per resource column. Each entry holds its row, its start
        /// and end column, its stacking Position and the rect from the last draw or arrange.
        /// </summary>
        private List<AppointmentViewInfo>? appointmentViewsInfo;

        /// <summary>
        /// Shared scheduler state read throughout: month view settings, resources, the RTL flag,
        /// text and border styles, and the drag and resize controllers.
        /// </summary>
        private ISchedulerViewInfo schedulerViewInfo;

        /// <summary>
        /// Passed to UpdateMonthAppointmentPosition whenever cell sizes and the appointment top
        /// offset are computed.
        /// </summary>
        private float todayHighlightRadius;

        /// <summary>
        /// Store the navigate to month semantics event.
        /// use this to perform semantic action for semantics node.
        /// </summary>
        private Action<SemanticsNode>? onSemanticsNodeClick;

        /// <summary>
        /// Represents the maximum number of appointments that can be displayed in the month cell.
        /// </summary>
        private int maxVisibleAppointmentCount;

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores its inputs. No appointment lists exist until UpdateVisibleAppointments runs,
        /// so an earlier OnDraw returns at once.
        /// </summary>
        internal MonthAppointmentsView(
            ISchedulerViewInfo schedulerViewInfo, 
            List<DateTime> visibleDates, 
            float todayHighlightRadius,
            Action<SemanticsNode>? onSemanticsNodeClick,
            Func<double, double, int, bool, List<SemanticsNode>?>? getMonthCellSemantics)
        {
            this.visibleDates = visibleDates;
            this.schedulerViewInfo = schedulerViewInfo;
            this.todayHighlightRadius = todayHighlightRadius;

            this.DrawingOrder = Core.DrawingOrder.AboveContent;
            this.onSemanticsNodeClick = onSemanticsNodeClick;
            this.getMonthCellSemantics = getMonthCellSemantics;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Raised when appointment dragging enabled
        /// </summary>       
        internal void EnableAppointmentDragging()
        {
            // Only ever sets the flag to true; nothing in this class clears it.
            if (schedulerViewInfo.DragAndDropController != null)
            {
                schedulerViewInfo.DragAndDropController.IsAppointmentDragging = true;
            }
        }

        /// <summary>
        /// Raised when appointment resizing enabled
        /// </summary>       
        internal void UpdateAppointmentResizingState(bool isResizing)
        {
            if (schedulerViewInfo.AppointmentResizingController != null)
            {
                schedulerViewInfo.AppointmentResizingController.IsAppointmentResizing = isResizing;
            }
        }

        /// <summary>
        /// Updates the visible appointments and refreshes the appointment views.
        /// </summary>
        /// <param name="appointments">The list of appointments to be displayed.</param>
        /// <param name="visibleDates">The list of visible dates for the current view.</param>
        internal void UpdateVisibleAppointments(List<SchedulerAppointment>? appointments, List<DateTime> visibleDates)
        {
            // The new dates are stored first because the splitting and indexing below read
            // this.visibleDates, not the parameter.
            this.visibleDates = visibleDates;
            // RemoveAll works on the caller's list, so the filters below change the list passed
            // in. With horizontal resources, appointments without resource ids are dropped because
            // they belong to no resource column.
            if ((SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo) ||
                SchedulerViewHelper.IsHorizontalResourceViewMobile(schedulerViewInfo)))
            {
                appointments?.RemoveAll(a => a.ResourceIds == null || a.ResourceIds!.Count == 0);
            }

            // Only appointments listing the selected resource id stay. Those without ids were
            // already removed by the filter above.
            if (SchedulerViewHelper.IsHorizontalResourceViewMobile(schedulerViewInfo))
            {
                appointments?.RemoveAll(a => a.ResourceIds != null && !a.ResourceIds.Contains(this.schedulerViewInfo!.ResourceView!.SelectedResourceId!));
            }

            // In None mode nothing is drawn or laid out. The list is kept for cell queries,
            // template views are removed, and no view infos or indicators are rebuilt.
            if (schedulerViewInfo.MonthView.AppointmentDisplayMode == SchedulerMonthAppointmentDisplayMode.None)
            {
                visibleAppointments = appointments;
                if (schedulerViewInfo.MonthView.AppointmentTemplate != null)
                {
                    RemoveTemplateViews();
                }

                return;
            }

            // A null or empty list skips ordering and splitting but still runs the rebuild below,
            // which then clears the old view infos or indicators.
            if (appointments is null || appointments.Count == 0)
            {
                visibleAppointments = appointments;
            }
            else
            {
                // Ordering produces a new list, so splitting, which removes originals and appends
                // pieces, leaves the caller's list intact.
                var tempAppointments = AppointmentHelper.GetOrderedAppointments(appointments, true).ToList();
                // The middle date is taken as the displayed month, since leading and trailing days
                // sit only at the ends of the grid. With 42 dates this is index 21.
                var currentMonth = this.visibleDates![this.visibleDates.Count / 2].Month; 
                // When leading and trailing days are shown, pieces may run from the first grid
                // date to the last. The end is moved to just before midnight so appointments on
                // the last day still count as inside.
                if (SchedulerViewHelper.ShowLeadingAndTrailingDates(schedulerViewInfo.MonthView))
                {
                    var endDate = this.visibleDates!.Last();
                    endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59, 59);
                    SplitSpanAppointments(ref tempAppointments, this.visibleDates!.FirstOrDefault(), endDate);
                } 
                else 
                {
                    // Otherwise the range is the first and last date of the displayed month.
                    // Appointments lying wholly in leading or trailing days are removed before
                    // splitting.
                    var startDate = this.visibleDates!.FirstOrDefault(d => d.Month == currentMonth);
                    var endDate = this.visibleDates!.Last(d => d.Month == currentMonth);
                    endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59, 59);
                    RemoveLeadingAndTrailingDaysAppointments(appointments, tempAppointments, startDate, endDate);
                    SplitSpanAppointments(ref tempAppointments, startDate, endDate);
                }
                // Ordering is repeated because splitting appends pieces at the end of the list,
                // and UpdateAppointmentViewPosition assigns stacking slots in list order.
                visibleAppointments = AppointmentHelper.GetOrderedAppointments(tempAppointments, true).ToList();
            }

            // Text mode builds per-piece view infos. The other remaining mode builds per-date
            // lists instead.
            if (schedulerViewInfo.MonthView.AppointmentDisplayMode == SchedulerMonthAppointmentDisplayMode.Text)
            {
                UpdateAppointmentViewsInfo();
            }
            else
            {
                AddIndicatorAppointmentsInfo();
            }

            // Requests a redraw so OnDraw picks up the rebuilt lists and recomputes which bars
            // fit.
            InvalidateDrawable();

            // Templates only apply in Text mode. In any other mode, template views left from an
            // earlier Text rebuild are removed.
            if (schedulerViewInfo.MonthView.AppointmentTemplate != null)
            {
                if (schedulerViewInfo.MonthView.AppointmentDisplayMode == SchedulerMonthAppointmentDisplayMode.Text)
                {
                    UpdateAppointmentTemplateViews();
                }
                else
                {
                    RemoveTemplateViews();
                }

                InvalidateTemplateLayout();
            }
        }

        /// <summary>
        /// Returns a collection of appointments for the specified month date and resource.
        /// </summary>
        /// <param name="cellDate">The date of the month cell.</param>
        /// <param name="schedulerResource">The scheduler resource, if applicable.</param>
        internal List<object>? GetSelectedCellAppointments(DateTime cellDate, SchedulerResource? schedulerResource = null)
        {
            List<SchedulerAppointment>? appointments;
            // Indicator mode reads the per-date list built earlier. Other modes look up the cell
            // in visibleAppointments, which holds split pieces.
            if (schedulerViewInfo.MonthView.AppointmentDisplayMode == SchedulerMonthAppointmentDisplayMode.Indicator)
            {
                appointments = indicatorAppointmentsInfo != null && indicatorAppointmentsInfo.ContainsKey(cellDate.Date) ?
                    indicatorAppointmentsInfo[cellDate.Date] : null;
            }
            else
            {
                appointments = AppointmentHelper.GetMonthCellAppointments(visibleAppointments, cellDate);
            }

            if (schedulerResource != null)
            {
                // The list is copied first, so filtering by resource does not change the cached
                // indicator list or the helper's result.
                appointments = appointments?.ToList();
                appointments?.RemoveAll(a => a.ResourceIds != null && !a.ResourceIds.Contains(schedulerResource.Id));
            }

            if (appointments != null && appointments.Count > 0)
            {
                var appList = new List<object>();

                for (int i = 0; i < appointments.Count; i++)
                {
                    var appointment = appointments[i];

                    // Each piece is swapped back for its original appointment, so callers get the
                    // appointment as stored rather than the clipped copy. The lookup scans every
                    // original's piece list.
                    if (spanAppointmentsInfo != null && spanAppointmentsInfo.Count > 0)
                    {
                        var spanAppointment = spanAppointmentsInfo.FirstOrDefault(d => d.Value.Contains(appointment));
                        if (spanAppointment.Key != null)
                        {
                            appointment = spanAppointment.Key;
                        }
                    }

                    appList.Add(appointment);
                }

                return appList;
            }

            // Returns null rather than an empty list when the cell has no appointments.
            return null;
        }

        /// <summary>
        /// Returns the rect and appointment for the specified tap position.
        /// </summary>
        /// <param name="tapPosition">tap position</param>
        /// <param name="appointment">Updates selected appointment</param>
        internal List<Rect>? GetSelectedAppointmentViewRect(Point tapPosition, out SchedulerAppointment? appointment)
        {
            appointment = null;
            // Hit testing only works while text bars are actually drawn. When Text mode fell back
            // to indicators (isIndicatorEnabled), there are no bars to hit.
            if (schedulerViewInfo.MonthView.AppointmentDisplayMode == SchedulerMonthAppointmentDisplayMode.Indicator || 
                schedulerViewInfo.MonthView.AppointmentDisplayMode == SchedulerMonthAppointmentDisplayMode.None || 
                visibleAppointments == null || visibleAppointments.Count == 0 || appointmentViewsInfo == null || appointmentViewsInfo.Count == 0 || isIndicatorEnabled)
            {
                return null;
            }

            // Visibility comes from UpdateMoreAppointmentsViewsInfo during OnDraw and the rects
            // from the last draw or arrange, so a tap is matched against what was shown.
            foreach (var viewInfo in appointmentViewsInfo)
            {
                if (viewInfo.IsVisible)
                {
                    if (viewInfo.AppointmentViewRect.Contains(tapPosition))
                    {
                        // A piece of a split appointment selects all its visible pieces in the
                        // same resource column and reports the original appointment. Otherwise the
                        // single bar and its own appointment are returned.
                        var spanViewInfo = GetSelectedSpanAppointmentRect(viewInfo, out appointment);
                        if (spanViewInfo != null && spanViewInfo.Count > 0)
                        {
                            return spanViewInfo;
                        }
                        else
                        {
                            appointment = viewInfo.Appointment;
                            return new List<Rect>() { viewInfo.AppointmentViewRect };
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Invalidates view measure and arrange.
        /// </summary>
        internal void InvalidateViewMeasure()
        {
            InvalidateDrawable();
            // Template views are positioned by ArrangeContent rather than painted, so they need
            // their own layout pass besides the redraw.
            if (schedulerViewInfo.MonthView.AppointmentTemplate != null)
            {
                InvalidateTemplateLayout();
            }
        }

        /// <summary>
        /// Remove current views from collection.
        /// </summary>
        internal void RemoveTemplateViews()
        {
            if (templateViewsInfo == null || templateViewsInfo.Count == 0)
            {
                return;
            }

            // Each view is detached from this layout and, when it has a platform view, its handler
            // is disconnected. The map is then emptied, leaving CreateAppointmentTemplateViews
            // nothing to reuse.
            foreach (var view in templateViewsInfo)
            {
                Remove(view.Value);
                if (view.Value.Handler != null && view.Value.Handler.PlatformView != null)
                {
                    view.Value.Handler.DisconnectHandler();
                }
            }

            templateViewsInfo.Clear();
        }

        /// <summary>
        /// Returns a value indicating whether the appointments displaying in indicator mode.
        /// </summary>
        internal bool IsAppointmentIndicatorMode()
        {
            // Reflects the last draw. DrawIndicatorAppointmentViews sets it when it has indicators
            // to draw, and OnDraw clears it before drawing text bars.
            return isIndicatorEnabled;
        }

        /// <summary>
        /// Returns a value indicating whether the appointment can be selected or not. 
        /// </summary>
        /// <param name="appointment">appointment to select</param>
        /// <param name="appointmentRects">appointment rect positions to update</param>
        internal bool CanSelectAppointment(SchedulerAppointment appointment, out List<Rect>? appointmentRects)
        {
            appointmentRects = null;
            // The match uses Id and ActualStartTime on visible views. For a split appointment,
            // only the visible piece starting at that time is found, and the result then covers
            // all of that appointment's visible pieces.
            var viewInfo = appointmentViewsInfo?.FirstOrDefault(a => a.Appointment != null && a.Appointment.Id.Equals(appointment.Id)
            && a.Appointment.ActualStartTime.Equals(appointment.ActualStartTime) && a.IsVisible);
            if (viewInfo != null)
            {
                var spanAppViewInfo = GetSelectedSpanAppointmentRect(viewInfo, out _);
                if (spanAppViewInfo != null && spanAppViewInfo.Count > 0)
                {
                    appointmentRects = spanAppViewInfo;
                }
                else
                {
                    appointmentRects = new List<Rect>() { viewInfo.AppointmentViewRect };
                }

                return true;
            }

            return false;
        }

        internal void OnTouch(Point touchPosition, GestureStatus status)
        {
            // Drag follows the gesture phases. Started picks the bar under the finger (null when
            // none) and gives the controller this view's platform view, size and place in the
            // scheduler layout; Running and Completed only forward the point.
            if (status == GestureStatus.Started)
            {
                var selectedAppViewInfo = GetAppointmentViewInfo(new Point(touchPosition.X, touchPosition.Y));
                // The points are in this view's own space.
                var place = DragAndDropController.GetPlaceInSchedulerLayout(this);
                schedulerViewInfo.DragAndDropController?.ProcessOnDragEnter(selectedAppViewInfo, touchPosition, this.Handler?.PlatformView, Width, Height, viewPlace: place);
            }
            else if (status == GestureStatus.Running)
            {
                schedulerViewInfo.DragAndDropController?.ProcessOnDragging(touchPosition);
            }
            else if (status == GestureStatus.Completed)
            {
                schedulerViewInfo.DragAndDropController?.ProcessOnDrop(new Point(touchPosition.X, touchPosition.Y));
                // Repaints after the drop so the bars reflect the controller's result.
                InvalidateDrawable();
            }
        }

        internal void OnAppointmentResizingTouch(Point touchPosition, GestureStatus status)
        {
            if (status == GestureStatus.Started)
            {
                // With desktop horizontal resources, the resource under the starting X is recorded
                // so the resize knows which resource column it began in.
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo) && schedulerViewInfo.AppointmentResizingController != null)
                {
                    schedulerViewInfo.AppointmentResizingController.OriginalResizeStartResource = ResourceViewHelper.GetSelectedHorizontalResourceView(
                        schedulerViewInfo, touchPosition.X, Width);
                }

                var selectedAppViewInfo = GetAppointmentViewInfo(new Point(touchPosition.X, touchPosition.Y));
                if (selectedAppViewInfo != null)
                {
                    // For a split appointment, the controller gets the first and last pieces in
                    // this resource column, since a resize changes the original's start or end.
                    var startAndEndAppointment = GetMonthStartAndEndAppointmentViewInfo(selectedAppViewInfo);

                    if (schedulerViewInfo.AppointmentResizingController != null)
                    {
                        schedulerViewInfo.AppointmentResizingController.MonthAppointmentViewInfos = new(startAndEndAppointment.Item1, startAndEndAppointment.Item2);
                        // Cell geometry is recomputed from the current size so the controller can
                        // map later touch points to cells.
                        AppointmentsViewHelper.UpdateMonthAppointmentPosition(schedulerViewInfo, (float)Width, (float)Height, todayHighlightRadius,
                            out float cellWidth, out float cellHeight, out float appTopPosition, out float appHeight);
                        schedulerViewInfo.AppointmentResizingController.AppointmentTopPosition = appTopPosition;
                        schedulerViewInfo.AppointmentResizingController.CellWidth = cellWidth;
                        schedulerViewInfo.AppointmentResizingController.ViewWidth = Width;
                        schedulerViewInfo.AppointmentResizingController.CellHeight = cellHeight;
                        // The pieces are passed with rects. GetSpanAppointmentInfo computes a rect
                        // for any piece that is currently hidden.
                        schedulerViewInfo.AppointmentResizingController.SpanAppointmentInfos = GetSpanAppointmentInfo(selectedAppViewInfo, cellWidth,
                            cellHeight, appTopPosition, selectedAppViewInfo.AppointmentViewRect.Height);
                    }
                }

                // ProcessOnResizeEnter runs even when no bar was hit, in which case
                // selectedAppViewInfo is null.
                schedulerViewInfo.AppointmentResizingController?.ProcessOnResizeEnter(selectedAppViewInfo, touchPosition);
            }
            else if (status == GestureStatus.Running)
            {
                SchedulerResource? resource = null;
                // On desktop with horizontal resources, each move also reports the resource under
                // X so the resize can follow a column change.
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo))
                {
                    resource = ResourceViewHelper.GetSelectedHorizontalResourceView(
                        schedulerViewInfo, touchPosition.X, Width);

                }

                schedulerViewInfo.AppointmentResizingController?.ProcessOnResizing(touchPosition, false, resource, this.visibleDates);
            }
            else if (status == GestureStatus.Completed)
            {
                schedulerViewInfo.AppointmentResizingController?.ProcessOnResizeDone();
                InvalidateDrawable();
            }
        }

        internal AppointmentViewInfo? GetAppointmentViewInfo(Point touchPoint)
        {
            // Returns the first view info in list order whose stored rect contains the point.
            // IsVisible is not checked here.
            return appointmentViewsInfo?.FirstOrDefault(i => i.AppointmentViewRect.Contains(touchPoint));
        }

        internal (AppointmentViewInfo?, AppointmentViewInfo?) GetMonthStartAndEndAppointmentViewInfo(AppointmentViewInfo appViewInfo)
        {
            AppointmentViewInfo? startAppointmentView = null;
            AppointmentViewInfo? endAppointmentView = null;
            // Without span info or a parent appointment, both results stay null, so an appointment
            // that was never split yields a null pair.
            if (schedulerViewInfo != null && appViewInfo?.Appointment != null && spanAppointmentsInfo != null)
            {
                var parentAppointment = schedulerViewInfo.GetParentAppointment(appViewInfo.Appointment);
                if (parentAppointment == null)
                {
                    return (startAppointmentView, endAppointmentView);
                }

                // The original is found by Id. Then the piece sharing its start time and the piece
                // sharing its end time are looked up, each only in the same resource column. When
                // the original was clipped at the grid edge, no piece shares that time, so that
                // side stays null.
                var info = spanAppointmentsInfo.FirstOrDefault(d => d.Key.Id == parentAppointment.Id);
                if (info.Key != null && info.Value.Count > 0)
                {
                    var startAppointment = info.Value.FirstOrDefault(i => i != null && i.ActualStartTime == parentAppointment.ActualStartTime);
                    startAppointmentView = appointmentViewsInfo?.FirstOrDefault(i => i.Appointment == startAppointment && i.ColumnIndex == appViewInfo.ColumnIndex);
                    var endAppointment = info.Value.FirstOrDefault(i => i != null && i.ActualEndTime == parentAppointment.ActualEndTime);
                    endAppointmentView = appointmentViewsInfo?.FirstOrDefault(i => i.Appointment == endAppointment && i.ColumnIndex == appViewInfo.ColumnIndex);
                }

                // In RTL layouts the pair is returned end piece first.
                if (!schedulerViewInfo.IsRTLLayout)
                {
                    return (startAppointmentView, endAppointmentView);
                }
                else
                {
                    return (endAppointmentView, startAppointmentView);
                }
            }

            return (startAppointmentView, endAppointmentView);
        }

        internal List<AppointmentViewInfo>? GetSpanAppointmentInfo(AppointmentViewInfo appViewInfo, float cellWidth, float cellHeight, float appTopPosition, double appointmentHeight)
        {
            if (appViewInfo?.Appointment == null || spanAppointmentsInfo == null || spanAppointmentsInfo.Count == 0)
            {
                return null;
            }


            var isRTL = schedulerViewInfo.IsRTLLayout;
            // Finds the original whose piece list contains the touched piece, then returns each
            // piece's view info in the same resource column, in piece order.
            var spanAppointments = spanAppointmentsInfo.FirstOrDefault(d => d.Value.Contains(appViewInfo.Appointment));
            if (spanAppointments.Key != null)
            {
                var spanAppointmentsView = new List<AppointmentViewInfo>();
                foreach (var app in spanAppointments.Value)
                {
                    var viewInfo = appointmentViewsInfo?.FirstOrDefault(i => i.Appointment == app && i.ColumnIndex == appViewInfo.ColumnIndex);
                    if (viewInfo != null)
                    {
                        // Hidden pieces beyond the row's fitting slots have no drawn rect, so one
                        // is computed with paddings 1, 4 and 1. Its Y is set to the row's top
                        // appointment offset whatever its Position: row 2 with cellHeight 80 and
                        // appTopPosition 20 gives 180.
                        if (!viewInfo.IsVisible)
                        {
                            var rect = AppointmentsViewHelper.GetMonthAppointmentViewPosition(
                                cellWidth, cellHeight, 1, 4, 1, appTopPosition, appointmentHeight, Width, isRTL, viewInfo);
                            rect.Y = viewInfo.RowIndex * cellHeight + appTopPosition;
                            viewInfo.AppointmentViewRect = rect;
                        }

                        spanAppointmentsView.Add(viewInfo);
                    }
                }

                return spanAppointmentsView;
            }

            return null;
        }

        protected override List<SemanticsNode>? GetSemanticsNodesCore(double width, double height)
        {
            var semanticsNodes = new List<SemanticsNode>();
            // When a template is set, no nodes are built here, including the month cell nodes, and
            // an empty list is returned.
            if (schedulerViewInfo.MonthView.AppointmentTemplate == null)
            {
                var appointmentViewInfos = appointmentViewsInfo?.FindAll(v => v.IsVisible);

                if (appointmentViewInfos != null && appointmentViewInfos.Count > 0)
                {
                    for (int i = 0; i < appointmentViewInfos.Count; i++)
                    {
                        var viewInfo = appointmentViewInfos[i];
                        // Bars hidden by the inline view get Rect.Zero in DrawAppointmentViews and
                        // are skipped. Ids follow the index in the visible list, so a skipped bar
                        // leaves a gap in the ids.
                        if (viewInfo.Appointment != null && viewInfo.AppointmentViewRect != Rect.Zero)
                        {
                            var node = new SemanticsNode()
                            {
                                Id = i,
                                Bounds = viewInfo.AppointmentViewRect,
                                IsTouchEnabled = true,
                                OnClick = this.onSemanticsNodeClick
                            };

                            var appointment = viewInfo.Appointment;
                            // Nodes read out the original appointment's text, so a split
                            // appointment reads the same on every piece.
                            if (spanAppointmentsInfo != null && spanAppointmentsInfo.Count > 0)
                            {
                                var spanAppointment = spanAppointmentsInfo.FirstOrDefault(d => d.Value.Contains(appointment));
                                if (spanAppointment.Key != null)
                                {
                                    appointment = spanAppointment.Key;
                                }
                            }

                            node.Text = AppointmentsViewHelper.GetAppointmentText(appointment, schedulerViewInfo.CalendarType);

                            semanticsNodes.Add(node);
                        }
                    }
                }

                // Cell nodes are numbered from the count of appointment nodes so they follow the
                // bar nodes. The callback is required whenever no template is set.
                var tempNodes = this.getMonthCellSemantics!(width, height, semanticsNodes.Count, true);
                if (tempNodes != null && tempNodes.Count > 0)
                {
                    semanticsNodes.AddRange(tempNodes);
                }
            }

            return semanticsNodes;
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Draws the appointment views.
        /// </summary>
        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // Nothing is drawn when there are no appointments or the mode is None. View infos and
            // the indicator flag keep their last values.
            if (this.visibleAppointments == null ||
                this.visibleAppointments.Count == 0 ||
                schedulerViewInfo.MonthView.AppointmentDisplayMode == SchedulerMonthAppointmentDisplayMode.None)
            {
                return;
            }

            // Cell size, the top offset of the first bar under the day label and the inline view
            // height are derived from the dirty rect's size.
            AppointmentsViewHelper.UpdateMonthAppointmentPosition(
                schedulerViewInfo, 
                dirtyRect.Width,
                dirtyRect.Height,
                this.todayHighlightRadius,
                out float cellWidth, 
                out float cellHeight,
                out float appTopPosition,
                out float inlineViewHeight);

            var isRTL = schedulerViewInfo.IsRTLLayout;
            if (schedulerViewInfo.MonthView.AppointmentDisplayMode == SchedulerMonthAppointmentDisplayMode.Text)
            {
                if (appointmentViewsInfo == null || appointmentViewsInfo.Count == 0)
                {
                    return;
                }

                canvas.SaveState();

                // Returns, for the current cell height, the paddings, the font size, the "more"
                // marker height and how many bars fit in a cell. It may also adjust
                // appTopPosition.
                AppointmentsViewHelper.UpdateMonthTextAppointmentDetails(
                    schedulerViewInfo.AppointmentTextStyle, 
                    cellHeight,
                    ref appTopPosition,
                    out float appStartPadding, 
                    out float appEndPadding,
                    out float appTopPadding, 
                    out float appMoreIndicatorHeight,
                    out float appBottomStartPosition,
                    out float fontsize, 
                    out int maxAppointmentCount,
                    out float appointmentHeight);

                // Visibility and "more" markers are recomputed on every draw because the number of
                // bars that fit depends on the current cell height.
                this.UpdateMoreAppointmentsViewsInfo(maxAppointmentCount);
                // When only one bar fits, fontsize is below appBottomStartPosition and no template
                // is set, the per-date lists are rebuilt and circles are drawn instead. This path
                // sets isIndicatorEnabled, which turns off bar hit testing.
                if (maxAppointmentCount == 1 && fontsize < appBottomStartPosition && schedulerViewInfo.MonthView.AppointmentTemplate == null)
                {
                    AddIndicatorAppointmentsInfo();
                    DrawIndicatorAppointmentViews(
                        canvas, 
                        cellWidth, 
                        cellHeight, 
                        dirtyRect.Width,
                        appTopPosition,
                        isRTL,
                        inlineViewHeight);
                    canvas.RestoreState();
                    return;
                }

                isIndicatorEnabled = false;
                // With a template, bars are not painted here because ArrangeContent places the
                // template views; the "more" markers below are still drawn.
                if (schedulerViewInfo.MonthView.AppointmentTemplate == null)
                {
                    DrawAppointmentViews(
                    canvas,
                    cellWidth,
                    cellHeight,
                    appStartPadding,
                    appEndPadding,
                    appTopPadding,
                    appTopPosition,
                    appointmentHeight,
                    dirtyRect.Width,
                    fontsize,
                    isRTL,
                    inlineViewHeight);
                }

                DrawMoreAppointmentViews(
                    canvas,
                    cellWidth, 
                    cellHeight,
                    appStartPadding, 
                    appEndPadding,
                    appTopPadding, 
                    appMoreIndicatorHeight,
                    dirtyRect.Width,
                    isRTL,
                    inlineViewHeight);

                canvas.RestoreState();
            }
            else
            {
                // Indicator mode draws from the per-date lists built in UpdateVisibleAppointments.
                DrawIndicatorAppointmentViews(
                canvas,
                cellWidth,
                cellHeight,
                dirtyRect.Width,
                appTopPosition,
                isRTL,
                inlineViewHeight);
            }
        }

        protected override Size ArrangeContent(Rect bounds)
        {
            var boundsWidth = bounds.Width;
            var boundsHeight = bounds.Height;

            // Only template views need arranging. The same geometry helpers as OnDraw are used, so
            // template rects match where bars would be painted.
            if (schedulerViewInfo.MonthView.AppointmentTemplate != null && templateViewsInfo != null && templateViewsInfo.Count > 0)
            {
                AppointmentsViewHelper.UpdateMonthAppointmentPosition(schedulerViewInfo, (float)boundsWidth, (float)boundsHeight, todayHighlightRadius,
                    out float cellWidth, out float cellHeight, out float topPosition, out float height);

                AppointmentsViewHelper.UpdateMonthTextAppointmentDetails(schedulerViewInfo.AppointmentTextStyle,
                    cellHeight, ref topPosition, out float startPadding, out float endPadding, out float topPadding, out _, out _,
                    out _, out int maxAppointmentCount, out float appointmentHeight);

                // Stores the fitting count so CreateAppointmentTemplateViews only creates views
                // for slots that can show.
                this.maxVisibleAppointmentCount = maxAppointmentCount;
                var inlineViewInfo = schedulerViewInfo.CanShowAppointmentsInlineView();
                foreach (var view in templateViewsInfo)
                {
                    float startExtraPosition = 0;
                    // When an inline view is open in this resource column, rows shift. A
                    // skip-first state moves everything up one cell height and skip-second moves
                    // it up two, and the rows hidden by that state collapse to Rect.Zero. Rows
                    // below the inline row then move down by its height: cellHeight 80 and inline
                    // height 120 under skip-first puts row 3's bars 40 lower than normal.
                    if (inlineViewInfo.showInlineView && inlineViewInfo.rowIndex >= 0 && SchedulerViewHelper.HasResourceView(schedulerViewInfo, inlineViewInfo.resourceRenderType, view.Key.ColumnIndex))
                    {
                        // This local holds the height of the hidden rows. The inline view's own
                        // height is the helper's `height` output.
                        var inlineViewHeight = 0.0f;
                        if (SchedulerViewHelper.IsSkipFirstRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex))
                        {
                            inlineViewHeight = cellHeight;
                        }
                        else if (SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex))
                        {
                            inlineViewHeight = 2 * cellHeight;
                        }

                        if (SchedulerViewHelper.IsSkipFirstRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex) && (view.Key.RowIndex == 0 || SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, view.Key.RowIndex)) ||
                            SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex) && (view.Key.RowIndex == 0 || view.Key.RowIndex == 1))
                        {
                            view.Key.AppointmentViewRect = Rect.Zero;
                            view.Key.IsVisible = false;
                            view.Value.IsVisible = false;
                            continue;
                        }

                        startExtraPosition -= inlineViewHeight;

                        if (view.Key.RowIndex > inlineViewInfo.rowIndex)
                        {
                            startExtraPosition += height;
                        }
                    }

                    // Views in slots beyond the fitting count are hidden, both the info and the
                    // MAUI view, and "more" markers stand in for them.
                    if (view.Key.Position >= maxAppointmentCount)
                    {
                        view.Key.IsVisible = false;
                        view.Value.IsVisible = false;
                        continue;
                    }

                    view.Key.IsVisible = true;
                    view.Value.IsVisible = true;
                    // Uses the same helper as DrawAppointmentViews. The info's rect is updated as
                    // well, so selection and hit tests use the template positions.
                    var rect = AppointmentsViewHelper.GetMonthAppointmentViewPosition(cellWidth, cellHeight,
                        startPadding, endPadding, topPadding, topPosition, appointmentHeight, boundsWidth, schedulerViewInfo.IsRTLLayout, view.Key);
                    rect.Y += startExtraPosition;
                    view.Key.AppointmentViewRect = rect;
                    AbsoluteLayout.SetLayoutBounds(view.Value, view.Key.AppointmentViewRect);
                }
            }

            return base.ArrangeContent(bounds);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Only Text mode with a template depends on size here; other modes are handled by
            // redrawing.
            if (schedulerViewInfo.MonthView.AppointmentTemplate == null || schedulerViewInfo.MonthView.AppointmentDisplayMode != SchedulerMonthAppointmentDisplayMode.Text)
            {
                return;
            }

            AppointmentsViewHelper.UpdateMonthAppointmentPosition(
                schedulerViewInfo,
                (float)width,
                (float)height,
                this.todayHighlightRadius,
                out float cellWidth,
                out float cellHeight,
                out float appTopPosition,
                out float appointmentHeight);

            AppointmentsViewHelper.UpdateMonthTextAppointmentDetails(
                    schedulerViewInfo.AppointmentTextStyle,
                    cellHeight,
                    ref appTopPosition,
                    out _,
                    out _,
                    out _,
                    out _,
                    out _,
                    out _,
                    out int maxAppointmentCount,
                    out _);

            // The count only grows here. When more bars fit than before, the template views are
            // rebuilt so the new slots get views; when fewer fit, ArrangeContent just hides the
            // extra views.
            if (maxAppointmentCount > this.maxVisibleAppointmentCount)
            {
                this.maxVisibleAppointmentCount = maxAppointmentCount;
                UpdateAppointmentTemplateViews();
            }
        }

        protected override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
        }
        #endregion

        #region Span Appointments

        /// <summary>
        /// Cloning the span appointment if the appointment start and end date is not between the visible date range.
        /// </summary>
        private void SplitSpanAppointments(ref List<SchedulerAppointment> schedulerAppointments, DateTime visibleStartDate, DateTime visibleEndDate)
        {
            if (this.visibleDates == null)
            {
                return;
            }

            // The column count excludes hidden non-working days, so rows and columns are counted
            // in visible cells.
            int visibleColumnCount = NonWorkingDaysHelper.GetVisibleColumnCount(schedulerViewInfo.MonthView);
            // An appointment spans when its start and end dates differ, except when it ends
            // exactly at midnight the next day and is not all-day. So 22:00 Monday to 00:00
            // Tuesday is a one-day appointment, but 22:00 Monday to 01:00 Tuesday spans.
            var spanAppointments = schedulerAppointments.Where(x => x.ActualStartTime.Date != x.ActualEndTime.Date && (x.ActualEndTime.TimeOfDay.TotalMilliseconds > 0 || new DateTime(x.ActualStartTime.Date.AddDays(1).Ticks) != x.ActualEndTime.Date || x.IsAllDay)).ToList();
            if (spanAppointments == null || spanAppointments.Count == 0)
            {
                return;
            }
       
            for (int n = 0; n < spanAppointments.Count; n++)
            {
                var appointment = spanAppointments[n];
                var clonedAppointments = new List<SchedulerAppointment>();
                // An appointment reaching past the range is first clipped to it, keeping the real
                // time on the side that lies inside. If start and end come out equal after
                // clipping, no clone is made.
                if (appointment.ActualStartTime.Date < visibleStartDate || appointment.ActualEndTime.Date > visibleEndDate)
                {
                    var startDate = appointment.ActualStartTime.Date < visibleStartDate ? visibleStartDate : appointment.ActualStartTime;
                    var endDate = appointment.ActualEndTime.Date > visibleEndDate ? visibleEndDate : appointment.ActualEndTime;
                    if (startDate != endDate)
                    {
                        appointment = AppointmentHelper.CloneSchedulerAppointment(appointment, startDate, endDate);
                        clonedAppointments.Add(appointment);
                    }
                }

                // For multi-day appointments both indices are then adjusted for hidden non-working
                // days, so they count visible cells.
                int startIndex = SchedulerDateTimeHelper.GetDateIndex(appointment.ActualStartTime, this.visibleDates, false);
                int endIndex = startIndex;
                if (appointment.ActualStartTime.Date != appointment.ActualEndTime.Date)
                {
                    endIndex = SchedulerDateTimeHelper.GetDateIndex(appointment.ActualEndTime, this.visibleDates, !appointment.IsAllDay);
                    NonWorkingDaysHelper.UpdateIndicesForHiddenNonWorkingDays(schedulerViewInfo, this.visibleDates, appointment, visibleStartDate, visibleEndDate, ref startIndex, ref endIndex);
                }

                // When both indices are -1 the appointment has no cell, and it stays in the list
                // unchanged.
                if (!(startIndex == -1 && endIndex == -1))
                {
                    // Row is the index divided by the column count: with 7 columns, index 10 is
                    // row 1 and index 23 is row 3.
                    var startRow = startIndex / visibleColumnCount;
                    var endRow = endIndex / visibleColumnCount;
                    if (startRow != endRow)
                    {
                        // Any clip clone made above is discarded and replaced by per-row clones.
                        // Since `appointment` now refers to that clip clone, the per-row pieces
                        // keep the clipped times.
                        if (clonedAppointments.Count > 0)
                        {
                            clonedAppointments.Clear();
                        }

                        // Last cell of the start row: with 7 columns and startIndex 10, 10 + 6 −
                        // (10 % 7) = 13, the end of row 1 (cells 7 to 13). The first piece ends at
                        // 23:59:59 on that date.
                        var tempEndIndex = startIndex + (visibleColumnCount - 1) - (startIndex % visibleColumnCount);
                        clonedAppointments.Add(AppointmentHelper.CloneSchedulerAppointment(appointment,
                            appointment.ActualStartTime,
                            this.visibleDates![tempEndIndex].Date.AddHours(23).AddMinutes(59).AddSeconds(59)));
                        // Each full middle row gets a piece from its first date at midnight to its
                        // last date at 23:59:59. For example, startRow 1 and endRow 3 give one
                        // middle piece covering row 2, cells 14 to 20.
                        for (int i = startRow + 1; i < endRow; i++)
                        {
                            clonedAppointments.Add(AppointmentHelper.CloneSchedulerAppointment(appointment,
                            this.visibleDates![i * visibleColumnCount].Date,
                            this.visibleDates![(i * visibleColumnCount) + (visibleColumnCount - 1)].Date.AddHours(23).AddMinutes(59).AddSeconds(59)));
                        }

                        // The last piece starts at midnight on the end row's first date and keeps
                        // the real end time.
                        clonedAppointments.Add(AppointmentHelper.CloneSchedulerAppointment(appointment,
                        this.visibleDates![endRow * visibleColumnCount].Date, appointment.ActualEndTime));
                    }

                    // Only appointments that were clipped or cross rows are replaced. The original
                    // leaves the list, its pieces are appended, and spanAppointmentsInfo maps the
                    // unclipped original to them, replacing any earlier entry for the same
                    // original.
                    if (clonedAppointments.Count > 0)
                    {
                        if (this.spanAppointmentsInfo == null)
                        {
                            this.spanAppointmentsInfo = new Dictionary<SchedulerAppointment, List<SchedulerAppointment>>();
                        }

                        if (spanAppointmentsInfo.ContainsKey(spanAppointments[n]))
                        {
                            spanAppointmentsInfo.Remove(spanAppointments[n]);
                        }

                        spanAppointmentsInfo.Add(spanAppointments[n], clonedAppointments);
                        schedulerAppointments.Remove(spanAppointments[n]);
                        schedulerAppointments.AddRange(clonedAppointments);
                    }
                }
            }
        }

        #endregion

        #region Indicator Appointments

        /// <summary>
        /// Updates indicator appointment.
        /// </summary>
        private void AddIndicatorAppointmentsInfo()
        {
            // The dictionary is cleared before the empty checks, so old indicators disappear when
            // there are no appointments.
            if (indicatorAppointmentsInfo != null && indicatorAppointmentsInfo.Count > 0)
            {
                indicatorAppointmentsInfo.Clear();
            }

            if (visibleAppointments == null || visibleAppointments.Count == 0 || this.visibleDates == null || this.visibleDates.Count == 0)
            {
                return;
            }

            if (indicatorAppointmentsInfo == null)
            {
                indicatorAppointmentsInfo = new Dictionary<DateTime, List<SchedulerAppointment>>();
            }

            // Only dates with appointments get an entry. Keys are the dates as they appear in
            // visibleDates, which DrawIndicatorInMonthCell looks up by equality.
            foreach (var date in this.visibleDates)
            {
                var appointments = AppointmentHelper.GetMonthCellAppointments(this.visibleAppointments, date);
                if (appointments != null && appointments.Count > 0)
                {
                    indicatorAppointmentsInfo.Add(date, appointments);
                }
            }
        }

        #endregion 

        #region Appointments

        /// <summary>
        /// Add the month appointment view information to the appointmentViewsInfo property.
        /// </summary>
        private void UpdateAppointmentViewsInfo()
        {
            // Old infos are dropped and every "more" marker is marked reusable, so a rebuild with
            // no appointments leaves nothing to draw.
            if (appointmentViewsInfo != null && appointmentViewsInfo.Count > 0)
            {
                appointmentViewsInfo.Clear();
            }

            if (moreAppointmentsViewsInfo != null && moreAppointmentsViewsInfo.Count > 0)
            {
                moreAppointmentsViewsInfo.ForEach((info) => info.CanReuse = true);
            }

            if (visibleAppointments == null || visibleAppointments.Count == 0 || this.visibleDates == null || this.visibleDates.Count == 0)
            {
                return;
            }

            if (appointmentViewsInfo == null)
            {
                appointmentViewsInfo = new List<AppointmentViewInfo>();
            }

            // With desktop horizontal resources, each resource occupies a block of
            // visibleColumnCount columns. A piece gets one view info per listed resource, with
            // ColumnIndex = resourceIndex × visibleColumnCount (7 columns and resource 2 give 14);
            // otherwise ColumnIndex is −1. Resource ids that are not found are skipped.
            bool isHorizontalResourceViewDesktop = SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo);
            int visibleColumnCount = NonWorkingDaysHelper.GetVisibleColumnCount(schedulerViewInfo.MonthView);
            for (var index = 0; index < visibleAppointments!.Count; index++)
            {
                var appointment = visibleAppointments[index];
                int startIndex = SchedulerDateTimeHelper.GetDateIndex(appointment.ActualStartTime, this.visibleDates, false);
                int endIndex = startIndex;
                int columnIndex = -1;
 
                if (!isHorizontalResourceViewDesktop)
                {
                    AddAppointmentViewsInfo(appointment, startIndex, endIndex, columnIndex, visibleColumnCount);
                }
                else
                {
                    if (appointment.ResourceIds != null)
                    {
                        foreach (var resourceId in appointment.ResourceIds)
                        {
                            var resourceIndex = ResourceViewHelper.GetResourceIndex(schedulerViewInfo.SchedulerResources!, resourceId);
                            if (resourceIndex != -1)
                            {
                                columnIndex = resourceIndex * visibleColumnCount;
                                AddAppointmentViewsInfo(appointment, startIndex, endIndex, columnIndex, visibleColumnCount);
                            }
                        }
                    }
                }
            }

            // Stacking slots are assigned only after all infos exist, in the same order as
            // visibleAppointments.
            UpdateAppointmentViewPosition();
        }

        private void AddAppointmentViewsInfo(SchedulerAppointment appointment, int startIndex, int endIndex, int columnIndex, int columnCount)
        {
            // Only multi-day pieces need an end lookup. Splitting has already confined each piece
            // to one row, so the end column lies in the start's row.
            if (appointment.ActualStartTime.Date != appointment.ActualEndTime.Date)
            {
                endIndex = SchedulerDateTimeHelper.GetDateIndex(appointment.ActualEndTime, this.visibleDates, !appointment.IsAllDay);
                NonWorkingDaysHelper.UpdateIndicesForHiddenNonWorkingDays(schedulerViewInfo, this.visibleDates, appointment, this.visibleDates[0], this.visibleDates[this.visibleDates.Count - 1], ref startIndex, ref endIndex);
            }

            // Pieces that have no cell at either end are not shown.
            if (startIndex == -1 || endIndex == -1 || appointmentViewsInfo == null)
            {
                return;
            }

            // Flat indices become a column within the row plus a row: with 7 columns, startIndex 9
            // and endIndex 12 give columns 2 to 5 in row 1.
            var viewInfo = new AppointmentViewInfo(appointment, startIndex % columnCount, endIndex % columnCount, startIndex / columnCount, columnIndex);
            appointmentViewsInfo.Add(viewInfo);
        }

        /// <summary>
        /// Updates appointment position.
        /// </summary>
        private void UpdateAppointmentViewPosition()
        {
            if (this.appointmentViewsInfo == null || this.appointmentViewsInfo.Count == 0)
            {
                return;
            }

            // Greedy stacking: each visible info takes the lowest free Position among the earlier
            // infos in the same row and resource column that it overlaps.
            var orderedViewsInfo = new List<AppointmentViewInfo>();

            for (int index = 0; index < appointmentViewsInfo.Count; index++)
            {
                var appointmentViewInfo = appointmentViewsInfo[index];
                if (!appointmentViewInfo.IsVisible)
                {
                    continue;
                }

                var position = -1;
                // Overlap here means the same start column, or this info's start or end column
                // falling inside the other's range.
                var viewsInColumn = orderedViewsInfo.FindAll(a => appointmentViewInfo.RowIndex == a.RowIndex &&
                appointmentViewInfo.ColumnIndex == a.ColumnIndex && ((a.StartIndex == appointmentViewInfo.StartIndex) ||
                (appointmentViewInfo.StartIndex >= a.StartIndex && appointmentViewInfo.StartIndex <= a.EndIndex) ||
                ((appointmentViewInfo.EndIndex >= a.StartIndex && appointmentViewInfo.EndIndex <= a.EndIndex))));

                // No overlap gives slot 0. If the highest slot plus one exceeds the overlap count
                // there is a gap, and the lowest gap is used; otherwise the info takes the slot
                // above the highest. Example: A covers columns 0–2 (slot 0) and B covers 1–3 (slot
                // 1). C covers 3–4 and overlaps only B, so 1 + 1 = 2 > 1 and C takes gap 0.
                if (viewsInColumn == null || viewsInColumn.Count == 0)
                {
                    position = 0;
                }
                else if (viewsInColumn.Max(a => a.Position) + 1 > viewsInColumn.Count)
                {
                    for (var pos = 0; pos < viewsInColumn.Max(a => a.Position); pos++)
                    {
                        if (!viewsInColumn.Any(c => c.Position == pos))
                        {
                            position = pos;
                            break;
                        }
                    }
                }
                else
                {
                    position = viewsInColumn.Max(a => a.Position) + 1;
                }

                appointmentViewInfo.Position = position;

                orderedViewsInfo.Add(appointmentViewInfo);
            }
        }

        /// <summary>
        /// Updates more appointment view position.
        /// </summary>
        /// <param name="maxAppointmentCount">Provides maximum appointment count to show in month cell.</param>
        private void UpdateMoreAppointmentsViewsInfo(int maxAppointmentCount)
        {
            if (appointmentViewsInfo == null || appointmentViewsInfo.Count == 0)
            {
                return;
            }

            // Markers are pooled: all are marked reusable first, then claimed again for the cells
            // that still need one.
            if (this.moreAppointmentsViewsInfo == null)
            {
                moreAppointmentsViewsInfo = new List<MoreAppointmentsViewInfo>();
            }
            else
            {
                moreAppointmentsViewsInfo.ForEach((v) => v.CanReuse = true);
            }

            int visibleColumnCount = NonWorkingDaysHelper.GetVisibleColumnCount(schedulerViewInfo.MonthView);
            foreach (var appointmentViewInfo in appointmentViewsInfo)
            {
                // Infos in a fitting slot are shown. The rest are hidden, and each cell they cover
                // gets a marker: with maxAppointmentCount 2 and 7 columns, a slot-2 info in row 1
                // spanning columns 3–4 needs markers at flat indices 10 and 11.
                if (appointmentViewInfo.Position < maxAppointmentCount)
                {
                    appointmentViewInfo.IsVisible = true;
                    continue;
                }

                appointmentViewInfo.IsVisible = false;
                for (var startIndex = appointmentViewInfo.StartIndex; startIndex <= appointmentViewInfo.EndIndex; startIndex++)
                {
                    var index = (appointmentViewInfo.RowIndex * (visibleColumnCount)) + startIndex;
                    // A cell and resource column already claimed in this pass is skipped, so each
                    // cell gets one marker however many bars it hides.
                    if (moreAppointmentsViewsInfo!.Any(v => v.Index == index && v.ColumnIndex == appointmentViewInfo.ColumnIndex && !v.CanReuse))
                    {
                        continue;
                    }

                    var viewInfo = moreAppointmentsViewsInfo!.FirstOrDefault(info => info.CanReuse);
                    if (viewInfo == null)
                    {
                        viewInfo = new MoreAppointmentsViewInfo(appointmentViewInfo.RowIndex * (visibleColumnCount) + startIndex, appointmentViewInfo.ColumnIndex);
                        moreAppointmentsViewsInfo!.Add(viewInfo);
                    }
                    else
                    {
                        // An idle marker is moved to the new cell and claimed, so it is drawn this
                        // time.
                        viewInfo.UpdateDetails(appointmentViewInfo.RowIndex * (visibleColumnCount) + startIndex, -1, appointmentViewInfo.ColumnIndex);
                        viewInfo.CanReuse = false;
                    }
                }
            }
        }

        /// <summary>
        /// Removes leading days appointments from actual month.
        /// </summary>
        private void RemoveLeadingAndTrailingDaysAppointments(List<SchedulerAppointment>? appointments, List<SchedulerAppointment> tempAppointments, DateTime visibleStartDate, DateTime visibleEndDate)
        {
            // An appointment is dropped when it starts before the month and ends at or before the
            // month's first moment, or when it starts after the month's last day. Anything
            // touching the month stays and is clipped later; for example, one ending at 00:00 on
            // the 1st is dropped.
            var leadingAndTrailingAppointments = from appointment in appointments!.Cast<SchedulerAppointment>()
                                                 where (appointment.ActualStartTime.Date < visibleStartDate && appointment.ActualEndTime <= visibleStartDate)
                                                 || (appointment.ActualEndTime.Date > visibleEndDate && appointment.ActualStartTime.Date > visibleEndDate)
                                                 select appointment;

            foreach (SchedulerAppointment appointment in leadingAndTrailingAppointments)
            {
                tempAppointments.Remove(appointment);
            }
        }

        private List<Rect>? GetSelectedSpanAppointmentRect(AppointmentViewInfo appointmentViewInfo, out SchedulerAppointment? appointment)
        {
            appointment = null;
            if (appointmentViewInfo.Appointment == null || spanAppointmentsInfo == null || spanAppointmentsInfo.Count == 0)
            {
                return null;
            }

            // Collects the rects of the visible pieces in the same resource column, in piece
            // order, and returns the original through the out parameter. The result is null when
            // the piece does not belong to a split appointment.
            var info = spanAppointmentsInfo.FirstOrDefault(d => d.Value.Contains(appointmentViewInfo.Appointment));
            if (info.Key != null)
            {
                List<Rect> rects = new List<Rect>();
                foreach (var app in info.Value)
                {
                    var viewInfo = appointmentViewsInfo?.FirstOrDefault(i => i.Appointment == app && i.IsVisible && i.ColumnIndex == appointmentViewInfo.ColumnIndex);
                    if (viewInfo != null)
                    {
                        rects.Add(viewInfo.AppointmentViewRect);
                    }
                }

                appointment = info.Key;
                return rects;
            }

            return null;
        }
        #endregion 

        #region Draw appointments

        /// <summary>
        /// Draws the appointments based on the visible dates.
        /// </summary>
        private void DrawAppointmentViews(ICanvas canvas, float cellWidth, float cellHeight, float appStartPadding, float appEndPadding,
            float appTopPadding, float appTopPosition, float appointmentHeight, float totalWidth, float fontSize, bool isRTL, float inlineViewHeight)
        {
            // Only infos marked visible by UpdateMoreAppointmentsViewsInfo are painted, and each
            // painted rect is written back for hit testing.
            var viewsInfo = appointmentViewsInfo?.FindAll(v => v.IsVisible);

            if (viewsInfo == null || viewsInfo.Count == 0)
            {
                return;
            }

            var iconPadding = 3;
            // Corner radius is 10% of the bar height, capped at 2: height 18 gives 1.8 and height
            // 30 gives 2.
            var cornerRadius = appointmentHeight * 0.1;
            cornerRadius = cornerRadius > 2 ? 2 : cornerRadius;
            var inlineViewInfo = schedulerViewInfo.CanShowAppointmentsInlineView();

            var actualTextAlignment = isRTL ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            var textStyle = AppointmentsViewHelper.GetAppointmentTextStyle(schedulerViewInfo.AppointmentTextStyle, fontSize, true);
            for (int index = 0; index < viewsInfo.Count; index++)
            {
                var appointmentViewInfo = viewsInfo[index];
                if (appointmentViewInfo.Appointment != null)
                {
                    // Text colour is derived from the appointment's background and its TextColor.
                    textStyle.TextColor = AppointmentHelper.GetAppointmentForeground(appointmentViewInfo.Appointment!.Background,
                            appointmentViewInfo.Appointment!.TextColor);
                    RectF rect = (RectF)AppointmentsViewHelper.GetMonthAppointmentViewPosition(
                        cellWidth, 
                        cellHeight, 
                        appStartPadding, 
                        appEndPadding,
                        appTopPadding, 
                        appTopPosition, 
                        appointmentHeight, 
                        totalWidth, 
                        isRTL,
                        appointmentViewInfo);

                    // Same inline-view shift as in ArrangeContent. Rows hidden by the inline view
                    // get Rect.Zero and are not painted; the rest move up by the hidden rows'
                    // height and, below the inline row, down by inlineViewHeight.
                    if (inlineViewInfo.showInlineView && inlineViewInfo.rowIndex >= 0 && SchedulerViewHelper.HasResourceView(schedulerViewInfo, inlineViewInfo.resourceRenderType, appointmentViewInfo.ColumnIndex))
                    {
                        var hiddenRowsHeight = 0.0f;
                        if (SchedulerViewHelper.IsSkipFirstRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex))
                        {
                            hiddenRowsHeight = cellHeight;
                        }
                        else if (SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex))
                        {
                            hiddenRowsHeight = 2 * cellHeight;
                        }

                        if (SchedulerViewHelper.IsSkipFirstRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex) && (appointmentViewInfo.RowIndex == 0 || SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, appointmentViewInfo.RowIndex)) ||
                            SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex) && (appointmentViewInfo.RowIndex == 0 || appointmentViewInfo.RowIndex == 1))
                        {
                            appointmentViewInfo.AppointmentViewRect = Rect.Zero;
                            continue;
                        }

                        rect.Y -= hiddenRowsHeight;

                        if (appointmentViewInfo.RowIndex > inlineViewInfo.rowIndex)
                        {
                            rect.Y += inlineViewHeight;
                        }
                    }

                    appointmentViewInfo.AppointmentViewRect = rect;

                    canvas.FillColor = SchedulerViewHelper.BrushToColorConverter(appointmentViewInfo.Appointment!.Background);
                    // Appointment borders are drawn outside the rectangle, and the strokeRadius extends the
                    // border further. We need to crop or shrink them to fit into view.
                    AppointmentsViewHelper.CalculateBorderRectAndRadius(ref rect, cornerRadius, appointmentViewInfo.Appointment.Stroke,
                        schedulerViewInfo.AppointmentBorderStyle, out RectF borderRect, out var topLeftRadius, out var topRightRadius,
                        out var bottomLeftRadius, out var bottomRightRadius, out var strokeRadius, out var borderColor);

                    // Fill corners are reduced by half the stroke, never below 0, so the fill
                    // stays inside the border: radius 2 with stroke 2 gives 1.
                    canvas.FillRoundedRectangle(
                        rect.X,
                        rect.Y,
                        rect.Width,
                        rect.Height,
                        Math.Max(0, topLeftRadius - (strokeRadius / 2)),
                        Math.Max(0, topRightRadius - (strokeRadius / 2)),
                        Math.Max(0, bottomLeftRadius - (strokeRadius / 2)),
                        Math.Max(0, bottomRightRadius - (strokeRadius / 2)));

                    var hasSpanBeforeIcon = false;
                    var hasSpanAfterIcon = false;
                    double iconWidths = 0;
                    double startIconWidths = 0;
                    // For a piece, the original's times decide the span icons. A piece ending
                    // before the original gets one icon and a piece starting after it gets
                    // another, and the icon widths are taken out of the text area. In RTL, the
                    // first icon's width also moves the text start.
                    var info = spanAppointmentsInfo?.FirstOrDefault(d => d.Value.Contains(appointmentViewInfo.Appointment));
                    if (info != null && info.Value.Key != null)
                    {
                        if (appointmentViewInfo.Appointment.ActualEndTime < info.Value.Key.ActualEndTime)
                        {
                            hasSpanBeforeIcon = true;
                            iconWidths += SchedulerViewHelper.GetSpanIconWidth(textStyle.FontSize);
                            if (isRTL)
                            {
                                startIconWidths += SchedulerViewHelper.GetSpanIconWidth(textStyle.FontSize);
                                AppointmentsViewHelper.DrawSpanAppointmentIcon(canvas, rect, textStyle, false, true, false, false);
                            }
                            else
                            {
                                AppointmentsViewHelper.DrawSpanAppointmentIcon(canvas, rect, textStyle, true, false, false, false);
                            }
                        }
                    }

                    // Recurring appointments and their occurrences (a non-empty RecurrenceRule or
                    // a RecurrenceId) get a recurrence icon, placed according to
                    // hasSpanBeforeIcon.
                    if (!(string.IsNullOrEmpty(appointmentViewInfo.Appointment.RecurrenceRule)) || appointmentViewInfo.Appointment.RecurrenceId != null)
                    {
                        var recurrenceIconWidth = SchedulerViewHelper.DrawCenterRecurrenceIcon(canvas, rect, appointmentViewInfo.Appointment, textStyle, isRTL, hasSpanBeforeIcon);
                        if (isRTL)
                        {
                            startIconWidths += recurrenceIconWidth;
                        }

                        iconWidths += recurrenceIconWidth;
                    }

                    if (info != null && info.Value.Key != null)
                    {
                        if (appointmentViewInfo.Appointment.ActualStartTime > info.Value.Key.ActualStartTime)
                        {
                            iconWidths += SchedulerViewHelper.GetSpanIconWidth(textStyle.FontSize);
                            if (isRTL)
                            {
                                AppointmentsViewHelper.DrawSpanAppointmentIcon(canvas, rect, textStyle, true, false, false, false);
                            }
                            else
                            {
                                hasSpanAfterIcon = true;
                                startIconWidths = SchedulerViewHelper.GetSpanIconWidth(textStyle.FontSize);
                                AppointmentsViewHelper.DrawSpanAppointmentIcon(canvas, rect, textStyle, false, true, false, false);
                            }
                        }
                    }

                    // Text space is the bar width minus the icon widths, less a further 3-pixel
                    // padding unless a leading span icon already offsets it. For example, a
                    // 100-wide bar with one 10-wide span icon and no leading icon gives 87, and
                    // the text rect is 86 wide.
                    var textWidth = hasSpanAfterIcon ? rect.Width - iconWidths : rect.Width - iconWidths - iconPadding;
                    Rect textRect = new Rect(
                        hasSpanAfterIcon ? rect.X + startIconWidths : rect.X + startIconWidths + iconPadding,
                        (double)rect.Y,
                        textWidth - 1,
                        (double)rect.Height);

                    // In RTL the text starts one pixel after the icons on the left and keeps the
                    // same width.
                    if (isRTL)
                    {
                        textRect = new Rect(rect.X + startIconWidths + 1, textRect.Y, textRect.Width, textRect.Height);
                    }

                    // The subject is trimmed to two pixels less than the text width before it is
                    // measured and drawn.
                    var text = SchedulerViewHelper.TrimText(appointmentViewInfo.Appointment.Subject, textWidth - 2, fontSize, schedulerViewInfo.AppointmentTextStyle);

                    text.Measure(textStyle);
                    SchedulerViewHelper.DrawText(canvas, text, textStyle, textRect, actualTextAlignment, VerticalAlignment.Center);

                    // to draw border for view, stroke size must be more than 0.
                    if (strokeRadius > 0)
                    {
                        canvas.StrokeColor = borderColor;
                        canvas.StrokeSize = strokeRadius;
                        canvas.DrawRoundedRectangle(borderRect.X, borderRect.Y, borderRect.Width, borderRect.Height, topLeftRadius, topRightRadius, bottomLeftRadius, bottomRightRadius);
                    }
                }
            }
        }

        private void DrawMoreAppointmentViews(ICanvas canvas, float cellWidth, float cellHeight, float appStartPadding, float appEndPadding, float appTopPadding,
            float appointmentHeight, float totalWidth, bool isRTL, float inlineViewHeight)
        {
            // Only claimed markers are drawn. The appointmentHeight parameter receives the "more"
            // marker height from OnDraw.
            var indicatorsInfo = moreAppointmentsViewsInfo?.FindAll(i => !i.CanReuse);
            if (indicatorsInfo == null || indicatorsInfo.Count == 0)
            {
                return;
            }

            var visibleColumnCount = NonWorkingDaysHelper.GetVisibleColumnCount(schedulerViewInfo.MonthView);
            canvas.FontSize = 20;
            canvas.FillColor = schedulerViewInfo.MoreAppointmentIndicatorColor != null ? schedulerViewInfo.MoreAppointmentIndicatorColor! : Colors.Black;
            var inlineViewInfo = schedulerViewInfo.CanShowAppointmentsInlineView();
            for (var index = 0; index < indicatorsInfo.Count; index++)
            {
                var indicatorInfo = indicatorsInfo[index];
                // Converts the flat index back to a row and column: with 7 columns, index 10 is
                // row 1, column 3.
                var rowIndex = indicatorInfo.Index / (visibleColumnCount);
                var actualColumnIndex = indicatorInfo.Index % (visibleColumnCount);

                appStartPadding = 3;
                var width = cellWidth - appEndPadding - appStartPadding;

                // X is the column's left edge plus a fixed 3-pixel start padding, shifted by the
                // resource block for desktop horizontal resources. In RTL it is mirrored and moved
                // 12 further left. Column 3 with cellWidth 50 gives 153, or 350 − 153 − 12 = 185
                // in RTL with width 350.
                var positionX = (actualColumnIndex * cellWidth) + appStartPadding;
                if (indicatorInfo.ColumnIndex != -1)
                {
                    positionX += (indicatorInfo.ColumnIndex * cellWidth);
                }

                positionX = isRTL ? totalWidth - (positionX) - 12 : positionX;

                // Places the marker at the bottom of the cell: row 1 with cellHeight 80 and marker
                // height 16 gives 144.
                var positionY = (rowIndex * cellHeight) + cellHeight - appointmentHeight;

                var rect = new RectF(positionX, positionY, width, appointmentHeight - appTopPadding);
                if (inlineViewInfo.showInlineView && inlineViewInfo.rowIndex >= 0 && SchedulerViewHelper.HasResourceView(schedulerViewInfo, inlineViewInfo.resourceRenderType, indicatorInfo.ColumnIndex))
                {
                    var hiddenRowsHeight = 0.0f;
                    if (SchedulerViewHelper.IsSkipFirstRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex))
                    {
                        hiddenRowsHeight = cellHeight;
                    }
                    else if (SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex))
                    {
                        hiddenRowsHeight = 2 * cellHeight;
                    }

                    if (SchedulerViewHelper.IsSkipFirstRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex) && (rowIndex == 0 || SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, rowIndex)) ||
                        SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex) && (rowIndex == 0 || rowIndex == 1))
                    {
                        continue;
                    }

                    rect.Y -= hiddenRowsHeight;

                    if (rowIndex > inlineViewInfo.rowIndex)
                    {
                        rect.Y += inlineViewHeight;
                    }
                }

                // The rect is stored on the marker after the same inline-view shift as the bars.
                indicatorInfo.MoreAppointmentsViewRect = rect;
                // Draws three dots of radius 1.2 at X + 4, X + 8 and X + 12, centred vertically in
                // the rect, using the indicator colour or black.
                for (var i = 1; i <= 3; i++)
                {
                    canvas.FillCircle(positionX + (i * 4), rect.Center.Y, 1.2f);
                }
            }
        }

        private void DrawIndicatorAppointmentViews(ICanvas canvas, float cellWidth, float cellHeight, float totalWidth, float topPosition, bool isRTL, float inlineViewHeight)
        {
            if (this.indicatorAppointmentsInfo == null || this.indicatorAppointmentsInfo.Count == 0)
            {
                return;
            }

            // Marks indicator drawing as active, which turns off bar hit testing.
            isIndicatorEnabled = true;
            canvas.SaveState();
            // RTL mirrors the whole canvas horizontally, so the cell maths below stays
            // left-to-right.
            if (isRTL)
            {
                canvas.Translate(totalWidth, 0);
                canvas.Scale(-1, 1);
            }

            var appSize = (float)schedulerViewInfo.MonthView.AppointmentIndicatorSize;
            var appPadding = 3;
            var radius = appSize / 2;
            // Number of circles that fit across a cell, minus one: cellWidth 50, size 6 and
            // padding 3 give 50 / 9 = 5, so 4. The space check that follows needs the room under
            // the day label to reach radius + size + padding, which is 3 + 6 + 3 = 12 for size 6.
            int maxAppWidthCount = (int)(cellWidth / (appSize + appPadding)) - 1;

            if (cellHeight - topPosition < radius + appSize + appPadding)
            {
                // If there is too little room under the day label, nothing is drawn. The state
                // saved above is restored on this path.
                canvas.RestoreState();
                return;
            }

            bool isHorizontalResourceViewDesktop = SchedulerViewHelper.IsHorizontalResourceViewDesktop(schedulerViewInfo);
            // With desktop horizontal resources each resource's block is drawn separately,
            // filtered by that resource's id; otherwise a single pass covers all appointments.
            if (isHorizontalResourceViewDesktop && schedulerViewInfo.SchedulerResources != null)
            {
                foreach (var resource in schedulerViewInfo.SchedulerResources)
                {
                    DrawIndicatorInMonthCell(canvas, cellWidth, cellHeight, appSize, appPadding, radius,
                        maxAppWidthCount, isHorizontalResourceViewDesktop, resource, inlineViewHeight);
                }
            }
            else
            {
                DrawIndicatorInMonthCell(canvas, cellWidth, cellHeight, appSize, appPadding, radius,
                       maxAppWidthCount, isHorizontalResourceViewDesktop, null, inlineViewHeight);
            }

            canvas.RestoreState();
        }

        /// <summary>
        /// Draws the indicator current month cell. 
        /// </summary>
        private void DrawIndicatorInMonthCell(ICanvas canvas, float cellWidth, float cellHeight, float appSize, int indicatorPadding, float radius,
                int maxAppDisplayCount, bool isHorizontalResourceViewDesktop, SchedulerResource? resource, float inlineViewHeight)
        {
            if (indicatorAppointmentsInfo == null || indicatorAppointmentsInfo.Count == 0)
            {
                return;
            }

            var visibleColumnCount = NonWorkingDaysHelper.GetVisibleColumnCount(schedulerViewInfo.MonthView);
            var inlineViewInfo = schedulerViewInfo.CanShowAppointmentsInlineView();
            // Each date's position in visibleDates gives its row and column. X adds the resource
            // block offset, and Y sits three quarters of the way down the cell. With 7 columns,
            // cellWidth 50, cellHeight 80, index 10 and resource 1: X = 3 × 50 + 1 × 7 × 50 = 500
            // and Y = 80 + 60 = 140.
            foreach (var dictionary in indicatorAppointmentsInfo)
            {
                if (dictionary.Value == null || dictionary.Value.Count == 0)
                {
                    continue;
                }

                var index = this.visibleDates!.FindIndex(d => d == dictionary.Key);
                int resourceIndex = isHorizontalResourceViewDesktop && schedulerViewInfo.SchedulerResources != null && resource != null ? schedulerViewInfo.SchedulerResources.IndexOf(resource) : 0;
                float xPosition;
                if (index % visibleColumnCount == 0)
                {
                    xPosition = 0;
                }
                else
                {
                    xPosition = (index % visibleColumnCount) * cellWidth;
                }

                if (isHorizontalResourceViewDesktop)
                {
                    xPosition += (resourceIndex * visibleColumnCount * cellWidth);
                }

                float yPosition = ((index / visibleColumnCount) * cellHeight) + (cellHeight - (cellHeight / 4));
                var rowIndex = index / visibleColumnCount;
                // Inline-view shift as for bars, using the block's first column as the resource
                // column.
                if (inlineViewInfo.showInlineView && inlineViewInfo.rowIndex >= 0 && SchedulerViewHelper.HasResourceView(schedulerViewInfo, inlineViewInfo.resourceRenderType, resourceIndex * visibleColumnCount))
                {
                    var hiddenRowsHeight = 0.0f;
                    if (SchedulerViewHelper.IsSkipFirstRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex))
                    {
                        hiddenRowsHeight = cellHeight;
                    }
                    else if (SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex))
                    {
                        hiddenRowsHeight = 2 * cellHeight;
                    }

                    if (SchedulerViewHelper.IsSkipFirstRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex) && (rowIndex == 0 || SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, rowIndex)) ||
                        SchedulerViewHelper.IsSkipSecondRowRenderer(schedulerViewInfo, inlineViewInfo.rowIndex) && (rowIndex == 0 || rowIndex == 1))
                    {
                        continue;
                    }

                    yPosition -= hiddenRowsHeight;

                    if (rowIndex > inlineViewInfo.rowIndex)
                    {
                        yPosition += inlineViewHeight;
                    }
                }

                // The list is copied so the resource filter leaves the cached list untouched.
                var dateAppointments = dictionary.Value.ToList();
                if (isHorizontalResourceViewDesktop)
                {
                    dateAppointments = dateAppointments.FindAll(a => a.ResourceIds != null && resource != null && a.ResourceIds.Contains(resource.Id));
                }

                // The number of dots is the smallest of the configured count, the date's
                // appointment count and the fitting count.
                var appCount = Math.Min(Math.Min(schedulerViewInfo.MonthView.AppointmentIndicatorCount, dateAppointments.Count), maxAppDisplayCount);
                // Dots are centred: 3 dots of size 6 with padding 3 span 24, so in a 50-wide cell
                // the first centre is (50 − 24) / 2 + 3 = 16, followed by 25 and 34. A row wider
                // than the cell starts at 0.
                var width = (appCount * appSize) + ((appCount - 1) * indicatorPadding);
                float startX;
                SchedulerAppointmentBorderStyle borderStyle = schedulerViewInfo.AppointmentBorderStyle;
                AppointmentIndicatorRenderMode renderMode = schedulerViewInfo.MonthView.AppointmentIndicatorRenderMode;
                // Fill mode ignores the stroke thickness, and the thickness is also capped at the
                // radius below.
                float strokeThickness = Math.Max((float)schedulerViewInfo.MonthView.AppointmentIndicatorStrokeThickness, 0);
                strokeThickness = renderMode == AppointmentIndicatorRenderMode.Fill ? 0 : strokeThickness;
                if (width > cellWidth)
                {
                    startX = 0;
                }
                else
                {
                    startX = (float)(((cellWidth) - width) / 2) + radius;
                }

                for (var i = 0; i < appCount; i++)
                {
                    var appointment = dateAppointments[i];
                    // A transparent appointment stroke falls back to the border style's stroke.
                    var strokeColor = appointment.Stroke == Colors.Transparent ? borderStyle.Stroke : appointment.Stroke;
                    strokeThickness = strokeThickness > radius ? radius : strokeThickness;
                    // The fill shrinks by the stroke and the border is drawn at the stroke's
                    // centre: radius 3 with stroke 1 gives fill 2 and border 2.5.
                    float fillRadius = Math.Max((radius) - strokeThickness, 0);
                    float borderRadius = Math.Max((radius) - (strokeThickness / 2), 0);

                    if (renderMode == AppointmentIndicatorRenderMode.Fill || renderMode == AppointmentIndicatorRenderMode.FillAndStroke)
                    {
                        canvas.FillColor = SchedulerViewHelper.BrushToColorConverter(appointment.Background);
                        canvas.FillCircle(xPosition + startX, yPosition, fillRadius);
                    }

                    if (strokeThickness > 0)
                    {
                        if (renderMode == AppointmentIndicatorRenderMode.Stroke || renderMode == AppointmentIndicatorRenderMode.FillAndStroke)
                        {
                            canvas.StrokeColor = strokeColor;
                            canvas.StrokeSize = strokeThickness;
                            canvas.DrawCircle(xPosition + startX, yPosition, borderRadius);
                        }
                    }

                    startX += (indicatorPadding + appSize);

                    // Stops when the next dot would pass the cell's right edge.
                    if (cellWidth < startX + appSize)
                    {
                        break;
                    }
                }
            }
        }
        #endregion

        #region Template
        private void UpdateAppointmentTemplateViews()
        {
            // With a single template, views are detached but kept in the map so
            // CreateAppointmentTemplateViews can reuse them. With a selector the template may
            // differ per appointment, so old views are removed and their handlers disconnected.
            if (this.templateViewsInfo != null && this.templateViewsInfo.Count > 0)
            {
                if (!(schedulerViewInfo.MonthView.AppointmentTemplate is Microsoft.Maui.Controls.DataTemplateSelector))
                {
                    foreach (var templateView in templateViewsInfo)
                    {
                        Remove(templateView.Value);
                    }
                }
                else
                {
                    RemoveTemplateViews();
                }
            }

            CreateAppointmentTemplateViews();
        }

        private void CreateAppointmentTemplateViews()
        {
            if (appointmentViewsInfo == null || appointmentViewsInfo.Count == 0)
            {
                return;
            }

            if (templateViewsInfo == null)
            {
                templateViewsInfo = new Dictionary<AppointmentViewInfo, Microsoft.Maui.Controls.View>();
            }

            DataTemplateSelector? dataTemplateSelector = null;
            Microsoft.Maui.Controls.DataTemplate actualTemplate = schedulerViewInfo.MonthView.AppointmentTemplate!;
            if (schedulerViewInfo.MonthView.AppointmentTemplate is Microsoft.Maui.Controls.DataTemplateSelector selector)
            {
                dataTemplateSelector = selector;
            }

            // Old views are taken out of the map and reused by position: the nth appointment info
            // gets the nth old view, with its BindingContext and FlowDirection updated.
            var templateViewCollection = templateViewsInfo.Values.ToList();
            templateViewsInfo.Clear();
            var templateViewindex = 0;
            foreach (var viewInfo in appointmentViewsInfo)
            {
                if (viewInfo.Appointment != null)
                {
                    Microsoft.Maui.Controls.View? templateView = null;
                    // A selector always creates fresh views, choosing the template per
                    // appointment, and only for slots that can show.
                    if (dataTemplateSelector != null)
                    {
                        actualTemplate = dataTemplateSelector.SelectTemplate(viewInfo.Appointment, this);
                        if (viewInfo.Position < maxVisibleAppointmentCount)
                        {
                            templateView = SchedulerViewHelper.CreateTemplateView(actualTemplate, viewInfo.Appointment, schedulerViewInfo.IsRTLLayout);
                        }
                    }
                    else if (templateViewCollection != null && templateViewCollection.Count > templateViewindex)
                    {
                        // Reused views are assigned whatever their slot; ArrangeContent hides
                        // those beyond the fitting count.
                        templateView = templateViewCollection.ElementAt(templateViewindex);
                        templateView.BindingContext = viewInfo.Appointment;
                        templateView.FlowDirection = schedulerViewInfo.IsRTLLayout ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    }
                    else
                    {
                        // New views are made only for slots below maxVisibleAppointmentCount, and
                        // OnSizeAllocated rebuilds when that count grows.
                        if (viewInfo.Position < maxVisibleAppointmentCount)
                        {
                            templateView = SchedulerViewHelper.CreateTemplateView(actualTemplate, viewInfo.Appointment, schedulerViewInfo.IsRTLLayout);
                        }
                    }

                    if (templateView != null)
                    {
                        templateViewsInfo.Add(viewInfo, templateView);
                        Add(templateView);
                    }

                    // The index advances even when no view is made, so the nth old view still goes
                    // to the nth appointment info.
                    templateViewindex++;
                }
            }
        }

        private Point CalculatePointWithWeekNumberOffset(Point point)
        {
            var x = SchedulerViewHelper.GetMonthWeekNumberWidth(schedulerViewInfo.ShowWeekNumber);
            var y = schedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0f : SchedulerViewHelper.GetViewHeaderHeight(schedulerViewInfo.View, schedulerViewInfo.MonthView.ViewHeaderSettings.Height);
            var rtl = schedulerViewInfo.IsRTLLayout;
            return new Point(point.X + (rtl == true ? 0 : x), point.Y + y);
        }

        private void InvalidateTemplateLayout()
        {
            // Measures and arranges right away with the current size, so ArrangeContent
            // repositions the template views after each rebuild.
            MeasureContent(Width, Height);
            ArrangeContent(new Rect(0, 0, Width, Height));
        }
        #endregion 
    }
}
