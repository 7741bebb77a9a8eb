/*
 * Adds a Rect-based ScrollTo overload to the y-position scroll, so a caller can scroll to given
 * bounds.
 */
using Syncfusion.Maui.Scheduler.Internals;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using System.Net.Mime;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Graphics.Text;

namespace Syncfusion.Maui.Scheduler
{
    internal interface ITimelineScrollTo : IScrollYPosition
    {
        void ScrollTo(Rect bounds);
    }
}
