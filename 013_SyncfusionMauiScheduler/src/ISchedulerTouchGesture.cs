/*
 * Callbacks for tap, double tap, long press, right tap and days-view scrolling; tap and right tap
 * also take an agenda day header flag that defaults to false.
 */
using System;

namespace Syncfusion.Maui.Scheduler
{
    internal interface ISchedulerTouchGesture
    {
        void OnTappedCallBack(SchedulerTappedEventArgs tappedEventArgs, bool isAgendaDayHeader = false);

        void OnDoubleTappedCallBack(SchedulerDoubleTappedEventArgs doubleTappedEventArgs);

        void OnLongPressedCallBack(SchedulerLongPressedEventArgs longPressEventArgs);

        void OnRightTappedCallBack(SchedulerRightTappedEventArgs rightTappedEventArgs, bool isAgendaDayHeader = false);

        void OnDaysViewScrolled(double scrollOffset, DateTime visibleDate);
    }
}
