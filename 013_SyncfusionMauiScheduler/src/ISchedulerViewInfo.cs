/*
 * Extends the scheduler sub-contracts with view-level state: drag permission, selected date, cell
 * selection view, backgrounds, indicator color and a virtualization flag. It also adds a
 * visible-appointment lookup, week-number and timeline updates, time-slot selection and an
 * inline-view check.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.Scheduler
{
    internal interface ISchedulerViewInfo : IViewHeader, ISchedulerCommon, IWeekHeader, IDragAndDropInfo, IReminderInfo, IHeader, ISchedulerTouchGesture, IAppointmentViewInfo, IInteractionInfo, IResourceViewInfo, ISchedulerKeyListener, IResourceViewMobileInteraction
    {
        bool AllowAppointmentDrag { get; }

        DateTime? SelectedDate { get; }

        SchedulerCellSelectionView CellSelectionView { get; }

        Brush SelectedCellBackground { get; }

        Brush DisabledDateBackground { get; }

        Color MoreAppointmentIndicatorColor { get; }

        /// <summary>
        /// Settable, unlike the other properties declared here.
        /// </summary>
        bool IsVirtualizationNeeded { get; set; }

        List<SchedulerAppointment> GetVisibleAppointments(List<DateTime> visibleDates);

        void UpdateWeekNumberView();

        /// <summary>
        /// Uses the same optional defaults as the point overload of
        /// INotifySchedulerLayout.UpdateSelection: tapCount 1 and both flags false.
        /// </summary>
        void UpdateTimeSlotSelection(Point tapPoint, bool isTapped, int tapCount = 1, bool isAllday = false, bool showContextMenu = false);

        void UpdateTimelineView(bool canUpdate = false);

        (bool showInlineView, int rowIndex, int resourceRenderType) CanShowAppointmentsInlineView();
    }
}
