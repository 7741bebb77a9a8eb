/*
 * The top-level scheduler contract combines view info with the listed sub-contracts. It adds a
 * visible-dates update that also takes the previous, next and prior view dates, a visible
 * appointment refresh and a date selectability predicate.
 */
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IScheduler : ISchedulerViewInfo, IViewHeader, ISchedulerCommon, IWeekHeader, IDragAndDropInfo, IReminderInfo, IHeader, ISchedulerTouchGesture, IAppointmentViewInfo, IInteractionInfo, IResourceViewInfo, ISchedulerKeyListener, IResourceViewMobileInteraction
    {
        void UpdateVisibleDates(List<DateTime> visibleDates, List<DateTime> previousVisibleDate, SchedulerView previousScheduleView, List<DateTime> nextViewVisibleDates, List<DateTime> previousViewVisibleDates);

        void UpdateVisibleAppointment();

        bool IsSelectableDayPredicate(DateTime date);
    }
}
