using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Represents a reminder for a scheduler appointment or event, encapsulating details such as alert timing,
    /// dismissal status, and associated appointment or data item.
    /// </summary>
    public class SchedulerReminder : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Private backing field for <see cref="TimeBeforeStart"/>.
        /// </summary>
        private TimeSpan timeBeforeStart;

        /// <summary>
        /// Private backing field for <see cref="IsDismissed"/>.
        /// </summary>
        private bool isDismissed;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SchedulerReminder"/> class.
        /// </summary>
        public SchedulerReminder()
        {
            // Zero lead time and not dismissed are also the field defaults, so these assignments
            // only make the starting state explicit.
            this.timeBeforeStart = TimeSpan.Zero;
            this.isDismissed = false;
        }

        #endregion

        #region Event

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        /// <remarks>
        /// This event is part of the <see cref="System.ComponentModel.INotifyPropertyChanged"/> interface 
        /// and is used to notify listeners that a property value has changed.
        /// </remarks>
        [SuppressMessage("Style", "IDE1006:The naming style is incorrect.", Justification = "Style would be proper as per our coding guidelines.")]
        public event PropertyChangedEventHandler? PropertyChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the time span before the appointment starts to trigger the reminder.
        /// </summary>
        /// <remarks>
        /// This property specifies the duration or offset prior to the appointment's start time 
        /// when a reminder should be triggered. For example, a value of 15 minutes would mean 
        /// the reminder is triggered 15 minutes before the appointment begins.
        /// </remarks>
        /// <value>Defaults to <see cref="TimeSpan.Zero"/>.</value>
        public TimeSpan TimeBeforeStart
        {
            get { return this.timeBeforeStart; }
            set
            {
                // A notice is raised only on an actual change. Negative or very large spans are
                // stored as given, with no range check.
                if (this.timeBeforeStart != value)
                {
                    this.timeBeforeStart = value;
                    // nameof keeps the notified name in step with the property if it is renamed.
                    this.RaisePropertyChanged(nameof(this.TimeBeforeStart));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the appointment has been dismissed.
        /// </summary>
        /// <value>
        /// <c>true</c> if the appointment has been dismissed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDismissed
        {
            get { return this.isDismissed; }
            set
            {
                // Setting the same flag again raises no notice, so listeners see each dismiss or
                // restore once.
                if (this.isDismissed != value)
                {
                    this.isDismissed = value;
                    this.RaisePropertyChanged(nameof(this.IsDismissed));
                }
            }
        }

        /// <summary>
        /// Gets or sets the time at which the alert is triggered for the appointment.
        /// </summary>
        /// <remarks>
        /// This property represents the specific date and time when the system should display
        /// or trigger an alert related to the appointment. Ensure the value aligns with the
        /// intended notification schedule.
        /// </remarks>
        public DateTime AlertTime { get; internal set; }

        /// <summary>
        /// Gets or sets the associated <see cref="SchedulerAppointment"/> instance for this reminder.
        /// </summary>
        /// <remarks>
        /// This property represents the scheduler appointment linked to the current reminder.
        /// It may be used to retrieve or update information related to the appointment,
        /// such as its subject, description, dates, or other metadata.
        /// </remarks>
        public SchedulerAppointment? Appointment { get; internal set; }

        /// <summary>
        /// Gets or sets the data item associated with the reminder.
        /// </summary>
        /// <remarks>
        /// This property represents the underlying data object that the reminder is linked to.
        /// It can be used to store or retrieve information related to the reminder's context.
        /// </remarks>
        public object? DataItem { get; internal set; }

        #endregion

        #region Methods

        /// <summary>
        /// Releases the resources used by the current instance of the <see cref="SchedulerReminder"/> class.
        /// </summary>
        /// <remarks>
        /// This method is part of the <see cref="IDisposable"/> interface and is used to ensure that any
        /// unmanaged resources or references are properly cleaned up when the instance is no longer needed.
        /// </remarks>
        public void Dispose()
        {
            // Dispose can be called repeatedly; each call only clears the two references again.
            this.Dispose(true);
            // The class declares no finalizer, but suppressing it keeps the standard pattern
            // intact for derived types that add one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the object and optionally releases managed resources.
        /// </summary>
        /// <param name="disposing">
        /// A boolean value indicating whether the method is being called from the <see cref="Dispose()"/> method
        /// (true) or from the finalizer (false).
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Nothing is released on the finalizer path because the instance holds only managed
            // references.
            if (disposing)
            {
                // Clearing the links lets the appointment and its data item be collected while the
                // reminder is still referenced. Lead time, alert time and dismissed state are
                // kept, and no change notice is raised.
                this.Appointment = null;
                this.DataItem = null;
            }
        }

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyName">
        /// The name of the property that has changed. This is used to identify which property
        /// triggered the notification.
        /// </param>
        private void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers this does nothing. The event is read once, so a handler removed
            // at the same moment cannot cause a call on null.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
