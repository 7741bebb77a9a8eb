/*
 * Describes what appointment views need from their host: the time zone, busy indicator control,
 * command checks, appointment access and changed-occurrence handling. Most CanRaise members have a
 * Trigger member of the same name with matching event arguments, so a check and its raise can be
 * paired by name. The month inline tap and query appointments triggers have no check of that form
 * here.
 */
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IAppointmentViewInfo
    {
        TimeZoneInfo TimeZone { get; }

        bool ShowBusyIndicator { get; }

        /// <summary>
        /// Both parameters are optional: verticalOption defaults to null and showIndicator to
        /// false.
        /// </summary>
        void StartBusyIndicator(LayoutOptions? verticalOption = default, bool showIndicator = false);

        void StopBusyIndicator();

        bool CanRaiseQueryAppointments();

        bool CanRaiseTapCommand();

        bool CanRaiseDoubleTapCommand();

        bool CanRaiseLongPressCommand();

        bool CanRaiseRightTapCommand();

        bool CanRaiseSelectionChangedCommand();

        bool CanRaiseViewChangedCommand();

        /// <summary>
        /// Unlike the other Trigger members, this one returns a Task, so the query for a date can
        /// be awaited.
        /// </summary>
        System.Threading.Tasks.Task TriggerQueryAppointments(DateTime date);

        void TriggerTapCommand(SchedulerTappedEventArgs tappedEventArgs);

        void TriggerDoubleTapCommand(SchedulerDoubleTappedEventArgs doubleTappedEventArgs);

        void TriggerLongPressCommand(SchedulerLongPressedEventArgs longPressedEventArgs);

        void TriggerRightTapCommand(SchedulerRightTappedEventArgs rightTappedEventArgs);

        void TriggerSelectionChangedCommand(SchedulerSelectionChangedEventArgs selectionchangedEventArgs);

        void TriggerViewChangedCommand(SchedulerViewChangedEventArgs viewChangedEventArgs);

        void TriggerMonthInlineAppointmentTappedEvent(MonthInlineAppointmentTappedEventArgs tappedEventArgs);

        List<SchedulerAppointment> GetAppointments();

        void RemoveAppointment(SchedulerAppointment appointment);

        /// <summary>
        /// Takes a single dropping time; the resizing variant below takes a start and an end time
        /// instead, with the same all-day flag.
        /// </summary>
        void AddChangedOcurrenceAppointment(SchedulerAppointment appointment, DateTime droppingTime, bool isAllDay);

        public void AddResizingChangedOcurrenceAppointment(SchedulerAppointment editedAppointment, DateTime startTime, DateTime endTime, bool isAllDay);

        SchedulerAppointment GetParentAppointment(SchedulerAppointment appointment);
    }
}
