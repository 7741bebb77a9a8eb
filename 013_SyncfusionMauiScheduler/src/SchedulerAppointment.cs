using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// An appointment (event) shown by the scheduler: its time, text, colours, recurrence and reminders.
    /// </summary>
    public partial class SchedulerAppointment : INotifyPropertyChanged
    {
        #region Fields

        private object id = Guid.NewGuid();

        private string subject = string.Empty;

        private DateTime startTime = DateTime.Now;

        private DateTime endTime = DateTime.Now;

        private bool isAllDay;

        private string notes = string.Empty;

        private string location = string.Empty;

        private TimeZoneInfo? startTimeZone;

        private TimeZoneInfo? endTimeZone;

        private string recurrenceRule = string.Empty;

        private object? recurrenceId;

        private ObservableCollection<DateTime>? recurrenceExceptionDates = new ObservableCollection<DateTime>();

        private Brush background = new SolidColorBrush(Color.FromArgb("#6750A4"));

        private Color textColor = Colors.White;

        private Color stroke = Colors.Transparent;

        private bool isReadOnly;

        private ObservableCollection<object>? resourceIds;

        private ObservableCollection<SchedulerReminder>? reminders;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:The naming style is incorrect.", Justification = "Style would be proper as per our coding guidelines.")]
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Occurs when a property value changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the Id of the appointment.
        /// </summary>
        public object Id
        {
            get { return this.id; }
            set
            {
                if (Equals(this.id, value))
                {
                    return;
                }

                object? oldValue = this.id;
                this.id = value;
                this.RaisePropertyChanged(nameof(Id), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the Subject of the appointment.
        /// </summary>
        public string Subject
        {
            get { return this.subject; }
            set
            {
                if (Equals(this.subject, value))
                {
                    return;
                }

                object? oldValue = this.subject;
                this.subject = value;
                this.RaisePropertyChanged(nameof(Subject), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the StartTime of the appointment.
        /// </summary>
        public DateTime StartTime
        {
            get { return this.startTime; }
            set
            {
                if (Equals(this.startTime, value))
                {
                    return;
                }

                object? oldValue = this.startTime;
                this.startTime = value;
                this.RaisePropertyChanged(nameof(StartTime), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the EndTime of the appointment.
        /// </summary>
        public DateTime EndTime
        {
            get { return this.endTime; }
            set
            {
                if (Equals(this.endTime, value))
                {
                    return;
                }

                object? oldValue = this.endTime;
                this.endTime = value;
                this.RaisePropertyChanged(nameof(EndTime), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the IsAllDay of the appointment.
        /// </summary>
        public bool IsAllDay
        {
            get { return this.isAllDay; }
            set
            {
                if (Equals(this.isAllDay, value))
                {
                    return;
                }

                object? oldValue = this.isAllDay;
                this.isAllDay = value;
                this.RaisePropertyChanged(nameof(IsAllDay), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the Notes of the appointment.
        /// </summary>
        public string Notes
        {
            get { return this.notes; }
            set
            {
                if (Equals(this.notes, value))
                {
                    return;
                }

                object? oldValue = this.notes;
                this.notes = value;
                this.RaisePropertyChanged(nameof(Notes), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the Location of the appointment.
        /// </summary>
        public string Location
        {
            get { return this.location; }
            set
            {
                if (Equals(this.location, value))
                {
                    return;
                }

                object? oldValue = this.location;
                this.location = value;
                this.RaisePropertyChanged(nameof(Location), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the StartTimeZone of the appointment.
        /// </summary>
        public TimeZoneInfo? StartTimeZone
        {
            get { return this.startTimeZone; }
            set
            {
                if (Equals(this.startTimeZone, value))
                {
                    return;
                }

                object? oldValue = this.startTimeZone;
                this.startTimeZone = value;
                this.RaisePropertyChanged(nameof(StartTimeZone), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the EndTimeZone of the appointment.
        /// </summary>
        public TimeZoneInfo? EndTimeZone
        {
            get { return this.endTimeZone; }
            set
            {
                if (Equals(this.endTimeZone, value))
                {
                    return;
                }

                object? oldValue = this.endTimeZone;
                this.endTimeZone = value;
                this.RaisePropertyChanged(nameof(EndTimeZone), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the RecurrenceRule of the appointment.
        /// </summary>
        public string RecurrenceRule
        {
            get { return this.recurrenceRule; }
            set
            {
                if (Equals(this.recurrenceRule, value))
                {
                    return;
                }

                object? oldValue = this.recurrenceRule;
                this.recurrenceRule = value;
                this.RaisePropertyChanged(nameof(RecurrenceRule), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the RecurrenceId of the appointment.
        /// </summary>
        public object? RecurrenceId
        {
            get { return this.recurrenceId; }
            set
            {
                if (Equals(this.recurrenceId, value))
                {
                    return;
                }

                object? oldValue = this.recurrenceId;
                this.recurrenceId = value;
                this.RaisePropertyChanged(nameof(RecurrenceId), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the RecurrenceExceptionDates of the appointment.
        /// </summary>
        public ObservableCollection<DateTime>? RecurrenceExceptionDates
        {
            get { return this.recurrenceExceptionDates; }
            set
            {
                if (Equals(this.recurrenceExceptionDates, value))
                {
                    return;
                }

                object? oldValue = this.recurrenceExceptionDates;
                this.recurrenceExceptionDates = value;
                this.RaisePropertyChanged(nameof(RecurrenceExceptionDates), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the Background of the appointment.
        /// </summary>
        public Brush Background
        {
            get { return this.background; }
            set
            {
                if (Equals(this.background, value))
                {
                    return;
                }

                object? oldValue = this.background;
                this.background = value;
                this.RaisePropertyChanged(nameof(Background), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the TextColor of the appointment.
        /// </summary>
        public Color TextColor
        {
            get { return this.textColor; }
            set
            {
                if (Equals(this.textColor, value))
                {
                    return;
                }

                object? oldValue = this.textColor;
                this.textColor = value;
                this.RaisePropertyChanged(nameof(TextColor), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the Stroke of the appointment.
        /// </summary>
        public Color Stroke
        {
            get { return this.stroke; }
            set
            {
                if (Equals(this.stroke, value))
                {
                    return;
                }

                object? oldValue = this.stroke;
                this.stroke = value;
                this.RaisePropertyChanged(nameof(Stroke), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the IsReadOnly of the appointment.
        /// </summary>
        public bool IsReadOnly
        {
            get { return this.isReadOnly; }
            set
            {
                if (Equals(this.isReadOnly, value))
                {
                    return;
                }

                object? oldValue = this.isReadOnly;
                this.isReadOnly = value;
                this.RaisePropertyChanged(nameof(IsReadOnly), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the ResourceIds of the appointment.
        /// </summary>
        public ObservableCollection<object>? ResourceIds
        {
            get { return this.resourceIds; }
            set
            {
                if (Equals(this.resourceIds, value))
                {
                    return;
                }

                object? oldValue = this.resourceIds;
                this.resourceIds = value;
                this.RaisePropertyChanged(nameof(ResourceIds), oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the Reminders of the appointment.
        /// </summary>
        public ObservableCollection<SchedulerReminder>? Reminders
        {
            get { return this.reminders; }
            set
            {
                if (Equals(this.reminders, value))
                {
                    return;
                }

                object? oldValue = this.reminders;
                this.reminders = value;
                this.RaisePropertyChanged(nameof(Reminders), oldValue);
            }
        }

        /// <summary>
        /// Gets the data object this appointment was made from (null when the appointments source holds scheduler appointments).
        /// </summary>
        public object? DataItem { get; internal set; }

        #endregion

        #region Internal properties

        /// <summary>
        /// Gets or sets the start time converted to the scheduler time zone (the time that is drawn).
        /// </summary>
        internal DateTime ActualStartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time converted to the scheduler time zone (the time that is drawn).
        /// </summary>
        internal DateTime ActualEndTime { get; set; }

        /// <summary>
        /// Gets the exception dates converted to the scheduler time zone.
        /// </summary>
        internal List<DateTime> ActualRecurrenceExceptionDates { get; set; } = new List<DateTime>();

        /// <summary>
        /// Gets or sets a value indicating whether the appointment spans more than a day.
        /// </summary>
        internal bool IsSpanned { get; set; }

        /// <summary>
        /// Gets or sets the appointment type (normal, pattern, occurrence, changed occurrence).
        /// </summary>
        internal SchedulerAppointmentType Type { get; set; } = SchedulerAppointmentType.Normal;

        /// <summary>
        /// Gets or sets a value indicating whether the reminders of this occurrence were dismissed.
        /// </summary>
        internal bool IsOccurrenceReminderDismissed { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Raises both change notifications.
        /// </summary>
        private void RaisePropertyChanged(string propertyName, object? oldValue)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue! });
        }

        #endregion
    }

    /// <summary>
    /// Names the properties of a custom data object that hold the appointment fields.
    /// </summary>
    public partial class SchedulerAppointmentMapping
    {

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.Id"/>.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.Subject"/>.
        /// </summary>
        public string Subject { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.StartTime"/>.
        /// </summary>
        public string StartTime { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.EndTime"/>.
        /// </summary>
        public string EndTime { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.IsAllDay"/>.
        /// </summary>
        public string IsAllDay { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.Notes"/>.
        /// </summary>
        public string Notes { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.Location"/>.
        /// </summary>
        public string Location { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.StartTimeZone"/>.
        /// </summary>
        public string StartTimeZone { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.EndTimeZone"/>.
        /// </summary>
        public string EndTimeZone { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.RecurrenceRule"/>.
        /// </summary>
        public string RecurrenceRule { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.RecurrenceId"/>.
        /// </summary>
        public string RecurrenceId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.RecurrenceExceptionDates"/>.
        /// </summary>
        public string RecurrenceExceptionDates { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.Background"/>.
        /// </summary>
        public string Background { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.TextColor"/>.
        /// </summary>
        public string TextColor { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.IsReadOnly"/>.
        /// </summary>
        public string IsReadOnly { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.ResourceIds"/>.
        /// </summary>
        public string ResourceIds { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the data property mapped to <see cref="SchedulerAppointment.Reminders"/>.
        /// </summary>
        public string Reminders { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the reminder field mapping.
        /// </summary>
        public SchedulerReminderMapping? ReminderMapping { get; set; }
    }
}
