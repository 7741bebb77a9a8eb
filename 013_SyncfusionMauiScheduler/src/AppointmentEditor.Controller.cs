/*
 * Writes the values entered in the scheduler's appointment editor back into appointment objects,
 * including the user's own bound data objects. GetAppointmentFromEditor reads the editor controls
 * into a SchedulerAppointment, builds a recurrence rule from the recurrence controls and works out
 * the actual start and end for the appointment's time zones. UpdateCustomItemsSource takes that
 * edited copy and chooses by recurrence edit mode and appointment type among three paths: add a
 * new changed occurrence to the bound source, copy the values straight onto one data object, or
 * update a whole series. For a series, EnsureAppointmentDetailsChanged compares the edit with the
 * parent and sets flags that choose between clearing exception dates and pushing subject, notes,
 * location and reminder edits down to matching changed occurrences. UpdateCustomAppointment does
 * the final field-by-field copy through the scheduler's PropertyInfoCache, so every path depends
 * on that cache being filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Calendar;
using Syncfusion.Maui.Inputs;
using System.Linq;
using System.Reflection;
using Syncfusion.Maui.Picker;

namespace Syncfusion.Maui.Scheduler
{
    // Holds the controls, properties and methods from AppointmentEditor
    internal partial class AppointmentEditorController : IDisposable
    {
        /// <summary>
        /// Updates the custom items source.
        /// </summary>
        void UpdateCustomItemsSource(SchedulerAppointment editingAppointment, RecurringAppointmentEditMode? recurrenceEditMode, object originalData, SchedulerAppointment clonedAppointment)
        {
            // Updates the user's data objects after editingAppointment is edited; the edited
            // values are in clonedAppointment and the bound item is originalData. An absent or
            // empty PropertyInfoCache means there are no mapped fields to write, so nothing is
            // done. When recurrenceEditMode is null and the appointment is recurring, no branch
            // below matches and the data is left unchanged.
            if (scheduler == null || scheduler.PropertyInfoCache == null || scheduler.PropertyInfoCache.Count == 0)
            {
                return;
            }

            // EXCEPTION OCCURRENCE / CHANGED OCCURRENCE
            if(recurrenceEditMode == RecurringAppointmentEditMode.Occurrence && editingAppointment.Type != SchedulerAppointmentType.ChangedOccurrence &&
                AppointmentsViewHelper.IsRecurrenceAppointmentValueChanged(editingAppointment, clonedAppointment))
            {
                // The edit is passed to AddChangedOccurrence. A new data item is added only when
                // that call returns a SchedulerAppointment and AppointmentsSource is an IList;
                // with any other source type nothing is added here.
                if (scheduler.AddChangedOccurrence(originalData, editingAppointment, clonedAppointment) is SchedulerAppointment occurrence && scheduler.AppointmentsSource is IList items)
                {
                    // A bound source takes an item of its own type, filled from the changed occurrence's mapped fields.
                    var data = SchedulerViewHelper.CreateObject(items);
                    // Filling the object before Add means the item enters the source already
                    // carrying its mapped values.
                    UpdateCustomAppointment(data, occurrence);
                    items.Add(data);
                }
            }
            else
            {
                // APPOINTMENT, or a CHANGED OCCURRENCE edited as this occurrence
                if (((string.IsNullOrEmpty(editingAppointment.RecurrenceRule)) && editingAppointment.RecurrenceId == null) ||
                    (recurrenceEditMode == RecurringAppointmentEditMode.Occurrence && editingAppointment.Type == SchedulerAppointmentType.ChangedOccurrence))
                {
                    // A plain appointment has no rule and no recurrence id, and a changed
                    // occurrence is its own bound data object, so the edited values are copied
                    // straight onto it.
                    UpdateCustomAppointment(originalData, clonedAppointment);
                }
                // RECURRENCE
                else if (recurrenceEditMode == RecurringAppointmentEditMode.Series)
                {
                    // A changed occurrence points at its series through RecurrenceId, while a
                    // series item is found by its own Id. Either way the key is the parent's.
                    object? Id = editingAppointment.Type == SchedulerAppointmentType.ChangedOccurrence ? editingAppointment.RecurrenceId : editingAppointment.Id;
                    object? parentOccurrence = AppointmentHelper.GetParentAppointment(Id, scheduler.GetAppointments());

                    // The flags compare the edit with the parent's current, unedited values, which
                    // is why UpdateCustomAppointment on the parent runs only at the very end.
                    EnsureAppointmentDetailsChanged(clonedAppointment, parentOccurrence, out bool isTimeUpdated, out bool isDetailsUpdated, out bool isReminderDetailsUpdated);

                    // Without a parent among the scheduler's appointments there is nothing to
                    // update, and the flags from the call above are all false.
                    if (parentOccurrence == null)
                    {
                        return;
                    }

                    // A change of time, time zone, all-day state or rule moves every occurrence,
                    // so the exception dates on the parent are emptied. This branch takes
                    // precedence: detail or reminder edits made together with a time change are
                    // not pushed to changed occurrences.
                    if (originalData != null && isTimeUpdated)
                    {
                        // Occurrence time updated.
                        // Remove existing exceptions.
                        if (scheduler.PropertyInfoCache.ContainsKey("RecurrenceExceptionDates"))
                        {
                            // The collection is read from the parent through the cached accessor
                            // and cleared in place, so the bound object's own collection is
                            // emptied rather than replaced. A value that is not an
                            // ObservableCollection<DateTime> is left alone.
                            ObservableCollection<DateTime> resultExceptions = scheduler.PropertyInfoCache["RecurrenceExceptionDates"].ObjectInfo?.GetValue(parentOccurrence) as ObservableCollection<DateTime>;

                            if (resultExceptions != null)
                            {
                                resultExceptions.Clear();
                            }
                        }
                    }
                    else if (isDetailsUpdated || isReminderDetailsUpdated)
                    {
                        // Occurrence mapping details updated.
                        // Need to update the whole changed occurrence collection.

                        string? id = scheduler.AppointmentMapping.Id;
                        // The mapped property names from AppointmentMapping are used below to
                        // reflect over each item in the source.
                        string? startTime = scheduler.AppointmentMapping.StartTime;
                        string? appId = scheduler.AppointmentMapping.RecurrenceId;
                        string? exceptionDates = scheduler.AppointmentMapping.RecurrenceExceptionDates;

                        // Both RecurrenceId and RecurrenceExceptionDates must be mapped. Changed
                        // occurrences are found by their recurrence id and matched by date against
                        // the parent's exception dates.
                        if (!string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(exceptionDates))
                        {
                            // Collection of exception dates for this particular outermost recurring appointment.
                            PropertyInfo exceptionProperty = SchedulerViewHelper.GetPropertyInfo(parentOccurrence.GetType(), exceptionDates);
                            var exceptions = (exceptionProperty?.GetValue(parentOccurrence)) as ObservableCollection<DateTime>;

                            // Updating the fields of the changed occurrences of this outermost recurring appointment.
                            IList? changedOccurrences = scheduler.AppointmentsSource as IList;
                            int i = 0;
                            // Each source item is tested against every exception date of the
                            // parent. Items that are not changed occurrences of this series fail
                            // the id test below.
                            if (changedOccurrences != null && exceptions != null)
                            {
                                for (int j = 0; j < changedOccurrences.Count; j++)
                                {
                                    object changedOccurrence = changedOccurrences[j];

                                    if (changedOccurrence != null)
                                    {
                                        foreach (DateTime exception in exceptions)
                                        {
                                            object? parentId = null;

                                            // The parent's key comes from the mapped Id property
                                            // when one is mapped. Otherwise it is the Id of the
                                            // scheduler appointment whose DataItem is the parent
                                            // object.
                                            if (!string.IsNullOrEmpty(id))
                                            {
                                                var idInfo = SchedulerViewHelper.GetPropertyInfo(changedOccurrence.GetType(), id);
                                                parentId = (idInfo)?.GetValue(parentOccurrence);
                                            }
                                            else
                                            {
                                                parentId = scheduler.GetAppointments()?.FirstOrDefault(app => app.DataItem.Equals(parentOccurrence))?.Id;
                                            }

                                            var relationalIdInfo = SchedulerViewHelper.GetPropertyInfo(changedOccurrence.GetType(), appId);
                                            var relationalId = (relationalIdInfo)?.GetValue(changedOccurrence);

                                            // An item belongs to this series only when its mapped
                                            // recurrence id equals the parent's key by Equals.
                                            if (relationalId != null && relationalId.Equals(parentId))
                                            {
                                                object? date = null;

                                                if (!string.IsNullOrEmpty(startTime))
                                                {
                                                    var dateInfo = SchedulerViewHelper.GetPropertyInfo(changedOccurrence.GetType(), startTime);
                                                    date = dateInfo?.GetValue(changedOccurrence);
                                                }

                                                if(date != null)
                                                {
                                                    // Only the date parts are compared, so a changed
                                                    // occurrence moved to another time on its exception
                                                    // day still matches. For example, a start at 14:00
                                                    // matches an exception recorded for 09:00 on the
                                                    // same day.
                                                    if (((DateTime)date).Date == exception.Date)
                                                    {
                                                        foreach (var property in scheduler.PropertyInfoCache)
                                                        {
                                                            var appInfo = property.Value.AppointmentInfo;
                                                            // Only subject, notes, location and reminders are
                                                            // carried to changed occurrences; time, colour and
                                                            // resource edits stay on the series.
                                                            if (property.Key == "Subject" || property.Key == "Notes" ||
                                                                property.Key == "Location" || property.Key == "Reminders")
                                                            {
                                                                // The edited value comes from the edited appointment
                                                                // through the AppointmentInfo accessor, and the
                                                                // occurrence's current value through the ObjectInfo
                                                                // accessor of the same cache entry.
                                                                object editedValue = appInfo?.GetValue(clonedAppointment);
                                                                object changedValue = property.Value.ObjectInfo?.GetValue(changedOccurrence);


                                                                // A changed occurrence takes the edited value only
                                                                // where its field still holds the parent's old
                                                                // value, compared with object ==. A field edited on
                                                                // that occurrence alone is therefore kept.
                                                                if (property.Value.ObjectInfo?.GetValue(parentOccurrence) == changedValue)
                                                                {
                                                                    if (isDetailsUpdated)
                                                                    {
                                                                        property.Value.ObjectInfo?.SetValue(changedOccurrence, editedValue);
                                                                    }
                                                                }
                                                                // Reminders are judged separately, through the
                                                                // scheduler appointments whose DataItem is the
                                                                // changed occurrence and the parent.
                                                                if (property.Key == "Reminders" && isReminderDetailsUpdated)
                                                                {
                                                                    var editedSchedulerApp = scheduler.GetAppointments()?.FirstOrDefault(a => a.DataItem == changedOccurrence);
                                                                    var originalSchedulerApp = scheduler.GetAppointments()?.FirstOrDefault(a => a.DataItem == parentOccurrence);
                                                                    // The two reminder lists must have the same count
                                                                    // and, item by item, the same TimeBeforeStart and
                                                                    // IsDismissed state.
                                                                    if (originalSchedulerApp != null && editedSchedulerApp != null && originalSchedulerApp.Reminders?.Count == editedSchedulerApp.Reminders?.Count)
                                                                    {
                                                                        bool isSameReminders = true;
                                                                        for (int r = 0; r < originalSchedulerApp.Reminders?.Count; r++)
                                                                        {
                                                                            var originalReminderTiming = originalSchedulerApp.Reminders[r].TimeBeforeStart;
                                                                            var editedReminderTiming = editedSchedulerApp.Reminders?[r].TimeBeforeStart;

                                                                            if (originalReminderTiming != editedReminderTiming || originalSchedulerApp.Reminders[r].IsDismissed != editedSchedulerApp.Reminders[r].IsDismissed)
                                                                            {
                                                                                isSameReminders = false;
                                                                                break;
                                                                            }
                                                                        }

                                                                        // Only an occurrence whose reminders still match the
                                                                        // parent's gets the edited reminders; an occurrence
                                                                        // with its own reminder set keeps it.
                                                                        if (isSameReminders)
                                                                        {
                                                                            scheduler.ReminderManager?.UpdateCustomReminder((editedValue as ObservableCollection<SchedulerReminder>), changedOccurrence);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            if (i == exceptions.Count)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // This runs after the loop because the loop compares changed occurrences with
                    // the parent's pre-edit values. It also runs when no flag was set, so the
                    // parent always receives the edit.
                    UpdateCustomAppointment(parentOccurrence, clonedAppointment);
                }
            }
        }

        /// <summary>
        /// Copies every mapped field of clonedAppointment onto originalData through the
        /// PropertyInfoCache entries. Each entry pairs an accessor on SchedulerAppointment with one
        /// on the data type, and entries missing either accessor are skipped.
        /// </summary>
        void UpdateCustomAppointment(object originalData, SchedulerAppointment clonedAppointment)
        {
            if (scheduler == null || scheduler.PropertyInfoCache == null)
            {
                return;
            }

            var properties = scheduler.PropertyInfoCache;
            if (properties == null || properties.Count == 0)
            {
                return;
            }

            // update reminders explicitly
            foreach (var property in properties)
            {
                var appInfo = property.Value.AppointmentInfo;
                var objInfo = property.Value.ObjectInfo;
                // This is the data field's declared type when the accessor is a PropertyAccessor
                // with a PropertyInfo; otherwise it is null. With a null type, the Guid check
                // below lets a Guid through and the Color conversion is skipped.
                var fieldType = (objInfo as Syncfusion.Maui.ScheduleAppointment.PropertyAccessor)?.PropertyInfo?.PropertyType;
                if (appInfo != null && objInfo != null)
                {
                    var editedValue = appInfo.GetValue(clonedAppointment);
                    if (property.Key == "Reminders")
                    {
                        // Reminders are not assigned directly: the edited collection and the data
                        // object are handed to the ReminderManager.
                        scheduler.ReminderManager?.UpdateCustomReminder((editedValue as ObservableCollection<SchedulerReminder>), originalData);
                    }
                    // A Guid (the fresh Id of a new appointment or changed occurrence) goes only into a field that takes
                    // one; a key of any other type is left at its default, as CreateNewChangedOccurrence leaves it.
                    else if (editedValue is not Guid || fieldType?.IsAssignableFrom(typeof(Guid)) != false)
                    {
                        // A Background mapped to a Color takes the brush's colour.
                        if (editedValue is Brush brush && fieldType == typeof(Color))
                        {
                            editedValue = SchedulerViewHelper.BrushToColorConverter(brush);
                        }

                        var originalValue = objInfo.GetValue(originalData);
                        // A value is written only when it differs by Equals, or when the old value
                        // is null and the new one is not. A non-null old value is replaced by
                        // null, two nulls are skipped, and fields that have not changed are not
                        // set again.
                        if ((originalValue != null && !originalValue.Equals(editedValue)) || (originalValue == null && editedValue != null))
                        {
                            objInfo.SetValue(originalData, editedValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the editor controls into schedulerAppointment. A control that is null or has no
        /// selection leaves the matching property as it was, so the appointment should already hold
        /// its prior values.
        /// </summary>
        void GetAppointmentFromEditor(SchedulerAppointment schedulerAppointment)
        {
            var recurrenceInfo = new SchedulerRecurrenceInfo();

            if (subjectEntry != null)
            {
                // Subject and location take the entries' text as it stands.
                schedulerAppointment.Subject = subjectEntry.Text;
            }

            if (locationEntry != null)
            {
                schedulerAppointment.Location = locationEntry.Text;
            }

            if (startDatePickerCalendar != null)
            {
                if(startDatePickerCalendar.SelectedDate != null && startTimePicker != null)
                {
                    if(startTimePicker.SelectedTime != null)
                    {
                        // The selected date plus the picked time span gives the start. Both are
                        // nullable, so the sum is a nullable DateTime, and the cast unwraps it
                        // after the null checks above.
                        schedulerAppointment.StartTime = (DateTime)(startDatePickerCalendar.SelectedDate + startTimePicker.SelectedTime);
                    }
                }
            }

            if (endDatePickerCalendar != null)
            {
                if (endDatePickerCalendar.SelectedDate != null && endTimePicker != null)
                {
                    if (endTimePicker.SelectedTime != null)
                    {
                        schedulerAppointment.EndTime = (DateTime)(endDatePickerCalendar.SelectedDate + endTimePicker.SelectedTime);
                    }
                }
            }

            if (allDayCheckBox != null)
            {
                if (allDayCheckBox.IsChecked != null)
                {
                    schedulerAppointment.IsAllDay = (bool)allDayCheckBox.IsChecked!;
                }
            }

            // Text and background colours are set together, and only when both pickers exist. The
            // background is wrapped in a new SolidColorBrush.
            if (foregroundPicker != null && backgroundPicker != null)
            {
                schedulerAppointment.TextColor = foregroundPicker.SelectedColor;
                schedulerAppointment.Background = new SolidColorBrush(backgroundPicker.SelectedColor);
            }

            if (startTimeZoneComboBox != null && startTimeZoneComboBox.SelectedItem != null && endTimeZoneComboBox != null && endTimeZoneComboBox.SelectedItem != null)
            {
                // The selected items are looked up by their string form in the time zone list. If
                // either name is missing or maps to null, neither zone is changed.
                var startTimeZoneItem = startTimeZoneComboBox.SelectedItem.ToString() ?? string.Empty;
                var endTimeZoneItem = endTimeZoneComboBox.SelectedItem.ToString() ?? string.Empty;
                var timeZones = AppointmentsViewHelper.GetTimeZoneList();

                if (timeZones.TryGetValue(startTimeZoneItem, out var startTimeZone) && startTimeZone != null &&
                    timeZones.TryGetValue(endTimeZoneItem, out var endTimeZone) && endTimeZone != null)
                {
                    schedulerAppointment.StartTimeZone = startTimeZone;
                    schedulerAppointment.EndTimeZone = endTimeZone;
                }
            }

            // Without a scheduler, the local time zone is used as the default.
            TimeZoneInfo defaultTimeZone = scheduler != null ? scheduler.TimeZone : TimeZoneInfo.Local;
            // All-day appointments keep the entered times. Other times go with the appointment's
            // own zone and the default zone through ConvertTimeToAppointmentTimeZone to give
            // ActualStartTime and ActualEndTime.
            schedulerAppointment.ActualStartTime = schedulerAppointment.IsAllDay ? schedulerAppointment.StartTime : AppointmentHelper.ConvertTimeToAppointmentTimeZone(schedulerAppointment.StartTime, schedulerAppointment.StartTimeZone, defaultTimeZone);
            schedulerAppointment.ActualEndTime = schedulerAppointment.IsAllDay ? schedulerAppointment.EndTime : AppointmentHelper.ConvertTimeToAppointmentTimeZone(schedulerAppointment.EndTime, schedulerAppointment.EndTimeZone, defaultTimeZone);

            // Index 0 of the recurrence type box means no recurrence and leads to the else branch,
            // which clears the rule. Indexes 1 to 4 select daily, weekly, monthly and yearly.
            if (recurrenceTypesComboBox != null && recurrenceTypesComboBox.SelectedIndex > 0)
            {
                var frequencyIndex = recurrenceTypesComboBox.SelectedIndex;
                if (frequencyIndex == 1)
                {
                    recurrenceInfo.RecurrenceType = SchedulerRecurrenceType.Daily;
                }
                if (frequencyIndex == 2)
                {
                    recurrenceInfo.RecurrenceType = SchedulerRecurrenceType.Weekly;
                    var weekDays = weekDaysComboBox?.SelectedItems;
                    if (weekDays != null)
                    {
                        // Each selected week day is parsed from its string form into
                        // SchedulerWeekDays and OR-ed into the flags, so choosing two days sets
                        // two flags. An item whose text is not a member name is skipped.
                        foreach (var weekDay in weekDays)
                        {
                            if (Enum.TryParse(weekDay.ToString(), out SchedulerWeekDays day))
                            {
                                recurrenceInfo.WeekDays |= day;
                            }
                        }
                    }
                }
                if (frequencyIndex == 3)
                {
                    recurrenceInfo.RecurrenceType = SchedulerRecurrenceType.Monthly;
                    if (isSpecificDayOfMonthRadioButton?.IsChecked == true && everyDayOfMonthNumericEntry != null)
                    {
                        // Monthly on a fixed day takes the numeric entry's value, converted to
                        // int.
                        recurrenceInfo.DayOfMonth = Convert.ToInt32(everyDayOfMonthNumericEntry.Value);
                    }
                    else if (isSpecificMonthWeekRadioButton?.IsChecked == true)
                    {
                        // Week box index 4 becomes Week -1, while indexes 0 to 3 become weeks 1 to
                        // 4.
                        if (weekNumberOfMonthComboBox?.SelectedIndex == 4)
                        {
                            recurrenceInfo.Week = -1;
                        }
                        else if (weekNumberOfMonthComboBox != null)
                        {
                            recurrenceInfo.Week = weekNumberOfMonthComboBox.SelectedIndex + 1;
                        }
                        if (monthWeekComboBox != null)
                        {
                            // The index is cast straight to DayOfWeek, where 0 is Sunday, so the
                            // box's item order has to match that enum.
                            recurrenceInfo.DayOfWeek = (DayOfWeek)monthWeekComboBox.SelectedIndex;
                        }
                    }
                }
                // Yearly needs the month box: its index plus one is the month number, so index 0
                // gives 1. The day-or-week choice below follows the monthly logic with the yearly
                // controls.
                if (frequencyIndex == 4 && yearSpecificMonthComboBox != null)
                {
                    recurrenceInfo.RecurrenceType = SchedulerRecurrenceType.Yearly;
                    recurrenceInfo.Month = yearSpecificMonthComboBox.SelectedIndex + 1;
                    if (isSpecificMonthDayOnYearRadioButton?.IsChecked == true && everyMonthDayOnYearNumericEntry != null)
                    {
                        recurrenceInfo.DayOfMonth = Convert.ToInt32(everyMonthDayOnYearNumericEntry.Value);
                    }
                    else if (isSpecificMonthWeekOnYearRadioButton?.IsChecked == true)
                    {
                        if (weekNumberOfMonthYearComboBox?.SelectedIndex == 4)
                        {
                            recurrenceInfo.Week = -1;
                        }
                        else if (weekNumberOfMonthYearComboBox != null)
                        {
                            recurrenceInfo.Week = weekNumberOfMonthYearComboBox.SelectedIndex + 1;
                        }
                        if (monthWeekOnYearComboBox != null)
                        {
                            recurrenceInfo.DayOfWeek = (DayOfWeek)monthWeekOnYearComboBox.SelectedIndex;
                        }
                    }
                }

                // The series starts at the appointment's start time, so the pickers must be read
                // above before this point.
                recurrenceInfo.StartDate = schedulerAppointment.StartTime;

                if (everyIntervalGapNumericEntry != null)
                {
                    // The interval is the numeric entry's value as an int; with no entry, the info
                    // keeps its own default.
                    recurrenceInfo.Interval = Convert.ToInt32(everyIntervalGapNumericEntry.Value);
                }

                if (endRecurrenceRangeComboBox != null)
                {
                    // In the end range box, index 0 means no end, 1 an end date and 2 a count of
                    // occurrences.
                    if (endRecurrenceRangeComboBox.SelectedIndex == 0)
                    {
                        recurrenceInfo.RecurrenceRange = SchedulerRecurrenceRange.NoEndDate;
                    }
                    else if (endRecurrenceRangeComboBox.SelectedIndex == 1)
                    {
                        //// Set the time of the recurrence end date based on the appointment start time.
                        DateTime endDate = new();
                        if (endRecurrenceDatePicker != null)
                        {
                            if (endRecurrenceDatePicker.SelectedDate != null)
                            {
                                endDate = (DateTime)endRecurrenceDatePicker.SelectedDate;
                            }
                        }

                        // The end date keeps the picker's date but takes the start's time of day,
                        // so a start at 09:30 gives an end at 09:30 on the picked day. With no
                        // picked date, the date part stays at DateTime's default value.
                        recurrenceInfo.EndDate = endDate.Date.Add(schedulerAppointment.StartTime.TimeOfDay);
                        recurrenceInfo.RecurrenceRange = SchedulerRecurrenceRange.EndDate;

                    }
                    else if (endRecurrenceRangeComboBox.SelectedIndex == 2 && endRecurrenceNumericEntry != null)
                    {
                        // The occurrence count is the numeric entry's value converted to int.
                        recurrenceInfo.RecurrenceCount = Convert.ToInt32(endRecurrenceNumericEntry.Value);
                        recurrenceInfo.RecurrenceRange = SchedulerRecurrenceRange.Count;
                    }
                }

                // The rule string is generated from the collected info together with the start and
                // end times.
                schedulerAppointment.RecurrenceRule = SchedulerRecurrenceManager.GenerateRRule(recurrenceInfo, schedulerAppointment.StartTime, schedulerAppointment.EndTime);

                if (scheduler != null)
                {
                    // The parent is looked up by RecurrenceId for a changed occurrence, or by Id
                    // otherwise. Its mapped exception dates are then put on the edited
                    // appointment, so the regenerated series keeps them.
                    var parentAppointment = AppointmentHelper.GetParentAppointment(schedulerAppointment.Type == SchedulerAppointmentType.ChangedOccurrence ? schedulerAppointment.RecurrenceId : schedulerAppointment.Id, scheduler.GetAppointments());
                    if (parentAppointment != null && scheduler.PropertyInfoCache != null && scheduler.PropertyInfoCache.ContainsKey("RecurrenceExceptionDates"))
                    {
                        var recurrenceExceptionDates = scheduler.PropertyInfoCache["RecurrenceExceptionDates"]?.ObjectInfo?.GetValue(parentAppointment) as ObservableCollection<DateTime>;
                        if (recurrenceExceptionDates != null)
                        {
                            schedulerAppointment.RecurrenceExceptionDates = recurrenceExceptionDates;
                        }
                    }
                }
            }
            else
            {
                // The rule is empty when no recurrence is selected or the box is missing, so a
                // rule set before is removed.
                schedulerAppointment.RecurrenceRule = string.Empty;
            }

            if (reminderList != null && reminderList.ItemsSource != null)
            {
                // Reminders are replaced with a fresh collection only when the list has an items
                // source.
                schedulerAppointment.Reminders = GetSchedulerReminders();
            }

            if (resourceStackLayout != null && resourceComboBox != null && resourceStackLayout.IsVisible)
            {
                // Resource ids are read only while the resource section is visible.
                schedulerAppointment.ResourceIds = AppointmentsViewHelper.GetSelectedResourceIds(resourceComboBox.SelectedItems);
            }

            if (notesEditor != null)
            {
                // Notes take the editor's text as it stands.
                schedulerAppointment.Notes = notesEditor.Text;
            }
        }

        /// <summary>
        /// Copies the reminder list into a new collection. With no source or an empty one the
        /// result is an empty collection, never null. The foreach casts each source item to
        /// SchedulerReminder.
        /// </summary>
        ObservableCollection<SchedulerReminder> GetSchedulerReminders()
        {
            var reminders = new ObservableCollection<SchedulerReminder>();
            if (reminderList?.ItemsSource is IList remindersSource && remindersSource.Count > 0)
            {
                foreach (SchedulerReminder reminder in remindersSource)
                {
                    reminders.Add(reminder);
                }
            }

            return reminders;
        }

        /// <summary>
        /// Sets three flags: whether the edit changed the parent's timing (start, end, zones,
        /// all-day, rule), its details (subject, notes, location, resources, colours) or its
        /// reminders. A parent that is itself a SchedulerAppointment is compared directly; any
        /// other object is first turned into one through the mapped fields.
        /// </summary>
        void EnsureAppointmentDetailsChanged(SchedulerAppointment clonedAppointment, object? parentOccurrence, out bool isTimeUpdated, out bool isDetailsUpdated, out bool isReminderDetailsUpdated)
        {
            var appointment = parentOccurrence as SchedulerAppointment;
            isTimeUpdated = false;
            isDetailsUpdated = false;
            isReminderDetailsUpdated = false;

            if (appointment != null)
            {
                // Second instance
                isTimeUpdated = appointment.StartTime != clonedAppointment.StartTime ||
                                appointment.EndTime != clonedAppointment.EndTime ||
                                appointment.StartTimeZone != clonedAppointment.StartTimeZone ||
                                appointment.EndTimeZone != clonedAppointment.EndTimeZone ||
                                appointment.IsAllDay != clonedAppointment.IsAllDay ||
                                appointment.RecurrenceRule != clonedAppointment.RecurrenceRule;

                isDetailsUpdated = appointment.Subject != clonedAppointment.Subject ||
                                    appointment.Notes != clonedAppointment.Notes ||
                                    appointment.Location != clonedAppointment.Location ||
                                    appointment.ResourceIds != clonedAppointment.ResourceIds ||
                                    appointment.TextColor != clonedAppointment.TextColor ||
                                    appointment.Background != clonedAppointment.Background;

                var count = appointment.Reminders?.Where(r => !r.IsDismissed).Count();
                var editedCount = clonedAppointment.Reminders?.Count;
                // Only the parent's non-dismissed reminders are counted against the edited list.
                // For example, three reminders with one dismissed against two edited reminders
                // count as equal, and two null lists also match.
                isReminderDetailsUpdated = count != editedCount;
                if (!isReminderDetailsUpdated)
                {
                    if (clonedAppointment.Reminders?.Count > 0)
                    {
                        var reminderList = appointment.Reminders?.Where(r => !r.IsDismissed).ToList();
                        // With equal counts, reminders are compared position by position on
                        // TimeBeforeStart only, and the first difference sets the flag.
                        for (int i = 0; i < reminderList?.Count; i++)
                        {
                            if (reminderList[i].TimeBeforeStart != clonedAppointment.Reminders[i].TimeBeforeStart)
                            {
                                isReminderDetailsUpdated = true;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // First instance
                var outcomeData = new SchedulerAppointment();
                // Without a scheduler, a parent or mapped fields, all three flags stay false.
                if (scheduler == null || parentOccurrence == null || scheduler.PropertyInfoCache == null || scheduler.PropertyInfoCache.Count == 0)
                {
                    return;
                }

                // Each mapped value of the data object is copied into outcomeData so the same
                // comparisons as the branch above can run.
                foreach (var property in scheduler.PropertyInfoCache)
                {
                    var objInfo = property.Value.ObjectInfo;
                    var appInfo = property.Value.AppointmentInfo;
                    if (objInfo != null && appInfo != null)
                    {
                        var originalValue = objInfo.GetValue(parentOccurrence);
                        if (property.Key == "Reminders")
                        {
                            if (originalValue is IList reminders)
                            {
                                // A reminder list is converted by the ReminderManager instead of
                                // being assigned. A value that is not an IList falls through to
                                // the plain SetValue.
                                scheduler.ReminderManager?.GenerateReminders(reminders, outcomeData);
                                continue;
                            }
                        }

                        appInfo.SetValue(outcomeData, originalValue);
                    }
                }

                isTimeUpdated = outcomeData.StartTime != clonedAppointment.StartTime ||
                                    outcomeData.EndTime != clonedAppointment.EndTime ||
                                    outcomeData.StartTimeZone != clonedAppointment.StartTimeZone ||
                                    outcomeData.EndTimeZone != clonedAppointment.EndTimeZone ||
                                    outcomeData.IsAllDay != clonedAppointment.IsAllDay ||
                                    outcomeData.RecurrenceRule != clonedAppointment.RecurrenceRule;

                isDetailsUpdated = outcomeData.Subject != clonedAppointment.Subject ||
                                    outcomeData.Notes != clonedAppointment.Notes ||
                                    outcomeData.Location != clonedAppointment.Location ||
                                    outcomeData.ResourceIds != clonedAppointment.ResourceIds ||
                                    outcomeData.TextColor != clonedAppointment.TextColor ||
                                    outcomeData.Background != clonedAppointment.Background;

                // Records from first instance.
                var outcomeCount = outcomeData.Reminders?.Where(r => !r.IsDismissed).Count();

                // Record from cloned(edited) instance.
                var editedCount = clonedAppointment.Reminders?.Count;
                // As in the branch above, non-dismissed reminders are counted against the edited
                // ones, and with equal counts each TimeBeforeStart is compared in order.
                isReminderDetailsUpdated = outcomeCount != editedCount;
                if (!isReminderDetailsUpdated)
                {
                    if (clonedAppointment.Reminders?.Count > 0)
                    {
                        var outcomeReminderList = outcomeData.Reminders?.Where(r => !r.IsDismissed).ToList();

                        for (int i = 0; i < clonedAppointment.Reminders.Count; i++)
                        {
                            TimeSpan? outcomeReminderTime = outcomeReminderList?[i].TimeBeforeStart;
                            TimeSpan editedReminderTime = clonedAppointment.Reminders[i].TimeBeforeStart;

                            if (outcomeReminderTime != editedReminderTime)
                            {
                                isReminderDetailsUpdated = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
