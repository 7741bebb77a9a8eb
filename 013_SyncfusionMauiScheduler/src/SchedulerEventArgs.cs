using System;

using System.Collections.ObjectModel;

using System.ComponentModel;

using Microsoft.Maui.Graphics;



namespace Syncfusion.Maui.Scheduler

{

    /// <summary>

    /// Provides the data for <see cref="SfScheduler.AppointmentBeginningDrag"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class AppointmentDragOverEventArgs : EventArgs

    {

        /// <summary>

        /// Gets or sets appointment that is on drag.

        /// </summary>

        public SchedulerAppointment Appointment { get; internal set; }



        /// <summary>

        /// Gets or sets the drag point in the scheduler view.

        /// </summary>

        public Point? DragPoint { get; internal set; }



        /// <summary>

        /// Gets or sets the time in the scheduler view.

        /// </summary>

        public DateTime DragTime { get; internal set; }



        /// <summary>

        /// Gets or sets the source resource of the appointment.

        /// </summary>

        public SchedulerResource DragResource { get; internal set; }

    }



    /// <summary>

    /// Provides data for <see cref="SfScheduler.AppointmentBeginningDrag"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class AppointmentDragStartingEventArgs : CancelEventArgs

    {

        /// <summary>

        /// Gets or sets the appointment to be dragged.

        /// </summary>

        public SchedulerAppointment Appointment { get; internal set; }



        /// <summary>

        /// Gets or sets appointment resource.

        /// </summary>

        public SchedulerResource? Resource { get; internal set; }

    }



    /// <summary>

    ///  Provides the data for <see cref="SfScheduler.AppointmentDropped"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class AppointmentDropEventArgs : CancelEventArgs

    {

        /// <summary>

        /// Gets or sets appointment that is on drop.

        /// </summary>

        public SchedulerAppointment Appointment { get; internal set; }



        /// <summary>

        /// Gets or sets the time in the scheduler view.

        /// </summary>

        public DateTime DropTime { get; set; }



        /// <summary>

        /// Gets or sets the source resource of the appointment.

        /// </summary>

        public SchedulerResource SourceResource { get; internal set; }



        /// <summary>

        /// Gets or sets the target resource of the appointment.

        /// </summary>

        public SchedulerResource? TargetResource { get; internal set; }



        /// <summary>

        /// Gets or sets value indicating whether the dropping is occurred in all day section or not.

        /// </summary>

        public bool IsDroppingToAllDay { get; internal set; }

    }



    /// <summary>

    ///  Provides the data for <see cref="SfScheduler.AppointmentEditorClosing"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class AppointmentEditorClosingEventArgs : CancelEventArgs

    {

        /// <summary>

        /// Gets or sets a value indicating whether the event is handled; to close the editor manually, set this <b inheritdoc="cref:System.Boolean.False">false</b>.

        /// </summary>

        public bool Handled { get; set; }



        /// <summary>

        /// Gets or sets the appointment that is edited.

        /// </summary>

        public SchedulerAppointment Appointment { get; internal set; }



        /// <summary>

        /// Gets or sets the editor action to be ending.

        /// </summary>

        public AppointmentEditorAction Action { get; internal set; }



        /// <summary>

        /// Gets or sets the selected resources.

        /// </summary>

        public System.Collections.Generic.List<SchedulerResource> Resources { get; internal set; }

    }



    /// <summary>

    /// Provides the data for <c>AppointmentEditorOpening</c> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class AppointmentEditorOpeningEventArgs : CancelEventArgs

    {

        /// <summary>

        /// Gets or sets editor appointment.

        /// </summary>

        public SchedulerAppointment Appointment { get; internal set; }



        /// <summary>

        /// Gets or sets editor time property.

        /// </summary>

        public DateTime? DateTime { get; internal set; }



        /// <summary>

        /// Gets or sets appointment editor resource.

        /// </summary>

        public SchedulerResource? Resource { get; internal set; }



        /// <summary>

        /// Gets whether the occurrence is a part of recurrence appointment.

        /// </summary>

        public RecurringAppointmentEditMode? RecurringAppointmentEditMode { get; internal set; }

    }



    /// <summary>

    /// Provides the data for <see cref="SfScheduler.AppointmentResizeEnd"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class AppointmentResizeEndEventArgs : CancelEventArgs

