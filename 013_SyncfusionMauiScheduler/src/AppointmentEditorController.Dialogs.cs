using System.Collections;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Opening the editor for an existing appointment (or one occurrence or the whole series) and saving what was edited.
    /// </summary>
    internal partial class AppointmentEditorController
    {
        /// <summary>
        /// Opens the editor filled from the appointment, unless the opening event is cancelled.
        /// </summary>
        private void ShowAppointmentEditDialog(SchedulerAppointment appointment)
        {
            this.RaiseAppointmentEditorOpeningEvent(appointment, appointment.StartTime, this.recurrenceEditMode, this.selectedResource!, out bool isCanceled);
            if (isCanceled)
            {
                return;
            }

            this.editingAppointment = appointment;
            this.appStartDate = appointment.StartTime;
            this.appEndDate = appointment.EndTime;
            this.appIsAllDay = appointment.IsAllDay;
            this.SetNewAppointmentProperties(this.appStartDate, this.appEndDate, this.appIsAllDay);
            if (this.popup != null)
            {
                this.popup.HeaderTitle = SfSchedulerResources.GetLocalizedString("EditEvent");
            }

            if (this.subjectEntry != null)
            {
                this.subjectEntry.Text = appointment.Subject;
            }

            if (this.locationEntry != null)
            {
                this.locationEntry.Text = appointment.Location;
            }

            if (this.notesEditor != null)
            {
                this.notesEditor.Text = appointment.Notes;
            }

            if (this.allDayCheckBox != null)
            {
                this.allDayCheckBox.IsChecked = appointment.IsAllDay;
            }

            this.popup?.Show();
        }

        /// <summary>
        /// Opens the editor for one occurrence, or for the series the occurrence belongs to.
        /// </summary>
        private void ShowRecurrenceEditDialog(SchedulerAppointment appointment, RecurringAppointmentEditMode editMode)
        {
            this.recurrenceEditMode = editMode;
            if (this.recurrenceEditPopup != null)
            {
                this.recurrenceEditPopup.IsOpen = false;
            }

            this.editingAppointment = appointment;
            var target = editMode == RecurringAppointmentEditMode.Series ? this.GetRecurrenceParentAppointment() ?? appointment : appointment;
            this.ShowAppointmentEditDialog(target);
            this.editingAppointment = appointment;
        }

        /// <summary>
        /// From the appointment details view, opens the editor for the appointment shown.
        /// </summary>
        private void EditAppointment()
        {
            if (this.editDialogPopup != null)
            {
                this.editDialogPopup.IsOpen = false;
            }

            if (this.editingAppointment != null)
            {
                this.EditAppointment(this.editingAppointment, this.selectedResource!);
            }
        }

        /// <summary>
        /// Saves the editor: a new appointment is added to the source; an edited one (or its data item) takes the
        /// editor's values; an edited occurrence becomes a changed occurrence, an edited series changes the series.
        /// </summary>
        private void OnPopupAccepted()
        {
            if (this.scheduler == null || !this.IsValidAppointmentRange())
            {
                return;
            }

            this.RaiseAppointmentEditorClosingEvent(this.editingAppointment!, this.editingAppointment == null ? AppointmentEditorAction.Add : AppointmentEditorAction.Edit, out bool handled, out bool isCanceled);
            if (isCanceled)
            {
                return;
            }

            if (!handled)
            {
                if (this.editingAppointment == null)
                {
                    var appointment = new SchedulerAppointment();
                    this.GetAppointmentFromEditor(appointment);
                    if (this.scheduler.AppointmentsSource is IList source && (source.Count == 0 || source[0] is SchedulerAppointment))
                    {
                        source.Add(appointment);
                    }
                }
                else if (this.editingAppointment.DataItem != null)
                {
                    var clonedAppointment = AppointmentHelper.CloneSchedulerAppointment(this.editingAppointment);
                    this.GetAppointmentFromEditor(clonedAppointment);
                    this.UpdateCustomItemsSource(this.editingAppointment, this.recurrenceEditMode, this.editingAppointment.DataItem, clonedAppointment);
                }
                else if (this.recurrenceEditMode == RecurringAppointmentEditMode.Occurrence && this.editingAppointment.Type == SchedulerAppointmentType.Occurrence)
                {
                    var clonedAppointment = AppointmentHelper.CloneSchedulerAppointment(this.editingAppointment);
                    this.GetAppointmentFromEditor(clonedAppointment);
                    var parent = AppointmentHelper.GetParentAppointment(this.editingAppointment.Id, this.scheduler.GetAppointments());
                    if (parent != null && AppointmentsViewHelper.IsRecurrenceAppointmentValueChanged(this.editingAppointment, clonedAppointment))
                    {
                        this.scheduler.AddChangedOccurrence(parent, clonedAppointment);
                    }
                }
                else
                {
                    var target = this.recurrenceEditMode == RecurringAppointmentEditMode.Series ? this.GetRecurrenceParentAppointment() ?? this.editingAppointment : this.editingAppointment;
                    this.GetAppointmentFromEditor(target);
                }
            }

            if (this.popup != null)
            {
                this.popup.IsOpen = false;
            }
        }
    }
}
