/*
 * Lets the scheduler push changes into a view layout: visible appointments, selection, today
 * timer, view header, redraw and layout invalidation, key input, and drag or resize hit-testing
 * and auto-scroll. Several members take isCurrentView, which defaults to false. It extends
 * ISchedulerView, so it also carries visible dates and the date-change calls.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.Scheduler
{
    internal interface INotifySchedulerLayout : ISchedulerView
    {
        void UpdateVisibleAppointments(List<SchedulerAppointment> appointments, bool isCurrentView = false);

        /// <summary>
        /// Returns a bool; appointment and selectedResource are optional and default to null.
        /// </summary>
        bool UpdateSelection(DateTime? selectedDate, SchedulerAppointment appointment = null, SchedulerResource selectedResource = null);

        void UpdateTodayTimer();

        void UpdateViewHeader(bool isHeightChange, bool isCurrentView = false);

        void InvalidateAppointmentsDraw();

        /// <summary>
        /// propertyName defaults to null.
        /// </summary>
        void InvalidateDrawView(string propertyName = null);

        void InvalidateLayout();

        void UpdateTodayStyleChange();

        void UpdateLayoutInteraction(bool showBusyIndicator);

        void RemoveAppointmentResizingView();

        /// <summary>
        /// Receives the previously selected date and whether a swipe came before this key press.
        /// </summary>
        void OnKeyDown(KeyEventArgs args, DateTime oldSelectedDate, bool isAfterSwipe, SchedulerResource schedulerResource = null);

        void UpdateScrollOnDrag(AutoScrollPosition autoScrollPosition);

        void UpdateScrollOnResizing(AutoScrollPosition autoScrollPosition);

        (DateTime dateTime, SchedulerResource resource) GetPositionToDateTime(Rect appViewRect, Point dragStartPoint, Point draggingPoint);

        DateTime? GetResizePositionToDateTime(Point resizingPont);

        AutoScrollPosition GetAutoScrollPosition(AppointmentViewInfo appViewInfo, Point dragStartPoint, Point draggingPoint);

        AutoScrollPosition GetAutoScrollPositionResize(AppointmentViewInfo appViewInfo, Point resizingPoint);

        /// <summary>
        /// This overload takes a tap point instead of a date; tapCount defaults to 1 and the
        /// all-day and context-menu flags default to false.
        /// </summary>
        void UpdateSelection(Point tapPoint, bool isTapped, int tapCount = 1, bool isAllday = false, bool showContextMenu = false);

        void UpdateSemanticsNodes(bool isCurrentView = false);
    }
}
