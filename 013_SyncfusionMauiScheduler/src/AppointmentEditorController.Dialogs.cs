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

            // The appointment's own colours, zones (none selected keeps them as they are) and repeat rule.
            this.UpdateAppointmentColors(appointment);
            if (this.startTimeZoneComboBox != null && this.endTimeZoneComboBox != null)
            {
                this.startTimeZoneComboBox.SelectedItem = appointment.StartTimeZone?.DisplayName;
                this.endTimeZoneComboBox.SelectedItem = appointment.EndTimeZone?.DisplayName;
            }

            var recurrence = SchedulerRecurrenceManager.ParseRRule(appointment.RecurrenceRule, appointment.StartTime);
            if (recurrence != null && this.recurrenceTypesComboBox != null)
            {
                // Combo indexes: repeat Never/Daily/Weekly/Monthly/Yearly, end Never/Until/Count; the rule's week of the
                // month, 1 to 4 or -1 for the last, is index 0 to 3 or 4.
                this.recurrenceTypesComboBox.SelectedIndex = (int)recurrence.RecurrenceType + 1;
                if (this.everyIntervalGapNumericEntry != null) this.everyIntervalGapNumericEntry.Value = recurrence.Interval;
                if (this.endRecurrenceRangeComboBox != null) this.endRecurrenceRangeComboBox.SelectedIndex = recurrence.RecurrenceRange == SchedulerRecurrenceRange.NoEndDate ? 0 : recurrence.RecurrenceRange == SchedulerRecurrenceRange.EndDate ? 1 : 2;
                if (this.endRecurrenceDatePicker != null) this.endRecurrenceDatePicker.SelectedDate = recurrence.EndDate;
                if (this.endRecurrenceNumericEntry != null) this.endRecurrenceNumericEntry.Value = recurrence.RecurrenceCount;
                if (this.weekDaysComboBox != null && recurrence.RecurrenceType == SchedulerRecurrenceType.Weekly) this.weekDaysComboBox.SelectedItems = Enum.GetValues<DayOfWeek>().Where(d => recurrence.WeekDays.HasFlag((SchedulerWeekDays)(1 << (int)d))).Select(d => SfSchedulerResources.GetLocalizedString(d.ToString())).ToList();
                if (this.yearSpecificMonthComboBox != null) this.yearSpecificMonthComboBox.SelectedIndex = recurrence.Month - 1;
                if (this.isSpecificDayOfMonthRadioButton != null) this.isSpecificDayOfMonthRadioButton.IsChecked = recurrence.Week == 0;
                if (this.isSpecificMonthWeekRadioButton != null) this.isSpecificMonthWeekRadioButton.IsChecked = recurrence.Week != 0;
                if (this.isSpecificMonthDayOnYearRadioButton != null) this.isSpecificMonthDayOnYearRadioButton.IsChecked = recurrence.Week == 0;
                if (this.isSpecificMonthWeekOnYearRadioButton != null) this.isSpecificMonthWeekOnYearRadioButton.IsChecked = recurrence.Week != 0;
                if (recurrence.Week == 0)
                {
                    if (this.everyDayOfMonthNumericEntry != null) this.everyDayOfMonthNumericEntry.Value = recurrence.DayOfMonth;
                    if (this.everyMonthDayOnYearNumericEntry != null) this.everyMonthDayOnYearNumericEntry.Value = recurrence.DayOfMonth;
                }
                else
                {
                    var week = recurrence.Week == -1 ? 4 : recurrence.Week - 1;
                    if (this.weekNumberOfMonthComboBox != null) this.weekNumberOfMonthComboBox.SelectedIndex = week;
                    if (this.monthWeekComboBox != null) this.monthWeekComboBox.SelectedIndex = (int)recurrence.DayOfWeek;
                    if (this.weekNumberOfMonthYearComboBox != null) this.weekNumberOfMonthYearComboBox.SelectedIndex = week;
                    if (this.monthWeekOnYearComboBox != null) this.monthWeekOnYearComboBox.SelectedIndex = (int)recurrence.DayOfWeek;
                }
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
                    // An empty list is told by its item type: one of the caller's own rows takes a row of that type.
                    if (this.scheduler.AppointmentsSource is IList source && (source.Count == 0 ? source.GetType().GetGenericArguments().FirstOrDefault()?.IsAssignableFrom(typeof(SchedulerAppointment)) != false : source[0] is SchedulerAppointment))
                    {
                        source.Add(appointment);
                    }
                    else if (this.scheduler.AppointmentsSource is IList items)
                    {
                        // A data source takes a new item of its own type, filled from the mapped fields.
                        var data = SchedulerViewHelper.CreateObject(items);
                        if (!(appointment.IsAllDay && this.scheduler.PropertyInfoCache.ContainsKey(nameof(SchedulerAppointment.IsAllDay))) && !this.scheduler.PropertyInfoCache.ContainsKey(nameof(SchedulerAppointment.StartTimeZone)))
                        {
                            // A row with no zone is read as UTC in a zoned scheduler, so it takes the times shown (the editor's,
                            // moved from its zones into the scheduler's) in UTC; so does an all-day one it cannot mark all day.
                            appointment.StartTime = AppointmentHelper.ConvertTimeToSchedulerTimeZone(appointment.ActualStartTime, TimeZoneInfo.Local, this.scheduler.TimeZone);
                            appointment.EndTime = AppointmentHelper.ConvertTimeToSchedulerTimeZone(appointment.ActualEndTime, TimeZoneInfo.Local, this.scheduler.TimeZone);
                        }

                        this.UpdateCustomAppointment(data, appointment);
                        items.Add(data);
                    }
                }
                else if (this.editingAppointment.DataItem != null)
                {
                    var clonedAppointment = AppointmentHelper.CloneSchedulerAppointment(this.editingAppointment);
                    this.GetAppointmentFromEditor(clonedAppointment);
                    this.UpdateCustomItemsSource(this.editingAppointment, this.recurrenceEditMode, this.editingAppointment.DataItem, clonedAppointment);
                }
                else if (this.recurrenceEditMode == RecurringAppointmentEditMode.Occurrence && this.editingAppointment.Type is SchedulerAppointmentType.Occurrence or SchedulerAppointmentType.Pattern)
                {
                    var clonedAppointment = AppointmentHelper.CloneSchedulerAppointment(this.editingAppointment);
                    this.GetAppointmentFromEditor(clonedAppointment);
                    var parent = AppointmentHelper.GetParentAppointment(this.editingAppointment.Id, this.scheduler.GetAppointments());
                    if (parent != null && AppointmentsViewHelper.IsRecurrenceAppointmentValueChanged(this.editingAppointment, clonedAppointment))
                    {
                        this.scheduler.AddChangedOccurrence(parent, this.editingAppointment, clonedAppointment);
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
