/*
 * Lets callers toggle and query the all-day area and clear time-slot or all-day selection; every
 * member here takes no arguments.
 */
namespace Syncfusion.Maui.Scheduler
{
    internal interface IDaysViewInteraction
    {
        void ExpandAndCollapseAllDay();

        void ClearTimeSlotSelection();

        void ClearAllDayAppointmentSelection();

        double AllDayAppointmentHeight();

        bool IsExpanded();

        bool IsExpandable();

        bool AllDayAnimationIsRunning();
    }
}
