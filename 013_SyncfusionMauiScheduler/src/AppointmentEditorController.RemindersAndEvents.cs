/*
 * Handles part of the scheduler's appointment editor popup: it picks the time zone shown in the
 * start and end time zone boxes, builds the row that edits one reminder, adds and removes
 * reminders up to five, checks that the chosen end is not before the start, rebuilds a series
 * parent from a custom data object, raises the editor opening and closing events, and subscribes
 * the popup's controls to their handlers. Reminder rows write changes straight into their bound
 * SchedulerReminder, while the add and remove handlers change the list's ItemsSource and then
 * refresh the add button. WireEvents skips any control that is still null, so it only hooks up
 * controls created before it runs.
 */
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Popup;

namespace Syncfusion.Maui.Scheduler
{
    internal partial class AppointmentEditorController : IDisposable
    {
        /// <summary>
        /// Selects the same entry in both time zone combo boxes. The scheduler's zone is preferred
        /// and the device's local zone is the fallback. Nothing happens unless the scheduler and
        /// both combo boxes exist.
        /// </summary>
        private void UpdateTimeZone()
        {
            if (scheduler != null && startTimeZoneComboBox != null && endTimeZoneComboBox != null)
            {
                var timeZones = AppointmentsViewHelper.GetTimeZoneList();
                var schedulerTZ = scheduler.TimeZone;
                var localTZ = TimeZoneInfo.Local;

                // The scheduler's zone is its own entry of the list (keyed by display name), else the
                // first of the same standard name, which zones of other rules share (Sydney's is
                // Brisbane's). The Key of the match is the text shown in the combo box. When nothing
                // matches, Key is null.
                var timeZone = timeZones.ContainsKey(schedulerTZ.DisplayName) ? schedulerTZ.DisplayName : timeZones.FirstOrDefault(x => x.Value.StandardName == schedulerTZ.StandardName).Key;

                // Fallback entry for the device zone, matched on either standard name or display
                // name. If no entry matches, Key is null and both boxes get a null selection.
                var deviceTZ = timeZones.FirstOrDefault(x => x.Value.StandardName == localTZ.StandardName ||
                             x.Value.DisplayName == localTZ.DisplayName).Key;

                // IsNullOrEmpty also covers the null Key that FirstOrDefault gives when no entry
                // matched the scheduler's zone.
                if (string.IsNullOrEmpty(timeZone))
                {
                    startTimeZoneComboBox.SelectedItem = deviceTZ;
                    endTimeZoneComboBox.SelectedItem = deviceTZ;
                }
                else
                {
                    startTimeZoneComboBox.SelectedItem = timeZone;
                    endTimeZoneComboBox.SelectedItem = timeZone;
                }
            }
        }

