/*
 * Gathers what drag-and-drop and resize handling need from the scheduler: both controllers, their
 * settings, event raisers, scroll updates and conversion from points to dates. Dragging and
 * resizing have parallel members: an auto-scroll position query, a scroll update, a point-to-date
 * conversion, and view add and remove calls. Dragging raises starting, over and drop events, while
 * resizing raises start, resizing and end events. It also inherits the reminder, header, touch,
 * common, week-header and appointment-view contracts.
 */
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IDragAndDropInfo : IReminderInfo, IHeader, ISchedulerTouchGesture, ISchedulerCommon, IWeekHeader, IAppointmentViewInfo
    {
        DragAndDropController DragAndDropController { get; }

        AppointmentResizingController AppointmentResizingController { get; }

        DragDropSettings DragDropSettings { get; }

        AppointmentResizeSettings AppointmentResizeSettings { get; }

        /// <summary>
        /// Declared as object, as in IAgendaViewInfo, so the platform view type is not fixed by
        /// this contract.
        /// </summary>
        object PlatformView { get;  }

        void RaiseAppointmentDragStartingEvent(AppointmentDragStartingEventArgs dragStartingEventArgs);

        void RaiseAppointmentDragOverEvent(AppointmentDragOverEventArgs dragOverEventArgs);

        void RaiseAppointmentDropEvent(AppointmentDropEventArgs dropEventArgs);

        void UpdateScrollOnDrag(AutoScrollPosition autoScrollPosition);

        void UpdateScrollOnResizing(AutoScrollPosition autoScrollPosition);

        double GetAllDayHeight(bool isAllDayAppDragged);

        List<DateTime> GetDisabledDates();

        /// <summary>
        /// The drag query takes both the start and current points, while the resizing query below
        /// takes only the current point.
        /// </summary>
        AutoScrollPosition GetAutoScrollPosition(AppointmentViewInfo appViewInfo, Point dragStartPoint, Point draggingPoint);

        AutoScrollPosition GetAutoScrollPositionResizing(AppointmentViewInfo appViewInfo, Point draggingPoint);

        (DateTime dateTime, SchedulerResource resource) GetPositionToDateTime(Rect appViewRect, Point dragStartPoint, Point draggingPoint);

        /// <summary>
        /// Returns a nullable DateTime and, unlike the drag conversion, no resource alongside it.
        /// </summary>
        DateTime? GetResizePositionToDateTime(Point resizingPont);

        void AddDraggableAppointmentView(DragAppointmentView popupView);

        /// <summary>
        /// The resize view, rectangle and indicator view are passed together with the all-day flag;
        /// the two removal calls below take no arguments.
        /// </summary>
        void AddAppointmentResizeView(AppointmentResizeView appointmentResizeView, bool isAllDay, AppointmentResizeRectangle appointmentResizeRectangle, AppointmentResizeIndicatorView appointmentResizeIndicatatorView);

        void RemoveAppointmentResizeIndicatorView();

        void RemoveDraggableAppointmentView(DragAppointmentView popupView);

        void RemoveResizeAppointmentView();

        void RaiseAppointmentResizeStartEvent(AppointmentResizeStartEventArgs resizeStartEvent);

        void RaiseAppointmentResizingEvent(AppointmentResizingEventArgs resizingEventArgs);

        void RaiseAppointmentResizeEndEvent(AppointmentResizeEndEventArgs resizeEndEventArgs);
    }
}
