using Microsoft.Maui;



using Microsoft.Maui.Graphics;



namespace Syncfusion.Maui.Scheduler

{
    /// <summary>

    /// Maps custom property names for reminders to appointments used by SfScheduler. Defines the property names

    /// for time before start and dismissed status in your reminder data class.

    /// </summary>

    /// <remarks>

    /// Use this mapping to customize which appointment properties are used for reminder alarms in SfScheduler.

    /// Set the <c>TimeBeforeStart</c> and <c>IsDismissed</c> properties to the names of the properties in your

    /// appointment class that hold the reminder time and dismissed state. The 'TimeBeforeStart' for example can

    /// be specified as '-00:05:00' to activate the reminder five minutes before the appointment start time.

    /// </remarks>

    public class SchedulerReminderMapping

    {

        /// <summary>

        /// Initializes a new instance of the <see cref="SchedulerReminderMapping"/> class.

        /// Sets default mapping values for time before start and dismissed status.

        /// </summary>

        public SchedulerReminderMapping()

        {

            // Empty means no property is mapped for the reminder offset; a caller sets it to the
            // property name, whose value such as -00:05:00 fires five minutes before start.
            this.TimeBeforeStart = string.Empty;

            // Empty means no dismissed-state property is mapped until a caller assigns a name.
            this.IsDismissed = string.Empty;

        }

        

        /// <summary>

        /// Gets or sets the name of the property representing the time before the start of an appointment

        /// when the alarm is triggered. Defaults to an empty string.

        /// </summary>

        public string TimeBeforeStart { get; set; }

        

        /// <summary>

        /// Gets or sets the name of the property indicating whether the reminder has been dismissed.

        /// Defaults to an empty string.

        /// </summary>

        public string IsDismissed { get; set; }

    }

}
