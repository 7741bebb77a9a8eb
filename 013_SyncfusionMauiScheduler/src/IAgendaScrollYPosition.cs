/*
 * Adds to IScrollYPosition a query that returns a start Point for an AgendaWeekViewLayout.
 */
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IAgendaScrollYPosition : IScrollYPosition
    {
        Point GetStartPosition(AgendaWeekViewLayout weekLayout);
    }
}