        /// <summary>
        /// Builds the template for one reminder row with three columns: the count entry, the unit
        /// combo box and a round remove button in the auto-width column. Each row reads its
        /// SchedulerReminder when the binding context changes. It writes the reminder back whenever
        /// the count or the unit changes.
        /// </summary>
        private DataTemplate AddReminderTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid grid = new Grid()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = GridLength.Star },
                        new ColumnDefinition {Width = GridLength.Star },
                        new ColumnDefinition {Width = GridLength.Auto },
                    }
                };

                // Minimum 0 and the "0" format keep the count a whole number of at least zero.
                // Value is nullable, so the handlers below treat null as 0.
                var numericEntry = new SfNumericEntry()
                {
                    FontSize = 16,
                    Minimum = 0,
                    Value = 0,
                    Padding = new Thickness(16, 0, 0, 0),
                    CustomFormat = "0",
                    ShowClearButton = false,
                    UpDownPlacementMode = NumericEntryUpDownPlacementMode.Inline,
                };
                SfTextInputLayout timeValueTextBoxLayout = new SfTextInputLayout()
                {
                    HeightRequest = 40,
                    ShowHint = false,
                    InputViewPadding = 0,
                    ReserveSpaceForAssistiveLabels = false,
                    Content = numericEntry,
                };
                grid.Children.Add(timeValueTextBoxLayout);

                // The selected index is the unit passed to GetTimeSpanFromUnit. The binding
                // handler below sets index 0 for minutes, 1 for hours, 2 for days and 3 for weeks,
                // so the order of ReminderTimeIntervalList has to agree with that.
                var content = new SfComboBox()
                {
                    FontSize = 16,
                    DropDownItemFontSize = 16,
                    Padding = new Thickness(10, 0, 0, 0),
                    HeightRequest = 40,
                    MaxDropDownHeight = 200,
                    SelectedIndex = 0,
                    ItemsSource = AppointmentsViewHelper.ReminderTimeIntervalList(),
                    IsClearButtonVisible = false,
                };

                content.SelectedDropDownItemTextStyle.FontSize = 16;
                // The left margin separates the unit box from the count box in the first column.
                SfTextInputLayout reminderIntervalTextBoxLayout = new SfTextInputLayout()
                {
                    HeightRequest = 40,
                    ShowHint = false,
                    InputViewPadding = 0,
                    ReserveSpaceForAssistiveLabels = false,
                    Margin = new Thickness(16, 0, 0, 0),
                    Content = content,
                };
                grid.Children.Add(reminderIntervalTextBoxLayout);
                Grid.SetColumn(reminderIntervalTextBoxLayout, 1);

                // Width, height and a corner radius of 20 make the remove button a 40 by 40
                // circle.
                Border closeButton = new Border
                {
                    WidthRequest = 40,
                    HeightRequest = 40,
                    Margin = new Thickness(12, 0, 0, 0),
                    StrokeThickness = 0,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
                    {
                        CornerRadius = new CornerRadius(20),
                    },
                };

                var tapGestureRecognizer = new TapGestureRecognizer();
                var effectView = new SfEffectsViewAdv();
                effectView.GestureRecognizers.Add(tapGestureRecognizer);
                var label = new Label()
                {
                    Text = "\uE70B",
                    FontSize = 18,
                    FontFamily = "MauiMaterialAssets",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                };
                effectView.Content = label;
                closeButton.Content = effectView;
                // The command is typed on SchedulerReminder, so OnRemoveReminderClick gets the
                // reminder that the CommandParameter binding below supplies.
                tapGestureRecognizer.Command = new Command<SchedulerReminder>(OnRemoveReminderClick);
                // The icon colour is set once when the row is created. Without a scheduler it
                // keeps the label's default colour.
                if (scheduler != null)
                {
                    label.TextColor = scheduler.AppointmentEditorReminderIconColor;
                }

                // The identity binding makes the command parameter the binding context itself,
                // which is the row's reminder that the gesture inherits through the grid.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, static (SchedulerReminder reminder) => reminder);
                Grid.SetColumn(closeButton, 2);
                grid.Children.Add(closeButton);

                // Splits TimeBeforeStart into the largest unit that still shows its non-zero
                // minutes or hours. 90 minutes has Minutes 30, so it becomes 90 in minutes. 26
                // hours has Hours 2, so it becomes 26 in hours. 14 days is a multiple of 7, so it
                // becomes 2 in weeks. 10 days becomes 10 in days. A zero span becomes 0 in
                // minutes.
                grid.BindingContextChanged += (s, e) =>
                {
                    if (grid.BindingContext is SchedulerReminder reminder)
                    {
                        TimeSpan timeSpan = reminder.TimeBeforeStart;
                        int timeValue = 0, unit = 0;
                        if(timeSpan.Minutes != 0 || timeSpan == default)
                        {
                            timeValue = (int)timeSpan.TotalMinutes;
                            unit = 0;
                        }
                        else if(timeSpan.Hours != 0)
                        {
                            timeValue = (int)timeSpan.TotalHours;
                            unit = 1;
                        }
                        else if(timeSpan.TotalDays >= 7 && ((int)timeSpan.TotalDays % 7) == 0)
                        {
                            timeValue = (int)timeSpan.TotalDays / 7;
                            unit = 3;
                        }
                        else
                        {
                            timeValue = (int)timeSpan.TotalDays;
                            unit = 2;
                        }
                        // Setting these values can raise the ValueChanged and SelectionChanged
                        // handlers below. Both of them compare before writing back to the
                        // reminder.
                        numericEntry.Value = timeValue;
                        content.SelectedIndex = unit;
                    }
                };
                // Rebuilds the span from the current count and unit. The comparison skips the
                // assignment when the reminder already holds that span.
                numericEntry.ValueChanged += (s, e) =>
                {
                    if (grid.BindingContext is SchedulerReminder reminder)
                    {
                        int selectedIndex = content.SelectedIndex;
                        TimeSpan timeBeforeStart = GetTimeSpanFromUnit(numericEntry.Value ?? 0, selectedIndex);
                        if (reminder.TimeBeforeStart != timeBeforeStart)
                        {
                            reminder.TimeBeforeStart = timeBeforeStart;
                        }
                    }
                };
                // Does the same as the value handler, so changing only the unit also updates the
                // reminder. For example, 2 in days becomes 2 in weeks.
                content.SelectionChanged += (s, e) =>
                {
                    if (grid.BindingContext is SchedulerReminder reminder)
                    {
                        int selectedIndex = content.SelectedIndex;
                        TimeSpan timeBeforeStart = GetTimeSpanFromUnit(numericEntry.Value ?? 0, selectedIndex);
                        if (reminder.TimeBeforeStart != timeBeforeStart)
                        {
                            reminder.TimeBeforeStart = timeBeforeStart;
                        }
                    }
                };
                return grid;
            });
        }

        /// <summary>
        /// Adds a blank reminder. If the list has no ItemsSource, it first creates an
        /// ObservableCollection. If the list already holds five reminders, it adds nothing.
        /// ItemsSource is assigned again so a newly created collection gets attached; for an
        /// existing one it is the same reference.
        /// </summary>
        private void OnAddReminderClick()
        {
            if (reminderList != null)
            {
                var collection = reminderList?.ItemsSource as System.Collections.IList;
                if (collection == null)
                {
                    collection = new System.Collections.ObjectModel.ObservableCollection<SchedulerReminder>();
                }
                else
                {
                    // Five is the same cap that UpdateAddReminderButtonState uses to disable the
                    // add button, so the button and this guard agree.
                    if (collection.Count == 5)
                    {
                        return;
                    }
                }
                collection.Add(new SchedulerReminder());
                reminderList.ItemsSource = collection as System.Collections.IEnumerable;
                UpdateAddReminderButtonState(collection.Count);
            }
        }

        /// <summary>
        /// Shows the reminder list only when it holds at least one reminder. It enables the add
        /// button below five. The text and border colours are then taken from the scheduler's
        /// enabled or disabled reminder colours. If any of the three views is missing, nothing
        /// changes.
        /// </summary>
        private void UpdateAddReminderButtonState(int reminderCount)
        {
            if (reminderListStackLayout == null || addReminderBorder == null || addReminderLabel == null)
            {
                return;
            }

            reminderListStackLayout.IsVisible = reminderCount > 0;

            addReminderBorder.IsEnabled = reminderCount < 5;
            if (scheduler != null)
            {
                addReminderLabel.TextColor = addReminderBorder.IsEnabled ? scheduler.AppointmentEditorReminderTextColor :
                                                                           scheduler.AppointmentEditorReminderDisabledColor;
                addReminderBorder.Stroke = addReminderBorder.IsEnabled ? scheduler.AppointmentEditorReminderBorderColor :
                                                                         scheduler.AppointmentEditorReminderDisabledColor;
            }
        }

        /// <summary>
        /// Removes the tapped reminder from the bound list and then refreshes the add button.
        /// Removing the last one hides the list and re-enables adding. IList.Remove does nothing
        /// when the reminder is not in the list.
        /// </summary>
        private void OnRemoveReminderClick(SchedulerReminder reminder)
        {
            var collection = reminderList?.ItemsSource as System.Collections.IList;
            if (collection != null && collection.Count > 0)
            {
                collection.Remove(reminder);
                UpdateAddReminderButtonState(collection.Count);
            }
        }

        /// <summary>
        /// Applies one padding to all four recurrence numeric entries. Any entry that has not been
        /// created is skipped.
        /// </summary>
        private void UpdateNumericEntryPadding(Thickness padding)
        {
            if (everyIntervalGapNumericEntry != null)
            {
                everyIntervalGapNumericEntry.Padding = padding;
            }

            if (endRecurrenceNumericEntry != null)
            {
                endRecurrenceNumericEntry.Padding = padding;
            }

            if (everyDayOfMonthNumericEntry != null)
            {
                everyDayOfMonthNumericEntry.Padding = padding;
            }

            if (everyMonthDayOnYearNumericEntry != null)
            {
                everyMonthDayOnYearNumericEntry.Padding = padding;
            }
        }

        /// <summary>
        /// This method validates whether the date value selected in the appointment editor is valid or not.
        /// </summary>
        /// <returns>Returns true if the range is valid; otherwise, false.</returns>
        private bool IsValidAppointmentRange()
        {
            // Any missing picker makes the range invalid.
            if (startDatePickerCalendar == null || endDatePickerCalendar == null || startTimePicker == null || endTimePicker == null)
            {
                return false;
            }

            // A picker with nothing selected also counts as invalid.
            if (!startDatePickerCalendar.SelectedDate.HasValue || !endDatePickerCalendar.SelectedDate.HasValue ||
                !startTimePicker.SelectedTime.HasValue || !endTimePicker.SelectedTime.HasValue)
            {
                return false;
            }

            // Date drops any time part of the calendar's value, so the time picker alone supplies
            // the time of day.
            var startDateTime = startDatePickerCalendar.SelectedDate.Value.Date + startTimePicker.SelectedTime.Value;

            // An end equal to the start is valid. For example, 10:00 to 10:00 on the same day
            // returns true, while 09:00 on that day as the end returns false.
            return endDatePickerCalendar.SelectedDate.Value.Date + endTimePicker.SelectedTime.Value < startDateTime ? false : true;
        }

        /// <summary>
        /// Finds the series parent for the appointment being edited, but only in Series edit mode.
        /// A changed occurrence looks up its parent by RecurrenceId, and anything else by its own
        /// Id. It returns null when the mode differs, when a field is unset or when no parent is
        /// found.
        /// </summary>
        private SchedulerAppointment GetRecurrenceParentAppointment()
        {
            SchedulerAppointment? parentAppointment = null;

            if (scheduler != null && editingAppointment != null && recurrenceEditMode == RecurringAppointmentEditMode.Series)
            {
                var baseAppointment = AppointmentHelper.GetParentAppointment(editingAppointment.Type == SchedulerAppointmentType.ChangedOccurrence
                                                            ? editingAppointment.RecurrenceId : editingAppointment.Id, scheduler.GetAppointments());

                if (baseAppointment != null)
                {
                    // A parent that is already a SchedulerAppointment is returned as is. Otherwise
                    // it is a custom data object, and a new appointment is filled from it.
                    if (baseAppointment is SchedulerAppointment schedulerAppointment)
                    {
                        parentAppointment = schedulerAppointment;
                    }
                    else
                    {
                        parentAppointment = new SchedulerAppointment();
                        // Copies each cached mapped property from the custom object to the new
                        // appointment. A property with no AppointmentInfo is skipped. A null
                        // ObjectInfo makes the value null, and that null is still assigned.
                        if (scheduler.PropertyInfoCache != null && scheduler.PropertyInfoCache.Count > 0)
                        {
                            foreach (var item in scheduler.PropertyInfoCache)
                            {
                                var property = item.Value;
                                var value = property.ObjectInfo?.GetValue(baseAppointment);
                                if (property.AppointmentInfo != null)
                                {
                                    // A Reminders value that is an IList goes to the
                                    // ReminderManager to build the appointment's reminders instead
                                    // of being assigned directly. If the manager is null, the
                                    // reminders are skipped but the loop still continues. A
                                    // non-list value falls through to plain assignment.
                                    if (item.Key == "Reminders")
                                    {
                                        if (value is System.Collections.IList reminderList)
                                        {
                                            scheduler.ReminderManager?.GenerateReminders(reminderList, parentAppointment);
                                            continue;
                                        }
                                    }

                                    property.AppointmentInfo.SetValue(parentAppointment, value);
                                }
                            }
                        }

                        // DataItem keeps the link from the built appointment back to the custom
                        // object it was copied from.
                        parentAppointment.DataItem = baseAppointment;
                    }
                }
            }

            return parentAppointment;
        }

        /// <summary>
        /// Raises the opening event only when the scheduler allows it. Cancel is passed back to the
        /// caller. Without a scheduler, or when the event is not raised, the out flag stays false.
        /// </summary>
        private void RaiseAppointmentEditorOpeningEvent(SchedulerAppointment appointment, DateTime dateTime, RecurringAppointmentEditMode? editMode, SchedulerResource selectedResource, out bool isEventCancelled)
        {
            isEventCancelled = false;
            if (scheduler == null)
            {
                return;
            }

            if (scheduler.CanRaiseAppointmentEditorOpeningEvent())
            {
                var eventArgs = new AppointmentEditorOpeningEventArgs()
                {
                    Appointment = appointment,
                    DateTime = dateTime,
                    RecurringAppointmentEditMode = editMode,
                    Resource = selectedResource,
                };
                scheduler.RaiseAppointmentEditorOpeningEvent(eventArgs);
                isEventCancelled = eventArgs.Cancel;
            }
        }

        /// <summary>
        /// Raises the closing event with the appointment and the action. Handled and Cancel are
        /// passed back, and both are false when the event is not raised.
        /// </summary>
        private void RaiseAppointmentEditorClosingEvent(SchedulerAppointment appointment, AppointmentEditorAction action, out bool handled, out bool isEventCancelled)
        {
            handled = false;
            isEventCancelled = false;

            if (scheduler == null)
            {
                return;
            }

            if (scheduler.CanRaiseAppointmentEditorClosingEvent())
            {
                var eventArgs = new AppointmentEditorClosingEventArgs()
                {
                    Appointment = appointment,
                    Action = action,
                };

                // Selected resources are attached only while the resource row is visible and a
                // selection resolves to resource ids.
                if (resourceStackLayout != null && resourceStackLayout.IsVisible && resourceComboBox != null)
                {
                    var resources = AppointmentsViewHelper.GetSelectedResourceIds(resourceComboBox.SelectedItems);
                    if (resources != null)
                    {
                        eventArgs.Resources = GetSelectedResourceCollection(resources);
                    }
                }

                scheduler.RaiseAppointmentEditorClosingEvent(eventArgs);
                isEventCancelled = eventArgs.Cancel;
                // Cancel is also kept in isCloseEventCancelled, so other members can read the
                // result after this call returns.
                isCloseEventCancelled = eventArgs.Cancel;
                handled = eventArgs.Handled;
            }
        }

        /// <summary>
        /// Subscribes the popup, buttons, pickers, check boxes and combo boxes to their handlers.
        /// Save and close share Button_Clicked, and the effect views share
        /// TapGestureRecognizer_Tapped. Both handlers tell controls apart by sender.
        /// </summary>
        private void WireEvents()
        {
            if (popup != null)
            {
                popup.Closing += Popup_Closing;
                popup.Opening += Popup_Opening;
                popup.Closed += Popup_Closed;
            }

            if (tapGestureRecognizer != null)
            {
                tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            }

            if (saveButton != null)
            {
                saveButton.Clicked += Button_Clicked;
            }

            if (closeButton != null)
            {
                closeButton.Clicked += Button_Clicked;
            }

            if (startDatePickerCalendar != null)
            {
                startDatePickerCalendar.SelectionChanged += StartDatePickerCalendar_SelectionChanged;
            }

            if (startTimePicker != null)
            {
                startTimePicker.SelectionChanged += StartTimePicker_SelectionChanged;
            }

            if (endDatePickerCalendar != null)
            {
                endDatePickerCalendar.SelectionChanged += EndDatePickerCalendar_SelectionChanged;
            }

            if (endTimePicker != null)
            {
                endTimePicker.SelectionChanged += EndTimePicker_SelectionChanged;
            }

            if (endRecurrenceDatePicker != null)
            {
                endRecurrenceDatePicker.SelectionChanged += EndRecurrenceDatePicker_SelectionChanged;
            }

            if (allDayCheckBox != null)
            {
                allDayCheckBox.StateChanged += AllDayCheckBox_StateChanged;
            }

            if (timeZoneCheckBox != null)
            {
                timeZoneCheckBox.StateChanged += TimeZoneCheckBox_StateChanged;
            }

            if (startTimeZoneComboBox != null)
            {
                startTimeZoneComboBox.SelectionChanged += StartTimeZoneComboBox_SelectionChanged;
            }

            if (recurrenceTypesComboBox != null)
            {
                recurrenceTypesComboBox.SelectionChanged += RecurrenceTypesComboBox_SelectionChanged;
            }

            if (weekDaysComboBox != null)
            {
                weekDaysComboBox.SelectionChanged += WeekDaysComboBox_SelectionChanged;
            }

            if (endRecurrenceRangeComboBox != null)
            {
                endRecurrenceRangeComboBox.SelectionChanged += EndRecurrenceRangeComboBox_SelectionChanged;
            }

            // The resource combo box is subscribed only when the scheduler exists.
            if (scheduler != null)
            {
                if (resourceComboBox != null)
                {
                    resourceComboBox.SelectionChanged += ResourceComboBox_SelectionChanged;
                }
            }
        }
        /// <summary>
        /// Scrolls the editor back to the top without animation each time the popup opens. The
        /// returned task is not awaited.
        /// </summary>
        private void Popup_Opening(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            if (scrollView != null)
            {
                scrollView.ScrollToAsync(0, 0, false);
            }
        }
        /// <summary>
        /// Routes by sender: save accepts the editor and close cancels it.
        /// </summary>
        private void Button_Clicked(object? sender, EventArgs e)
        {
            if (sender == saveButton)
            {
                this.OnPopupAccepted();
            }
            else if (sender == closeButton)
            {
                this.OnPopupCanceled();
            }
        }

        /// <summary>
        /// Resets the editor after the popup has fully closed.
        /// </summary>
        private void Popup_Closed(object? sender, EventArgs e)
        {
            ResetAppEditor();
        }

        /// <summary>
        /// Picks the action by comparing the sender with each stored effect view. Date and time
        /// views open their picker. The other views add a reminder, edit, delete or close the edit
        /// dialog.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object? sender, Microsoft.Maui.Controls.TappedEventArgs e)
        {
            if (sender == startDateEffectView)
            {
                if (startDatePickerCalendar != null)
                {
                    startDatePickerCalendar.IsOpen = true;
                }
            }
            else if (sender == startDateTimeEffectView)
            {
                if (startTimePicker != null)
                {
                    startTimePicker.IsOpen = true;
                }
            }
            else if (sender == endDateEffectView)
            {
                if (endDatePickerCalendar != null)
                {
                    endDatePickerCalendar.IsOpen = true;
                }
            }
            else if (sender == endDateTimeEffectView)
            {
                if (endTimePicker != null)
                {
                    endTimePicker.IsOpen = true;
                }
            }
            else if (sender == endRecurrenceDateEffectView)
            {
                if (endRecurrenceDatePicker != null)
                {
                    endRecurrenceDatePicker.IsOpen = true;
                }
            }
            else if (sender == addReminderEffectView)
            {
                OnAddReminderClick();
            }
            else if (sender == editIconEffectView)
            {
                EditAppointment();
            }
            else if (sender == deleteIconEffectView)
            {
                DeleteAppointment(null);
            }
            else if (sender == closeIconEffectView)
            {
                if (editDialogPopup != null)
                {
                    editDialogPopup.IsOpen = false;
                }

                if (editingAppointment != null)
                {
                    editingAppointment = null;
                }

                if (recurrenceEditMode != null)
                {
                    recurrenceEditMode = null;
                }
            }
        }
    }
}
