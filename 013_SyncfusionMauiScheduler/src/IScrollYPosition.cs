/*
 * Base scroll contract that scrolls to a y position given a node height; the agenda and timeline
 * scroll contracts extend it.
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
    internal interface IScrollYPosition
    {
        void ScrollTo(double yPosition, double nodeHeight);
    }
}