    {

        /// <summary>

        /// Gets or sets the resizing appointment.

        /// </summary>

        public SchedulerAppointment Appointment { get; internal set; }



        /// <summary>

        /// Gets or sets the resource in which the appointment is resized.

        /// </summary>

        public SchedulerResource? Resource { get; internal set; }



        /// <summary>

        /// Gets or sets the resize edge to hold resizing appointment either start edge or end edge.

        /// </summary>

        public AppointmentResizeEdge? ResizeEdge { get; internal set; }

   

        /// <summary>

        /// Gets or sets the time at which the appointment resize ended.

        /// </summary>

        public DateTime ResizedTime { get; set; }

    }



    /// <summary>

    /// Provides the data for <see cref="SfScheduler.AppointmentResizeStarting"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class AppointmentResizeStartEventArgs : CancelEventArgs

    {

        /// <summary>

        /// Gets or sets the resizing appointment.

        /// </summary>

        public SchedulerAppointment Appointment { get; internal set; }



        /// <summary>

        /// Gets or sets the resource in which the appointment is resized.

        /// </summary>

        public SchedulerResource? Resource { get; internal set; }



        /// <summary>

        /// Gets or sets the resize edge to hold resizing appointment either start edge or end edge.

        /// </summary>

        public AppointmentResizeEdge? ResizeEdge { get; internal set; }

    }



    /// <summary>

    /// Provides the data for <see cref="SfScheduler.AppointmentResizing"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class AppointmentResizingEventArgs : CancelEventArgs

    {

        /// <summary>

        /// Gets or sets the appointment that is being resizing.

        /// </summary>

        public SchedulerAppointment Appointment { get; internal set; }



        /// <summary>

        /// Gets or sets the resource in which the appointment is being resized.

        /// </summary>

        public SchedulerResource? Resource { get; internal set; }



        /// <summary>

        /// Gets or sets the resize edge to hold resize appointment either start edge or end edge.

        /// </summary>

        public AppointmentResizeEdge? ResizeEdge { get; internal set; }

      

        /// <summary>

        /// Gets the time to which the appointment is being resized.

        /// </summary>

        public DateTime ResizingTime { get; internal set; }

    }



    /// <summary>

    /// Provides the data for the <see cref="SfScheduler.ContextMenuOpening"/> event

    /// </summary>

    public class SchedulerContextMenuOpeningEventArgs : CancelEventArgs

    {

        /// <summary>

        /// Gets the context menu items collection.

        /// </summary>

        public MenuItemCollection ContextMenu { get; internal set; }



        /// <summary>

        /// Gets  the SchedulerContextMenuInfo.

        /// </summary>

        public SchedulerContextMenuInfo MenuInfo { get; internal set; }



        /// <summary>

        /// Gets the current <see cref="SfScheduler"/> context menu type.

        /// </summary>

        public SchedulerContextMenuType MenuType { get; internal set; }

    }



    /// <summary>

    /// Provides the data for <see cref="SfScheduler.MonthInlineAppointmentTapped"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class MonthInlineAppointmentTappedEventArgs : EventArgs

    {

        /// <summary>

        /// Gets appointment.

        /// </summary>

        public SchedulerAppointment Appointment { get; internal set; }



        /// <summary>

        /// Gets selected date.

        /// </summary>

        public DateTime? SelectedDate { get; internal set; }

    }



    /// <summary>

    /// Provides the data for <see cref="SfScheduler.QueryAppointments"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class SchedulerQueryAppointmentsEventArgs : EventArgs

    {

        /// <summary>

        /// Gets or sets the list of visible dates.

        /// </summary>

        public ReadOnlyCollection<DateTime> VisibleDates { get; internal set; }

    }



    /// <summary>

    ///  Provides the data for the <see cref="SfScheduler.RecurringAppointmentBeginningEdit"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class RecurringAppointmentBeginningEditEventArgs : EventArgs

    {

        /// <summary>

        /// Gets or sets the recurring appointment edit mode.

        /// </summary>

        public RecurringAppointmentEditMode EditMode { get; set; }

    }



    /// <summary>

    ///  Provides the data for <see cref="SfScheduler.ReminderAlertOpening"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class ReminderAlertOpeningEventArgs : EventArgs

