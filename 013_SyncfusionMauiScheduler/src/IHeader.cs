/*
 * Exposes header visibility flags, visible-date counts and navigation calls for forward, backward
 * and today. It also has add, open, close and update calls for the allowed-views and calendar
 * drop-downs. It extends the touch, common and week-header contracts, and every call here is
 * parameterless except AllowedViewsSelectionChanged and UpdateHeaderDisplayDate.
 */
using Syncfusion.Maui.Buttons;
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IHeader : ISchedulerTouchGesture, ISchedulerCommon, IWeekHeader
    {
        SchedulerHeaderView HeaderView { get; }

        bool ShowNavigationArrows { get; }

        bool ShowDatePickerButton { get; }

        bool ShowAllowedViews { get; }

        bool ShowTodayButton { get; }

        SchedulerMonthNavigationDirection NavigationDirection { get; }

        int NumberOfVisibleWeeks { get; }

        List<DateTime> VisibleDates { get; }

        /// <summary>
        /// Days views and timeline views each keep their own visible-day count.
        /// </summary>
        int DaysViewNumberOfVisibleDays { get; }

        int TimelineViewNumberOfVisibleDays { get; }

        void Forward();

        void Backward();

        void OpenAllowedViews();

        void AddAllowedViewsDropDown();

        void MoveToToday();

        /// <summary>
        /// Takes SchedulerViews, the flags enum, rather than the single-value SchedulerView.
        /// </summary>
        void AllowedViewsSelectionChanged(SchedulerViews selectedView);

        void UpdateAllowedViewDropDown();

        void AddCalendarViewDropDown();

        void CloseCalendarView();

        void OpenCalendarView();

        void CalendarViewDateChanged();

        void UpdateHeaderDisplayDate(DateTime date);
    }
}
