namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// What the context menu was opened on: the element type, the appointment, the date and time and the resource.
    /// </summary>
    public class SchedulerContextMenuInfo
    {
        /// <summary>Gets the kind of element the menu was opened on.</summary>
        public SchedulerContextMenuType MenuType { get; internal set; }

        /// <summary>Gets the appointment the menu was opened on, if any.</summary>
        public object? Appointment { get; internal set; }

        /// <summary>Gets the date and time of the cell the menu was opened on, if any.</summary>
        public DateTime? DateTime { get; internal set; }

        /// <summary>Gets the resource of the cell the menu was opened on, if any.</summary>
        public SchedulerResource? Resource { get; internal set; }

        /// <summary>Gets a value indicating whether the appointment is an all-day appointment.</summary>
        public bool IsAllDay { get; internal set; }
    }
}
