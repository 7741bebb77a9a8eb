/*
 * Drives the appointment editor form's dependent controls in response to user input.
 * Recurrence-type and end-range selections show or hide the matching panels and prefill them from
 * the appointment's start. Date and time pickers write their value back into text entries, and the
 * end dates are kept in order. The check boxes toggle the time and time-zone rows. Two
 * multi-select combo boxes are kept from becoming empty. UnwireEvents detaches these same
 * handlers, and GetTimeSpanFromUnit turns a number and a unit index into a TimeSpan.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Inputs;
using Grid = Microsoft.Maui.Controls.Grid;

namespace Syncfusion.Maui.Scheduler
{
    internal partial class AppointmentEditorController
    {
        /// <summary>
        /// Shows the recurrence panels for the chosen recurrence index and seeds their fields from
        /// a start time. Indexes 1 to 4 label the interval as days, weeks, months and years. Index
        /// 0 hides every recurrence panel, and any other index changes nothing.
        /// </summary>
        private void RecurrenceTypesComboBox_SelectionChanged(object sender, Inputs.SelectionChangedEventArgs e)
        {
            if (recurrenceTypesComboBox == null)
                return;

            // The start time comes from the edited appointment, then the scheduler's selected
            // date, then appStartDate. If none is set, it stays at DateTime.MinValue.
            DateTime appStartTime = default;
            if (editingAppointment != null)
            {
                appStartTime = editingAppointment.ActualStartTime;
            }
            else if (scheduler != null && scheduler.SelectedDate != null)
            {
                appStartTime = scheduler.SelectedDate.Value;
            }
            else if (appStartDate != null)
            {
                appStartTime = appStartDate.Value;
            }

            switch (recurrenceTypesComboBox.SelectedIndex)
            {
                case 0:
                    if (weeklyRecurrenceStackLayout != null) weeklyRecurrenceStackLayout.IsVisible = false;
                    if (monthlyRecurrenceStackLayout != null) monthlyRecurrenceStackLayout.IsVisible = false;
                    if (yearlyRecurrenceStackLayout != null) yearlyRecurrenceStackLayout.IsVisible = false;
                    if (recurrenceEndRangeStackLayout != null) recurrenceEndRangeStackLayout.IsVisible = false;
                    if (repeatEveryIntervalStackLayout != null) repeatEveryIntervalStackLayout.IsVisible = false;
                    break;
                case 1:
                    if (weeklyRecurrenceStackLayout != null) weeklyRecurrenceStackLayout.IsVisible = false;
                    if (monthlyRecurrenceStackLayout != null) monthlyRecurrenceStackLayout.IsVisible = false;
                    if (yearlyRecurrenceStackLayout != null) yearlyRecurrenceStackLayout.IsVisible = false;
                    if (recurrenceEndRangeStackLayout != null)
                    {
                        recurrenceEndRangeStackLayout.IsVisible = true;
                        // The daily case shows no weekly, monthly or yearly panel, so the end
                        // range moves to column 0. The other recurring cases put it in column 1,
                        // beside their own panel.
                        Grid.SetColumn(recurrenceEndRangeStackLayout, 0);
                    }
                    if (repeatEveryIntervalStackLayout != null) repeatEveryIntervalStackLayout.IsVisible = true;
                    if (recurrenceIntervalLabel != null) recurrenceIntervalLabel.Text = SfSchedulerResources.GetLocalizedString("Day(s)");
                    break;
                case 2:
                    if (weeklyRecurrenceStackLayout != null) weeklyRecurrenceStackLayout.IsVisible = true;
                    if (monthlyRecurrenceStackLayout != null) monthlyRecurrenceStackLayout.IsVisible = false;
                    if (yearlyRecurrenceStackLayout != null) yearlyRecurrenceStackLayout.IsVisible = false;
                    if (recurrenceEndRangeStackLayout != null)
                    {
                        recurrenceEndRangeStackLayout.IsVisible = true;
                        Grid.SetColumn(recurrenceEndRangeStackLayout, 1);
                    }
                    if (repeatEveryIntervalStackLayout != null) repeatEveryIntervalStackLayout.IsVisible = true;
                    if (recurrenceIntervalLabel != null) recurrenceIntervalLabel.Text = SfSchedulerResources.GetLocalizedString("Week(s)");
                    if (recurrenceEndRangeStackLayout != null) recurrenceEndRangeStackLayout.IsEnabled = true;
                    if (weekDaysComboBox != null)
                    {
                        // Preselects the start's weekday as its localized name, so this string
                        // must equal one of the combo box's items. Otherwise the preset matches
                        // nothing.
                        var dayOfWeek = SfSchedulerResources.GetLocalizedString(appStartTime.DayOfWeek.ToString());
                        weekDaysComboBox.SelectedItems = new List<string>() { dayOfWeek };
                    }
                    break;
                case 3:
                    if (weeklyRecurrenceStackLayout != null) weeklyRecurrenceStackLayout.IsVisible = false;
                    if (monthlyRecurrenceStackLayout != null) monthlyRecurrenceStackLayout.IsVisible = true;
                    if (yearlyRecurrenceStackLayout != null) yearlyRecurrenceStackLayout.IsVisible = false;
                    if (recurrenceEndRangeStackLayout != null)
                    {
                        recurrenceEndRangeStackLayout.IsVisible = true;
                        Grid.SetColumn(recurrenceEndRangeStackLayout, 1);
                    }
                    if (repeatEveryIntervalStackLayout != null) repeatEveryIntervalStackLayout.IsVisible = true;
                    if (recurrenceIntervalLabel != null) recurrenceIntervalLabel.Text = SfSchedulerResources.GetLocalizedString("Month(s)");
                    if (recurrenceEndRangeStackLayout != null) recurrenceEndRangeStackLayout.IsEnabled = true;
                    if (everyDayOfMonthNumericEntry != null) everyDayOfMonthNumericEntry.Value = appStartTime.Day;
                    // The helper's week number is reduced by one to give a zero-based index. A
                    // start in the helper's first week therefore selects item 0.
                    if (weekNumberOfMonthComboBox != null) weekNumberOfMonthComboBox.SelectedIndex = SchedulerDateTimeHelper.GetWeekOfMonth(appStartTime.Date) - 1;
                    // DayOfWeek counts from Sunday = 0, so a Wednesday start selects index 3. This
                    // only lines up if the combo box lists weekdays from Sunday.
                    if (monthWeekComboBox != null) monthWeekComboBox.SelectedIndex = (int)appStartTime.DayOfWeek;
                    break;
                case 4:
                    if (weeklyRecurrenceStackLayout != null) weeklyRecurrenceStackLayout.IsVisible = false;
                    if (monthlyRecurrenceStackLayout != null) monthlyRecurrenceStackLayout.IsVisible = false;
                    if (yearlyRecurrenceStackLayout != null) yearlyRecurrenceStackLayout.IsVisible = true;
                    if (recurrenceEndRangeStackLayout != null)
                    {
                        recurrenceEndRangeStackLayout.IsVisible = true;
                        Grid.SetColumn(recurrenceEndRangeStackLayout, 1);
                    }
                    if (repeatEveryIntervalStackLayout != null) repeatEveryIntervalStackLayout.IsVisible = true;
                    if (recurrenceIntervalLabel != null) recurrenceIntervalLabel.Text = SfSchedulerResources.GetLocalizedString("Year(s)");
                    if (recurrenceEndRangeStackLayout != null) recurrenceEndRangeStackLayout.IsEnabled = true;
                    // Months are 1-based, so a March start selects index 2.
                    if (yearSpecificMonthComboBox != null) yearSpecificMonthComboBox.SelectedIndex = appStartTime.Month - 1;
                    if (everyMonthDayOnYearNumericEntry != null) everyMonthDayOnYearNumericEntry.Value = appStartTime.Day;
                    if (weekNumberOfMonthYearComboBox != null) weekNumberOfMonthYearComboBox.SelectedIndex = SchedulerDateTimeHelper.GetWeekOfMonth(appStartTime.Date) - 1;
                    if (monthWeekOnYearComboBox != null) monthWeekOnYearComboBox.SelectedIndex = (int)appStartTime.DayOfWeek;
                    break;
            }
        }

        /// <summary>
        /// Index 0 hides both end inputs. Index 1 shows the end-date layout, and index 2 shows the
        /// numeric-entry layout. Nothing is changed unless the combo box and both layouts exist.
        /// </summary>
        private void EndRecurrenceRangeComboBox_SelectionChanged(object sender,
            Inputs.SelectionChangedEventArgs e)
        {
            if (endRecurrenceRangeComboBox != null && endRecurrenceDateLayout != null && endRecurrenceNumericEntryLayout != null)
            {
                switch (endRecurrenceRangeComboBox.SelectedIndex)
                {
                    case 0:
                        endRecurrenceDateLayout.IsVisible = false;
                        endRecurrenceNumericEntryLayout.IsVisible = false;
                        break;
                    case 1:
                        endRecurrenceDateLayout.IsVisible = true;
                        endRecurrenceNumericEntryLayout.IsVisible = false;
                        break;
                    case 2:
                        endRecurrenceDateLayout.IsVisible = false;
                        endRecurrenceNumericEntryLayout.IsVisible = true;
                        break;
                }
            }
        }

        private void EndRecurrenceDatePicker_SelectionChanged(object sender,
            Calendar.CalendarSelectionChangedEventArgs e)
        {
            if (endRecurrenceDatePicker != null)
            {
                endRecurrenceDatePicker.IsOpen = false;
            }

            if (e.NewValue != null && e.NewValue is DateTime)
            {
                var selectedDate = (DateTime)e.NewValue;
                if (dayUntilDateEntry != null)
                {
                    // In the custom format "M/d/yyyy", each '/' is replaced by the current
                    // culture's date separator. Month and day have no leading zero, so the ninth
                    // of April gives "4/9/2024"-style text with the current year.
                    dayUntilDateEntry.Text = selectedDate.ToString("M/d/yyyy");
                }
            }

            // Keeps the recurrence end date from falling before the appointment's end date. A date
            // picked earlier than the end date is replaced by it, and the picker's display date is
            // moved to match.
            if (endRecurrenceDatePicker != null && endRecurrenceDatePicker.SelectedDate != null && endDatePickerCalendar != null && endDatePickerCalendar.SelectedDate != null)
            {
                if (endRecurrenceDatePicker.SelectedDate < endDatePickerCalendar.SelectedDate)
                {
                    endRecurrenceDatePicker.DisplayDate = endDatePickerCalendar.DisplayDate;
                    endRecurrenceDatePicker.SelectedDate = endDatePickerCalendar.SelectedDate;
                }
            }
        }

        private void EndDatePickerCalendar_SelectionChanged(object sender,
            Calendar.CalendarSelectionChangedEventArgs e)
        {
            if (endDatePickerCalendar != null)
            {
                endDatePickerCalendar.IsOpen = false;
            }

            if (e.NewValue != null && e.NewValue is DateTime)
            {
                var selectedDate = (DateTime)e.NewValue;
                if (endDateEntry != null)
                {
                    endDateEntry.Text = selectedDate.ToString("M/d/yyyy");
                }
            }

            // When no recurrence end date is set yet, it takes the new end date. When it is set
            // but now earlier than the end date, it is moved forward. A later recurrence end is
            // left as it is.
            if (endDatePickerCalendar != null && endRecurrenceDatePicker != null)
            {
                if (endRecurrenceDatePicker.SelectedDate == null)
                {
                    endRecurrenceDatePicker.DisplayDate = endDatePickerCalendar.DisplayDate;
                    endRecurrenceDatePicker.SelectedDate = endDatePickerCalendar.SelectedDate;
                }
                else if (endRecurrenceDatePicker.SelectedDate != null && endDatePickerCalendar.SelectedDate != null && endRecurrenceDatePicker.SelectedDate < endDatePickerCalendar.SelectedDate)
                {
                    endRecurrenceDatePicker.DisplayDate = endDatePickerCalendar.DisplayDate;
                    endRecurrenceDatePicker.SelectedDate = endDatePickerCalendar.SelectedDate;
                }
            }
        }

        private void EndTimePicker_SelectionChanged(object sender, Picker.TimePickerSelectionChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                // The "hh\:mm" format prints the TimeSpan's hours component and minutes, each as
                // two digits. A value of 9 hours 5 minutes becomes "09:05".
                var selectedTime = (TimeSpan)e.NewValue;
                if (endTimeEntry != null)
                {
                    endTimeEntry.Text = selectedTime.ToString(@"hh\:mm");
                }
            }
        }

        private void StartTimePicker_SelectionChanged(object sender, Picker.TimePickerSelectionChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                var selectedTime = (TimeSpan)e.NewValue;
                if (startTimeEntry != null)
                {
                    startTimeEntry.Text = selectedTime.ToString(@"hh\:mm");
                }
            }
        }

        private void StartDatePickerCalendar_SelectionChanged(object sender, Calendar.CalendarSelectionChangedEventArgs e)
        {
            if (startDatePickerCalendar != null)
            {
                startDatePickerCalendar.IsOpen = false;
            }

            if (e.NewValue != null && e.NewValue is DateTime)
            {
                var selectedDate = (DateTime)e.NewValue;
                if (startDateEntry != null)
                {
                    startDateEntry.Text = selectedDate.ToString("M/d/yyyy");
                }
            }
        }

        private void StartTimeZoneComboBox_SelectionChanged(object sender, Inputs.SelectionChangedEventArgs e)
        {
            if (endTimeZoneComboBox != null && startTimeZoneComboBox != null)
            {
                // Copies the start zone by index, so the end-zone list must hold the same zones in
                // the same order.
                endTimeZoneComboBox.SelectedIndex = startTimeZoneComboBox.SelectedIndex;
            }
        }

        private void TimeZoneCheckBox_StateChanged(object sender, Buttons.StateChangedEventArgs e)
        {
            if (startTimeZoneStackLayout != null && endTimeZoneStackLayout != null && timeZoneCheckBox != null)
            {
                // A null IsChecked counts as unchecked. The zone rows show only while the check
                // box itself is visible and checked.
                var isVisible = timeZoneCheckBox.IsVisible && timeZoneCheckBox.IsChecked.GetValueOrDefault();
                startTimeZoneStackLayout.IsVisible = isVisible;
                endTimeZoneStackLayout.IsVisible = isVisible;
            }
        }

        private void AllDayCheckBox_StateChanged(object sender, Buttons.StateChangedEventArgs e)
        {
            if (allDayCheckBox != null && scheduler != null)
            {
                // In Month, TimelineMonth and Agenda views, an end time whose hour is 0 is pushed
                // forward by the day-view time interval. This runs on both checking and
                // unchecking. With a 30-minute interval, 00:00 becomes 00:30, and 00:45 becomes
                // 01:15.
                if ((scheduler.View == SchedulerView.Month || scheduler.View == SchedulerView.TimelineMonth ||
                     scheduler.View == SchedulerView.Agenda) && endTimePicker != null && endTimePicker.SelectedTime != null &&
                    endTimePicker.SelectedTime.Value.Hours == 0)
                {
                    var timeInterval = SchedulerViewHelper.GetDayViewSettingsBase(scheduler).TimeInterval;
                    endTimePicker.SelectedTime = endTimePicker.SelectedTime.Value.Add(timeInterval);
                }
            }

            if (startTimeStackLayout != null && endTimeStackLayout != null && timeZoneCheckBox != null && startTimeZoneStackLayout != null && endTimeZoneStackLayout != null)
            {
                if (e.IsChecked.HasValue)
                {
                    // All-day appointments hide the time rows and the time-zone check box.
                    startTimeStackLayout.IsVisible = !(bool)e.IsChecked;
                    endTimeStackLayout.IsVisible = !(bool)e.IsChecked;
                    timeZoneCheckBox.IsVisible = !(bool)e.IsChecked;
                    // The zone rows are recomputed by the same rule as
                    // TimeZoneCheckBox_StateChanged, so hiding the check box also hides them.
                    var isVisible = timeZoneCheckBox.IsVisible && timeZoneCheckBox.IsChecked.GetValueOrDefault();
                    startTimeZoneStackLayout.IsVisible = isVisible;
                    endTimeZoneStackLayout.IsVisible = isVisible;
                }
            }
        }

        /// <summary>
        /// Removes the handlers hooked to the popup, buttons, pickers, check boxes and combo boxes,
        /// skipping any control that is null. A new delegate instance still removes the earlier
        /// subscription, because delegate equality compares target and method.
        /// </summary>
        private void UnwireEvents()
        {
            if (popup != null)
            {
                popup.Closing -= new EventHandler<CancelEventArgs>(Popup_Closing);
                popup.Opening -= new EventHandler<CancelEventArgs>(Popup_Opening);
                popup.Closed -= new EventHandler(Popup_Closed);
            }

            if (tapGestureRecognizer != null)
            {
                tapGestureRecognizer.Tapped -= new EventHandler<Microsoft.Maui.Controls.TappedEventArgs>(TapGestureRecognizer_Tapped);
            }

            if (saveButton != null)
            {
                saveButton.Clicked -= new EventHandler<EventArgs>(Button_Clicked);
            }

            if (closeButton != null)
            {
                closeButton.Clicked -= new EventHandler<EventArgs>(Button_Clicked);
            }

            if (startDatePickerCalendar != null)
            {
                startDatePickerCalendar.SelectionChanged -= StartDatePickerCalendar_SelectionChanged;
            }

            if (startTimePicker != null)
            {
                startTimePicker.SelectionChanged -= StartTimePicker_SelectionChanged;
            }

            if (endDatePickerCalendar != null)
            {
                endDatePickerCalendar.SelectionChanged -= EndDatePickerCalendar_SelectionChanged;
            }

            if (endTimePicker != null)
            {
                endTimePicker.SelectionChanged -= EndTimePicker_SelectionChanged;
            }

            if (endRecurrenceDatePicker != null)
            {
                endRecurrenceDatePicker.SelectionChanged -= EndRecurrenceDatePicker_SelectionChanged;
            }

            if (allDayCheckBox != null)
            {
                allDayCheckBox.StateChanged -= AllDayCheckBox_StateChanged;
            }

            if (timeZoneCheckBox != null)
            {
                timeZoneCheckBox.StateChanged -= TimeZoneCheckBox_StateChanged;
            }

            if (startTimeZoneComboBox != null)
            {
                startTimeZoneComboBox.SelectionChanged -= StartTimeZoneComboBox_SelectionChanged;
            }

            if (recurrenceTypesComboBox != null)
            {
                recurrenceTypesComboBox.SelectionChanged -= RecurrenceTypesComboBox_SelectionChanged;
            }

            if (weekDaysComboBox != null)
            {
                weekDaysComboBox.SelectionChanged -= WeekDaysComboBox_SelectionChanged;
            }

            if (endRecurrenceRangeComboBox != null)
            {
                endRecurrenceRangeComboBox.SelectionChanged -= EndRecurrenceRangeComboBox_SelectionChanged;
            }

            if (scheduler != null && resourceComboBox != null)
                resourceComboBox.SelectionChanged -= ResourceComboBox_SelectionChanged;
        }

        /// <summary>
        /// Stops the resource selection from becoming empty. When it is cleared, selectedResource
        /// is added back, and a list is created first if SelectedItems is null. If selectedResource
        /// is null, the empty selection stays.
        /// </summary>
        private void ResourceComboBox_SelectionChanged(object sender, Inputs.SelectionChangedEventArgs e)
        {
            if (resourceComboBox != null)
            {
                if (resourceComboBox.SelectedItems == null || resourceComboBox.SelectedItems.Count == 0)
                {
                    if (selectedResource != null)
                    {
                        if (resourceComboBox.SelectedItems == null)
                            resourceComboBox.SelectedItems = new List<SchedulerResource>();
                        resourceComboBox.SelectedItems.Add(selectedResource);
                    }
                }
            }
        }

        private void WeekDaysComboBox_SelectionChanged(object sender,
            Inputs.SelectionChangedEventArgs e)
        {
            if (weekDaysComboBox != null)
            {
                // Stops the weekly day selection from becoming empty. If the only ticked day, say
                // Monday, is unticked, the last removed item is added back. This leaves Monday
                // selected.
                if (weekDaysComboBox.SelectedItems == null || weekDaysComboBox.SelectedItems.Count == 0)
                {
                    if (e.RemovedItems != null && e.RemovedItems.Count > 0)
                    {
                        if (weekDaysComboBox.SelectedItems == null)
                            weekDaysComboBox.SelectedItems = new List<string>();
                        weekDaysComboBox.SelectedItems.Add(e.RemovedItems.Last().ToString() ?? string.Empty);
                    }
                }
            }
        }

        private void Popup_Closing(object sender, CancelEventArgs e)
        {
            // The flag cancels a single close and is then reset, so the next close goes through
            // unless it is set again. The open drop-downs are closed either way.
            e.Cancel = isCloseEventCancelled;
            isCloseEventCancelled = false;
            if (weekDaysComboBox != null)
                weekDaysComboBox.IsDropDownOpen = false;
            if (resourceComboBox != null)
                resourceComboBox.IsDropDownOpen = false;
        }

        /// <summary>
        /// Rounds the value, clamps it at zero, and reads index as a unit: 0 minutes, 1 hours, 2
        /// days, 3 weeks. Any other index falls back to minutes.
        /// </summary>
        internal static TimeSpan GetTimeSpanFromUnit(double value, int index)
        {
            // Math.Round uses banker's rounding, so 2.5 gives 2 and 3.5 gives 4. For example, 1.6
            // with index 3 gives 2 weeks, or 14 days, and -3 gives zero.
            var num = Math.Max(0, Math.Round(value));
            TimeSpan result;
            switch (index)
            {
                case 0:
                    result = TimeSpan.FromMinutes(num);
                    break;
                case 1:
                    result = TimeSpan.FromHours(num);
                    break;
                case 2:
                    result = TimeSpan.FromDays(num);
                    break;
                case 3:
                    result = TimeSpan.FromDays(num * 7);
                    break;
                default:
                    result = TimeSpan.FromMinutes(num);
                    break;
            }

            return result;
        }
    }
}
