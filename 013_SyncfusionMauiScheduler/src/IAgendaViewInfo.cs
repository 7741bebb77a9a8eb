/*
 * Combines appointment, common and interaction contracts with agenda members: a platform view
 * typed only as object, the agenda view, a date-range appointment query and a header update for
 * one date.
 */
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IAgendaViewInfo : IAppointmentViewInfo, ISchedulerCommon, IInteractionInfo
    {
        public object PlatformView { get; }

        public SchedulerAgendaView AgendaView { get; }

        public List<SchedulerAppointment> GetVisibleAppointments(DateTime startDate, DateTime endDate);

        public void UpdateAgendaHeader(DateTime dateTime);
    }
}
