/*
 * Fills, clears and localizes the appointment editor's controls, and carries reminder edits from a
 * recurring appointment onto one of its edited occurrences. SetNewAppointmentProperties seeds the
 * fields for a new appointment from a start, an end and an all-day flag, and takes default colors
 * from UpdateAppointmentColors. ResetAppEditor returns the controls and the controller's editing
 * state (dates, resource, appointment, recurrence edit mode) to empty values. UpdateEditorsContent
 * applies localized strings, combo box sources, spacing and theme colors. OnPopupCanceled raises
 * the closing event for a cancel and then closes the popup, and every control field is
 * null-checked before use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using Microsoft.Maui;
using Syncfusion.Maui.Calendar;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Inputs.DropDownControls;
using System.Collections.ObjectModel;
using Syncfusion.Maui.Scheduler.Internals;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core.Utils;

namespace Syncfusion.Maui.Scheduler;

/// <summary>
/// Represents an editor controller of the Appointment with mobile and desktop platform.
/// </summary>
internal partial class AppointmentEditorController : IDisposable
{
    #region Private Methods

    /// <summary>
    /// Adds or modifies reminders on the edited occurrence of the recurring appointment.
    /// </summary>
    /// <param name="changedOccurrence">The changedOccurrence of the recurring appointment.</param>
    /// <param name="parentOccurrence">The parentOccurrence of the recurring appointment.</param>
    /// <param name="editedAppointment">The editedAppointment of the recurring appointment.</param>
    private void EditChangedOccurrenceAppointmentReminders(SchedulerAppointment changedOccurrence, SchedulerAppointment parentOccurrence, SchedulerAppointment editedAppointment)
    {
        // Only proceeds when the occurrence and the parent hold the same number of reminders; when
        // both collections are null, the two null counts compare equal and the method goes on.
        if (changedOccurrence.Reminders?.Count == parentOccurrence.Reminders?.Count)
        {
            for (int i = 0; i < changedOccurrence.Reminders?.Count; i++)
            {
                TimeSpan changedOccurrenceTimeBeforeStart = changedOccurrence.Reminders[i].TimeBeforeStart;
                TimeSpan? parentOccurrenceTimeBeforeStart = parentOccurrence.Reminders?[i].TimeBeforeStart;
                // A reminder whose lead time or dismissed state differs from the parent's at the
                // same index makes the method return without changing the occurrence, so reminders
                // are carried over only while the occurrence's reminders match the parent's one
                // for one.
                if (changedOccurrenceTimeBeforeStart != parentOccurrenceTimeBeforeStart ||
                    changedOccurrence.Reminders[i].IsDismissed != parentOccurrence.Reminders![i].IsDismissed)
                {
                    return;
                }
            }

            // Counts the occurrence's reminders that are not dismissed. This active count, not the
            // full count, is compared with the edited appointment's reminders below; for example,
            // 3 reminders with 1 dismissed give 2.
            var isChangedOccurrencehasAddedReminders = changedOccurrence.Reminders?.Where(r => !r.IsDismissed).Count();

            // When the edited appointment has no reminders, every reminder on the occurrence is
            // removed, dismissed ones included.
            if (editedAppointment.Reminders.Count == 0)
            {
                if (changedOccurrence.Reminders?.Count > 0)
                {
                    changedOccurrence.Reminders?.Clear();
                }
            }
            else if (isChangedOccurrencehasAddedReminders < editedAppointment.Reminders?.Count)
            {
                // Appends clones of the edited reminders that lie past the active count. With 1
                // active and 3 edited, clones of edited[1] and edited[2] are added, each made for
                // this occurrence through the scheduler's reminder manager.
                for (int i = (int)isChangedOccurrencehasAddedReminders!; i < editedAppointment.Reminders?.Count; i++)
                {
                    var schedulerReminder = scheduler?.ReminderManager?.CloneSchedulerReminder(changedOccurrence, editedAppointment.Reminders[i]);
                    changedOccurrence.Reminders?.Add(schedulerReminder);
                }
            }
            else if (isChangedOccurrencehasAddedReminders > editedAppointment.Reminders?.Count)
            {
                // Snapshots the active reminders of both appointments as lists, so removing from
                // the occurrence's live collection below does not shift the indices being
                // compared.
                var parentOccurrenceReminders = parentOccurrence.Reminders?.Where(r => !r.IsDismissed).ToList();
                var changedOccurrenceReminders = changedOccurrence.Reminders?.Where(r => !r.IsDismissed).ToList();
                // Walks from the last active index down to the edited count, so with 3 active and
                // 1 edited it checks i = 2, then i = 1. A reminder is removed only while its lead
                // time still equals the parent's at that index.
                for (int i = isChangedOccurrencehasAddedReminders.Value - 1; i >= editedAppointment.Reminders.Count; i--)
                {
                    var parentOccurrenceReminderTimeBeforeStart = parentOccurrenceReminders?[i].TimeBeforeStart;
                    var changedOccurrenceReminderTimeBeforeStart = changedOccurrenceReminders?[i].TimeBeforeStart;
                    if (parentOccurrenceReminderTimeBeforeStart == changedOccurrenceReminderTimeBeforeStart)
                    {
                        changedOccurrence.Reminders?.Remove(changedOccurrenceReminders?[i]);
                    }
                }
            }

            if (editedAppointment.Reminders?.Count > 0)
            {
                // The lists are rebuilt here so that they reflect the reminders added or removed
                // above before lead times are compared.
                var parentOccurrenceReminders = parentOccurrence.Reminders?.Where(r => !r.IsDismissed).ToList();
                var changedOccurrenceReminders = changedOccurrence.Reminders?.Where(r => !r.IsDismissed).ToList();
                // The loop stops at the shortest of the parent's active count, the occurrence's
                // active count and the edited count, since all three are indexed by the same i.
                for (int i = 0; i < parentOccurrenceReminders?.Count && i < changedOccurrenceReminders?.Count && i < editedAppointment.Reminders?.Count; i++)
                {
                    // Despite its name, this variable holds the parent's active reminder lead time
                    // at index i.
                    TimeSpan changedOccurrenceTimeBeforeStart = parentOccurrenceReminders[i].TimeBeforeStart;
                    var changedOccurrenceReminderTimeBeforeStart = changedOccurrenceReminders?[i].TimeBeforeStart;
                    // An occurrence reminder takes the edited lead time only when it still matches
                    // the parent's and the parent's differs from the edited one. For example,
                    // parent 15 min, occurrence 15 min and edited 30 min set the occurrence to 30
                    // min.
                    if (changedOccurrenceReminderTimeBeforeStart == changedOccurrenceTimeBeforeStart && parentOccurrenceReminders[i].TimeBeforeStart != editedAppointment.Reminders[i].TimeBeforeStart)
                    {
                        changedOccurrenceReminders![i].TimeBeforeStart = editedAppointment.Reminders[i].TimeBeforeStart;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the exact selected resource collection for AppointmentEditor.
    /// </summary>
    /// <param name="resourceIds">The selected resource id's in the resource combo box.</param>
    /// <returns>Returns the collection of selected resources.</returns>
    private List<SchedulerResource> GetSelectedResourceCollection(ObservableCollection<object> resourceIds)
    {
        // Resources come out in the order of resourceIds; an id with no match is skipped, and a
        // repeated id adds the same resource again.
        List<SchedulerResource> resources = new List<SchedulerResource>();

        // The scheduler is read through its ISchedulerViewInfo interface to reach
        // SchedulerResources.
        ISchedulerViewInfo? schedulerDataView = scheduler;

        // A null id collection, scheduler or resource list yields an empty list rather than null.
        if (resourceIds == null || scheduler == null || schedulerDataView == null ||
            schedulerDataView.SchedulerResources == null)
        {
            return resources;
        }

        foreach (var resourceId in resourceIds)
        {
            foreach (SchedulerResource schedulerResource in schedulerDataView.SchedulerResources)
            {
                // Ids are matched with Equals on the resource's Id, so a boxed id of another
                // numeric type, such as long 1 against int 1, does not match.
                if (schedulerResource.Id.Equals(resourceId))
                {
                    resources.Add(schedulerResource);
                    // Stops at the first resource with that id, so each id adds at most one
                    // resource.
                    break;
                }
            }
        }

        return resources;
    }

    /// <summary>
    /// Used to set the properties of SchedulerAppointment.
    /// </summary>
    /// <param name="startDate">The start date of the new appointment.</param>
    /// <param name="endDate">The end date of the new appointment.</param>
    /// <param name="isAllDay">The all day mode of the new appointment.</param>
    private void SetNewAppointmentProperties(DateTime? startDate, DateTime? endDate, bool isAllDay)
    {
        // Without a scheduler or without both dates, the editor fields are left as they are.
        if (scheduler == null || startDate == null || endDate == null)
        {
            return;
        }

        if (popup != null)
        {
            popup.HeaderTitle = SfSchedulerResources.GetLocalizedString("NewEvent");
        }

        if (subjectEntry != null)
        {
            subjectEntry.Text = string.Empty;
            subjectEntry.Focus();
        }

        if (locationEntry != null)
        {
            locationEntry.Text = string.Empty;
        }

        if (startDatePickerCalendar != null)
        {
            // Only the date part goes to the calendar, and the time of day goes to the time picker
            // below; 9:30 on a date splits into that date and 09:30.
            startDatePickerCalendar.DisplayDate = startDate.Value.Date;
            startDatePickerCalendar.SelectedDate = startDate.Value.Date;
        }

        if (startTimePicker != null)
        {
            startTimePicker.SelectedTime = startDate.Value.TimeOfDay;
        }

        // All-day requests and the month, timeline month and agenda views set the end to the
        // start's date and time and check all-day. A start at 10:00 in month view gives an end
        // date equal to the start date, an end time of 10:00 and all-day checked; other cases use
        // endDate as given.
        if (isAllDay || scheduler.View == SchedulerView.Month ||
            scheduler.View == SchedulerView.TimelineMonth ||
            scheduler.View == SchedulerView.Agenda)
        {
            if (endDatePickerCalendar != null)
            {
                endDatePickerCalendar.DisplayDate = startDate.Value.Date;
                endDatePickerCalendar.SelectedDate = startDate.Value.Date;
            }
            if (endTimePicker != null)
            {
                endTimePicker.SelectedTime = startDate.Value.TimeOfDay;
            }
            if (allDayCheckBox != null)
            {
                allDayCheckBox.IsChecked = true;
            }
        }
        else
        {
            if (endDatePickerCalendar != null)
            {
                endDatePickerCalendar.DisplayDate = endDate.Value.Date;
                endDatePickerCalendar.SelectedDate = endDate.Value.Date;
            }
            if (endTimePicker != null)
            {
                endTimePicker.SelectedTime = endDate.Value.TimeOfDay;
            }
            if (allDayCheckBox != null)
            {
                allDayCheckBox.IsChecked = false;
            }
        }

        // The time zone option starts unchecked, with both time zone rows hidden.
        if (timeZoneCheckBox != null)
        {
            timeZoneCheckBox.IsChecked = false;
        }

        if (startTimeZoneStackLayout != null)
        {
            startTimeZoneStackLayout.IsVisible = false;
        }

        if (endTimeZoneStackLayout != null)
        {
            endTimeZoneStackLayout.IsVisible = false;
        }

        UpdateTimeZone();
        // With no appointment passed, the colors fall back to transparent text and the default
        // background.
        UpdateAppointmentColors();

        // The resource row is shown only when resource view is enabled. Its items are the
        // scheduler's resources displayed by Name, and selectedResource, when set, is preselected
        // as the single selection.
        if (AppointmentsViewHelper.IsResourceViewEnabled(scheduler))
        {
            if (resourceStackLayout != null)
            {
                resourceStackLayout.IsVisible = true;
            }

            ISchedulerViewInfo? schedulerDataView = this.scheduler;
            if (schedulerDataView != null && schedulerDataView.SchedulerResources != null)
            {
                if (resourceComboBox != null)
                {
                    resourceComboBox.ItemsSource = schedulerDataView.SchedulerResources;
                }
            }

            if (resourceComboBox != null)
            {
                resourceComboBox.DisplayMemberPath = "Name";
                if (selectedResource != null)
                {
                    resourceComboBox.SelectedItems = new List<SchedulerResource> { selectedResource };
                }
            }
        }
        else if (resourceStackLayout != null)
        {
            resourceStackLayout.IsVisible = false;
        }

        if (reminderListStackLayout != null)
        {
            // The reminder list is hidden for a new appointment, and both recurrence combo boxes
            // go back to their first entry.
            reminderListStackLayout.IsVisible = false;
        }

        if (recurrenceTypesComboBox != null)
        {
            recurrenceTypesComboBox.SelectedIndex = 0;
        }

        if (endRecurrenceRangeComboBox != null)
        {
            endRecurrenceRangeComboBox.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Update the Appointment Background and TextColor.
    /// </summary>
    /// <param name="appointment">The appointment.</param>
    private void UpdateAppointmentColors(SchedulerAppointment? appointment = null)
    {
        // Nothing changes unless both color pickers exist.
        if (foregroundPicker != null && backgroundPicker != null)
        {
            // Text color is transparent when there is no appointment or its TextColor is null.
            var foreColor = appointment?.TextColor ?? Colors.Transparent;
            // The background falls back from the appointment's brush to the scheduler's
            // SchedulerAppointmentBackground, and then to a fixed color when that is unavailable.
            // A brush that is set is turned into a single Color by SchedulerViewHelper.
            var backColor =
                appointment?.Background == null
                    ? scheduler?.SchedulerAppointmentBackground ?? Color.FromArgb("#6750A4")
                    : SchedulerViewHelper.BrushToColorConverter(appointment.Background);
            foregroundPicker.SelectedColor = foreColor;
            backgroundPicker.SelectedColor = backColor;
        }
    }

    /// <summary>
    /// Occurs when the canceled editor.
    /// </summary>
    private void OnPopupCanceled()
    {
        // The closing event is raised only when the scheduler allows it, with Cancel as the action
        // and no appointment.
        if (scheduler != null && scheduler.CanRaiseAppointmentEditorClosingEvent())
        {
            var args = new AppointmentEditorClosingEventArgs()
            {
                Action = AppointmentEditorAction.Cancel,
                Appointment = null,
            };
            scheduler.RaiseAppointmentEditorClosingEvent(args);
        }

        // The popup is closed whether or not the event was raised.
        if (popup != null)
        {
            popup.IsOpen = false;
        }
    }

    /// <summary>
    /// Used to reset the controllers of the AppointmentEditor.
    /// </summary>
    private void ResetAppEditor()
    {
        // Returns each control to an empty or default value before the controller's own state is
        // cleared at the end.
        if (subjectEntry != null)
        {
            subjectEntry.Text = string.Empty;
        }

        if (locationEntry != null)
        {
            locationEntry.Text = string.Empty;
        }

        if (startDateEntry != null)
        {
            startDateEntry.Text = string.Empty;
        }

        if (endDateEntry != null)
        {
            endDateEntry.Text = string.Empty;
        }

        if (startTimeEntry != null)
        {
            startTimeEntry.Text = string.Empty;
        }

        if (endTimeEntry != null)
        {
            endTimeEntry.Text = string.Empty;
        }

        if (startDatePickerCalendar != null)
        {
            // Assigning default sets the calendars to DateTime.MinValue and the time pickers below
            // to a zero TimeSpan.
            startDatePickerCalendar.DisplayDate = default;
            startDatePickerCalendar.SelectedDate = default;
        }

        if (endDatePickerCalendar != null)
        {
            endDatePickerCalendar.DisplayDate = default;
            endDatePickerCalendar.SelectedDate = default;
        }

        if (endTimePicker != null)
        {
            endTimePicker.SelectedTime = default;
        }

        if (startTimePicker != null)
        {
            startTimePicker.SelectedTime = default;
        }

        if (allDayCheckBox != null)
        {
            allDayCheckBox.IsChecked = default;
        }

        if (timeZoneCheckBox != null)
        {
            timeZoneCheckBox.IsChecked = default;
        }

        if (foregroundPicker != null)
        {
            // Both color pickers go to transparent here, unlike UpdateAppointmentColors, which
            // gives the background a default color.
            foregroundPicker.SelectedColor = Colors.Transparent;
        }

        if (backgroundPicker != null)
        {
            backgroundPicker.SelectedColor = Colors.Transparent;
        }

        // The time zone rows are hidden only when both layouts exist.
        if (startTimeZoneStackLayout != null && endTimeZoneStackLayout != null)
        {
            startTimeZoneStackLayout.IsVisible = false;
            endTimeZoneStackLayout.IsVisible = false;
        }

        if (startTimeZoneComboBox != null)
        {
            // Both time zone combo boxes are enabled again for the next opening.
            startTimeZoneComboBox.IsEnabled = true;
        }

        if (endTimeZoneComboBox != null)
        {
            endTimeZoneComboBox.IsEnabled = true;
        }

        if (recurrenceTypeStackLayout != null)
        {
            // The recurrence type row is shown again, with both recurrence combo boxes at their
            // first entry and closed.
            recurrenceTypeStackLayout.IsVisible = true;
        }

        if (recurrenceTypesComboBox != null)
        {
            recurrenceTypesComboBox.SelectedIndex = 0;
            recurrenceTypesComboBox.IsDropDownOpen = false;
        }

        if (endRecurrenceRangeComboBox != null)
        {
            endRecurrenceRangeComboBox.SelectedIndex = 0;
            endRecurrenceRangeComboBox.IsDropDownOpen = false;
        }

        if (everyIntervalGapNumericEntry != null)
        {
            // The recurrence interval and the occurrence count both reset to 1.
            everyIntervalGapNumericEntry.Value = 1;
        }

        if (endRecurrenceDatePicker != null)
        {
            endRecurrenceDatePicker.DisplayDate = default;
            endRecurrenceDatePicker.SelectedDate = default;
        }

        if (endRecurrenceNumericEntry != null)
        {
            endRecurrenceNumericEntry.Value = 1;
        }

        if (reminderList != null)
        {
            // A new empty collection replaces the reminder source, and the add-reminder button
            // state is updated for a count of 0.
            reminderList.ItemsSource = new ObservableCollection<SchedulerReminder>();
            UpdateAddReminderButtonState(0);
        }

        if (resourceComboBox != null)
        {
            // The resource combo box is cleared, given an empty item list and closed.
            resourceComboBox.Clear();
            resourceComboBox.ItemsSource = new List<object>();
            resourceComboBox.IsDropDownOpen = false;
        }

        if (notesEditor != null)
        {
            notesEditor.Text = string.Empty;
        }
        // The controller's editing state is cleared last, so no appointment, resource, dates or
        // recurrence edit mode carries over to the next opening.
        appStartDate = null;
        appEndDate = null;
        appIsAllDay = false;
        selectedResource = null;
        editingAppointment = null;
        recurrenceEditMode = null;
    }

    /// <summary>
    /// Update the localized value for editor content.
    /// </summary>
    private void UpdateEditorsContent()
    {
        // Each label, placeholder and check box text is read from SfSchedulerResources by key, so
        // it follows the current localization.
        if (titleLabel != null)
        {
            titleLabel.Text = SfSchedulerResources.GetLocalizedString("Title");
        }

        if (subjectEntry != null)
        {
            subjectEntry.Placeholder = SfSchedulerResources.GetLocalizedString("AddTitle");
        }

        if (locationEntry != null)
        {
            locationEntry.Placeholder = SfSchedulerResources.GetLocalizedString("AddLocation");
        }

        if (locationLabel != null)
        {
            locationLabel.Text = SfSchedulerResources.GetLocalizedString("Location");
        }

        if (startDateLabel != null)
        {
            startDateLabel.Text = SfSchedulerResources.GetLocalizedString("Start");
        }

        if (endDateLabel != null)
        {
            endDateLabel.Text = SfSchedulerResources.GetLocalizedString("End");
        }

        if (allDayCheckBox != null)
        {
            allDayCheckBox.Text = SfSchedulerResources.GetLocalizedString("AllDay");
        }

        if (timeZoneCheckBox != null)
        {
            timeZoneCheckBox.Text = SfSchedulerResources.GetLocalizedString("TimeZone");
        }

        if (startTimeZoneLabel != null)
        {
            startTimeZoneLabel.Text = SfSchedulerResources.GetLocalizedString("StartTimeZone");
        }

        if (endTimeZoneLabel != null)
        {
            endTimeZoneLabel.Text = SfSchedulerResources.GetLocalizedString("EndTimezone");
        }

        if (repeatLabel != null)
        {
            repeatLabel.Text = SfSchedulerResources.GetLocalizedString("Repeat");
        }

        if (repeatEveryLabel != null)
        {
            repeatEveryLabel.Text = SfSchedulerResources.GetLocalizedString("RepeatEvery");
        }

        if (recurrenceEndLabel != null)
        {
            // The recurrence end label reuses the End key that the end date label also uses.
            recurrenceEndLabel.Text = SfSchedulerResources.GetLocalizedString("End");
        }

        if (weeklyRepeatOnLabel != null)
        {
            weeklyRepeatOnLabel.Text = SfSchedulerResources.GetLocalizedString("RepeatOn");
        }

        if (monthlyRepeatOnLabel != null)
        {
            monthlyRepeatOnLabel.Text = SfSchedulerResources.GetLocalizedString("RepeatOn");
        }

        if (yearlyRepeatOnLabel != null)
        {
            yearlyRepeatOnLabel.Text = SfSchedulerResources.GetLocalizedString("RepeatOn");
        }

        if (isSpecificDayOfMonthRadioButton != null)
        {
            // Both radio buttons for a specific day reuse the Day key.
            isSpecificDayOfMonthRadioButton.Text = SfSchedulerResources.GetLocalizedString("Day");
        }

        if (isSpecificMonthDayOnYearRadioButton != null)
        {
            isSpecificMonthDayOnYearRadioButton.Text = SfSchedulerResources.GetLocalizedString("Day");
        }

        if (foregroundLabel != null)
        {
            foregroundLabel.Text = SfSchedulerResources.GetLocalizedString("Foreground");
        }

        if (backgroundLabel != null)
        {
            backgroundLabel.Text = SfSchedulerResources.GetLocalizedString("Background");
        }

        if (notesLabel != null)
        {
            notesLabel.Text = SfSchedulerResources.GetLocalizedString("Description");
        }

        if (notesEditor != null)
        {
            notesEditor.Placeholder = SfSchedulerResources.GetLocalizedString("AddDescription");
        }
        if (resourceLabel != null)
        {
            resourceLabel.Text = SfSchedulerResources.GetLocalizedString("Resource");
        }

        if (addReminderLabel != null)
        {
            addReminderLabel.Text = SfSchedulerResources.GetLocalizedString("AddReminder");
        }

        if (startTimeZoneComboBox != null)
        {
            // Time zone choices are the keys of the helper's time zone list, fetched separately
            // for each combo box; selected item text is set to font size 16 on each combo box
            // here.
            startTimeZoneComboBox.ItemsSource = AppointmentsViewHelper.GetTimeZoneList().Keys.ToList();
            startTimeZoneComboBox.SelectedDropDownItemTextStyle.FontSize = 16;
        }

        if (endTimeZoneComboBox != null)
        {
            endTimeZoneComboBox.ItemsSource = AppointmentsViewHelper.GetTimeZoneList().Keys.ToList();
            endTimeZoneComboBox.SelectedDropDownItemTextStyle.FontSize = 16;
        }

        if (recurrenceTypesComboBox != null)
        {
            recurrenceTypesComboBox.ItemsSource = AppointmentsViewHelper.RecurrenceTypeList();
            recurrenceTypesComboBox.SelectedDropDownItemTextStyle.FontSize = 16;
        }

        if (endRecurrenceRangeComboBox != null)
        {
            endRecurrenceRangeComboBox.ItemsSource = AppointmentsViewHelper.EndRecurrenceList();
            endRecurrenceRangeComboBox.SelectedDropDownItemTextStyle.FontSize = 16;
        }

        if (weekDaysComboBox != null)
        {
            weekDaysComboBox.ItemsSource = AppointmentsViewHelper.GetWeekDayList();
            weekDaysComboBox.SelectedDropDownItemTextStyle.FontSize = 16;
        }

        if (monthWeekOnYearComboBox != null)
        {
            // Each week day item is cut to its first three characters, so an item whose text is
            // Monday becomes Mon.
            monthWeekOnYearComboBox.ItemsSource = AppointmentsViewHelper.GetWeekDayList().Select(d => d.ToString()[..3]).ToList();
            monthWeekOnYearComboBox.SelectedDropDownItemTextStyle.FontSize = 16;
        }

        if (monthWeekComboBox != null)
        {
            monthWeekComboBox.ItemsSource = AppointmentsViewHelper.GetWeekDayList().Select(d => d.ToString()[..3]).ToList();
            monthWeekComboBox.SelectedDropDownItemTextStyle.FontSize = 16;
        }

        if (weekNumberOfMonthComboBox != null)
        {
            weekNumberOfMonthComboBox.ItemsSource = AppointmentsViewHelper.WeekOfMonthList();
            weekNumberOfMonthComboBox.SelectedDropDownItemTextStyle.FontSize = 16;
        }

        if (weekNumberOfMonthYearComboBox != null)
        {
            weekNumberOfMonthYearComboBox.ItemsSource = AppointmentsViewHelper.WeekOfMonthList();
            weekNumberOfMonthYearComboBox.SelectedDropDownItemTextStyle.FontSize = 16;
        }

        if (yearSpecificMonthComboBox != null)
        {
            yearSpecificMonthComboBox.ItemsSource = AppointmentsViewHelper.MonthofYearList();
            yearSpecificMonthComboBox.SelectedDropDownItemTextStyle.FontSize = 16;
        }
        if (resourceComboBox != null)
        {
            resourceComboBox.SelectedDropDownItemTextStyle.FontSize = 16;
        }

        // The reminder grid is looked up by name in the desktop editor; when
        // appointmentEditorDesktop is null or holds no element of that name, the margin step is
        // skipped.
        var reminderGrid = appointmentEditorDesktop?.FindByName<Microsoft.Maui.Controls.Grid>("reminderGrid");
        if (reminderGrid != null)
        {
            reminderGrid.Margin = new Thickness(0, 8, 0, 0);
        }

        // The reminder list gets no outer margin and 8 units between items, and the item spacing
        // applies only when its items layout is linear.
        if (reminderListStackLayout != null && reminderList != null)
        {
            reminderListStackLayout.Margin = 0;

            if (reminderList.ItemsLayout is LinearItemsLayout linearItemsLayout)
            {
                linearItemsLayout.ItemSpacing = 8;
            }
        }

        if (addReminderBorder != null)
        {
            addReminderBorder.Margin = new Thickness(0, 8, 0, 0);
        }
        
        if (reminderList != null)
        {
            // Each reminder row is built from the template returned by AddReminderTemplate.
            reminderList.ItemTemplate = AddReminderTemplate();
        }

        if (saveButton != null)
        {
            saveButton.Text = SfSchedulerResources.GetLocalizedString("Save");
        }

        if (appointmentSubjectPlaceholderLabel != null)
        {
            appointmentSubjectPlaceholderLabel.Text = SfSchedulerResources.GetLocalizedString("AddTitle");
        }

        // Text, border, reminder and background colors are refreshed after the content above is
        // set.
        UpdateAppointmentEditorContentTextColor();
        UpdateAppointmentEditorLabelTextColor();
        UpdateAppointmentEditorMobileBorderColor();
        UpdateAppointmentEditorReminderBorderColor();
        UpdateAppointmentEditorReminderColor();
        UpdateAppointmentEditorDesktopHeaderBackground();
        UpdateAppointmentEditorMobileHeaderBackground();
        UpdateAppointmentEditorMobileContentBackground();

        IScheduler? schedulerInfo = scheduler;
        if (schedulerInfo != null)
        {
            // Flow direction follows the scheduler's right-to-left flag, which is read through
            // IScheduler.
            UpdatePopupEditorFlowDirection(schedulerInfo.IsRTLLayout);
        }
        
        // The calendar type is null when there is no scheduler, and it is passed on as is.
        UpdateCalendarIdentifier(scheduler?.CalendarType);
    }

    #endregion
}
