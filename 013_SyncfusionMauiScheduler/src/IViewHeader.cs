/*
 * Adds the disabled-date text style and the days, timeline and month views to the common and
 * week-header contracts.
 */
namespace Syncfusion.Maui.Scheduler
{
    internal interface IViewHeader : ISchedulerCommon, IWeekHeader
    {
        SchedulerTextStyle DisabledDateTextStyle { get; }

        SchedulerDaysView DaysView { get; }

        SchedulerTimelineView TimelineView { get; }

        SchedulerMonthView MonthView { get; }

    }
}
