/*
 * Updates a time-slot layout's current time indicator, slot count, time regions, scroll position
 * and scroll orientation.
 */
using System;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Scheduler
{
    internal interface INotifyTimeSlotLayout
    {
        void UpdateCurrentTimeIndicator();

        void UpdateTimeSlotCount(bool isViewChange = false);

        void UpdateTimeRegions();

        /// <summary>
        /// All three arguments are optional nullables, so a caller can pass only a date, only an
        /// offset, or any mix.
        /// </summary>
        void UpdateScrollPosition(DateTime? displayDate = default, double? scrollOffset = default, double? timelineVerticalOffset = default);

        void UpdateScrollOrientation();
    }
}
