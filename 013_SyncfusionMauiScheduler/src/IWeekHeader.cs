/*
 * Exposes whether week numbers are shown and the style used for them.
 */
namespace Syncfusion.Maui.Scheduler
{
    internal interface IWeekHeader
    {
        bool ShowWeekNumber { get; }

        SchedulerWeekNumberStyle WeekNumberStyle { get; }

    }
}
