/*
 * Basic view contract: visible dates, the view info reference, and calls to apply new visible and
 * disabled dates.
 */
using System;
using System.Collections.Generic;


namespace Syncfusion.Maui.Scheduler
{
    internal interface ISchedulerView
    {
        List<DateTime> VisibleDates { get; }

        ISchedulerViewInfo SchedulerViewInfo { get; }

        /// <summary>
        /// isCurrentView defaults to false in both update calls.
        /// </summary>
        void UpdateVisibleDatesChange(List<DateTime> visibleDates, bool isCurrentView = false);

        void UpdateDisabledDatesChange(List<DateTime> disabledDates, bool isCurrentView = false);
    }
}
