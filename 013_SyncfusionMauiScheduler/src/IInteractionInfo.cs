/*
 * Supplies appointment and context-menu styling, plus calls to show or hide the context menu,
 * raise interaction events, check highlighting and show appointment tooltips.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IInteractionInfo
    {
        Brush SelectedAppointmentBackground { get; }

        SchedulerTextStyle AppointmentTextStyle { get; }

        SchedulerAppointmentBorderStyle AppointmentBorderStyle { get; }

        SchedulerTextStyle ContextMenuTextStyle { get; }

        Brush ContextMenuBackground { get; }

        /// <summary>
        /// dateTime is nullable and isAllDayApp defaults to false, so a menu can be requested
        /// without a date.
        /// </summary>
        void ShowContextMenu(SchedulerContextMenuType menuType, SchedulerResource resource, SchedulerAppointment appointment, DateTime? dateTime, Point position, bool isAllDayApp = false);

        void HideContextMenu();

        /// <summary>
        /// selectedDate may be null; by default this is not an agenda day header, has no resource,
        /// is not key navigation, has weekNumber -1 and is not a right tap.
        /// </summary>
        void TriggerSchedulerInteractionEvent(bool isTapped, int tapCount, DateTime? selectedDate, SchedulerElement element, List<object> appointments, bool isAgendaDayHeader = false, SchedulerResource selectedResource = null, bool isKeyNavigation = false, int weekNumber = -1, bool isRightTapped = false);

        bool CanHighlightView();

        void ShowAppointmentTooltip(Point touchPos, SchedulerAppointment schedulerAppointment);
    }
}