    {

        /// <summary>

        /// Gets the reminders.

        /// </summary>

        public ReadOnlyCollection<SchedulerReminder> Reminders { get; internal set; }

    }



    /// <summary>

    /// Provides basic interaction information for <see cref="System.EventArgs"/>.

    /// </summary>

    public class SchedulerInteractionEventArgs : EventArgs

    {

        /// <summary>

        /// Gets or sets the appointments in the associated interaction.

        /// </summary>

        public ReadOnlyCollection<object> Appointments { get; internal set; }



        /// <summary>

        /// Gets or sets the selected resource in the resource panel.

        /// </summary>

        public SchedulerResource Resource { get; internal set; }



        /// <summary>

        /// Gets or sets the selected date.

        /// </summary>

        public DateTime? Date { get; internal set; }



        /// <summary>

        /// Gets or sets the specific element pressed.

        /// </summary>

        public SchedulerElement Element { get; internal set; }

        

        /// <summary>

        /// Gets the week number from the month view.

        /// </summary>

        public int WeekNumber { get; internal set; } = -1;

    }



    /// <summary>

    /// Provides data for the <see cref="SfScheduler.Tapped"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class SchedulerTappedEventArgs : SchedulerInteractionEventArgs

    {

    }



    /// <summary>

    /// Provides data for the <see cref="SfScheduler.DoubleTapped"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class SchedulerDoubleTappedEventArgs : SchedulerInteractionEventArgs

    {

    }



    /// <summary>

    /// Provides data for the <see cref="SfScheduler.LongPressed"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class SchedulerLongPressedEventArgs : SchedulerInteractionEventArgs

    {

    }



    /// <summary>

    /// Provides data for the <see cref="SfScheduler.RightTapped"/> event of <see cref="SfScheduler"/>.

    /// </summary>

    public class SchedulerRightTappedEventArgs : SchedulerInteractionEventArgs

    {

    }



    /// <summary>

    ///  Provides the event data for the <see cref="SfScheduler.PropertyChanged"/> event of the <see cref="SfScheduler"/>.

    /// </summary>

    internal class SchedulerPropertyChangedEventArgs : PropertyChangedEventArgs

    {

        /// <summary>

        /// Initializes a new instance of the <see cref="SchedulerPropertyChangedEventArgs"/>.

        /// </summary>

        /// <param name="propertyName">

        /// A <see cref="string"/> object that contains the name of the property that changed.

        /// </param>

        internal SchedulerPropertyChangedEventArgs(string? propertyName) : base(propertyName)

        {

        }



        /// <summary>

        /// Gets or sets a <see cref="object"/> that represents the earlier value of the changed property.

        /// </summary>

        internal object OldValue { get; set; }

    }



    /// <summary>

    /// Provides the data for the <see cref="SfScheduler.SelectionChanged"/> event.

    /// </summary>

    public class SchedulerSelectionChangedEventArgs : EventArgs

    {

        /// <summary>

        /// Gets the newly selected date.

        /// </summary>

        public DateTime? NewValue { get; internal set; }



        /// <summary>

        /// Gets the recently selected date.

        /// </summary>

        public DateTime? OldValue { get; internal set; }



        /// <summary>

        /// Gets the recently selected resource.

        /// </summary>

        public SchedulerResource OldResource { get; internal set; }



        /// <summary>

        /// Gets the newly selected resource.

        /// </summary>

        public SchedulerResource NewResource { get; internal set; }

    }



    /// <summary>

    /// Provides the data for <see cref="SfScheduler.ViewChanged"/> event.

    /// </summary>

    public class SchedulerViewChangedEventArgs : EventArgs

    {

        /// <summary>

        /// Gets the visible dates presented in the current <see cref="SchedulerView"/>.

        /// </summary>

        public ReadOnlyCollection<DateTime> NewVisibleDates { get; internal set; }



        /// <summary>

        ///  Gets the visible dates present before the <see cref="SchedulerView"/> changed.

        /// </summary>

        public ReadOnlyCollection<DateTime> OldVisibleDates { get; internal set; }



        /// <summary>

        ///  Gets the current <see cref="SchedulerView"/>.

        /// </summary>

        public SchedulerView NewView { get; internal set; }



        /// <summary>

        ///  Gets the previous <see cref="SchedulerView"/>.

        /// </summary>

        public SchedulerView OldView { get; internal set; }

    }

}
