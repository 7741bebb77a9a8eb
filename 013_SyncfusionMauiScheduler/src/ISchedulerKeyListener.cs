/*
 * Handles keyboard input: key-down processing, a key-driven swipe to a date with an optional
 * resource, and clearing header button focus.
 */
using Syncfusion.Maui.Core.Internals;
using System;

namespace Syncfusion.Maui.Scheduler
{
    internal interface ISchedulerKeyListener
    {
        void SwipeOnKeyNavigation(KeyEventArgs args, DateTime selectedDateTime, SchedulerResource schedulerResouece = null);

        void ProcessKeyDown(KeyEventArgs args);

        void RemoveHeaderButtonFocus();
    }
}
