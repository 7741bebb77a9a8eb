using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Scheduler;
using System;
#if MACCATALYST || __IOS__
using UIKit;
#endif

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Represents a controller class for appointment editor shown while adding or editing
    /// the appointment in scheduler.
    /// </summary>
    internal partial class AppointmentEditorController : IDisposable
    {
        /// <summary>
        /// Adds an appointment with specific start date, allDay, and associated resource values and opens the appointment editor view.
        /// </summary>
        internal void AddAppointment(DateTime startDate, bool isAllDay, SchedulerResource selectedResource)
        {
            if (scheduler == null)
                return;

            if(!scheduler.AppointmentEditorMode.HasFlag(AppointmentEditorMode.Add))
            {
                return;
            }
            DateTime endDate;

            if (scheduler.View == SchedulerView.Month || scheduler.View == SchedulerView.TimelineMonth || scheduler.View == SchedulerView.Agenda)
                endDate = startDate;
            else
            {
                var view = SchedulerViewHelper.GetDayViewSettingsBase(scheduler);
                endDate = startDate.Add(view.TimeInterval);
            }

            var isCanceled = false;
            RaiseAppointmentEditorOpeningEvent(null, startDate, null, selectedResource, out isCanceled);

            if (isCanceled)
                return;

            this.appStartDate = startDate;
            this.appEndDate = endDate;
            this.appIsAllDay = isAllDay;
            this.selectedResource = selectedResource;

            if (editingAppointment == null)
            {
                SetNewAppointmentProperties(appStartDate, appEndDate, appIsAllDay);
            }

            if (popup != null)
            {
                popup.Show();
            }
        }

        /// <summary>
        /// Edits an appointment along with specific resource and opens the appointment editor view.
        /// </summary>
        internal void EditAppointment(object appointment, SchedulerResource schedulerResource)
        {
            if (scheduler == null || appointment == null || !(appointment is SchedulerAppointment) || !scheduler.AppointmentEditorMode.HasFlag(AppointmentEditorMode.Edit))
            {
                return;
            }
            var app = (SchedulerAppointment)appointment;
            this.selectedResource = schedulerResource;

            // If the appointment isn't a recurring appointment then open the editor
            if (app.Type == SchedulerAppointmentType.Normal)
            {
                editingAppointment = app;
                ShowAppointmentEditDialog(app);
            }
            else
            {
                RecurringAppointmentBeginningEditEventArgs args = new RecurringAppointmentBeginningEditEventArgs();
                args.EditMode = RecurringAppointmentEditMode.User;
                scheduler.RaiseRecurringAppointmentBeginningEditEvent(args);
                var editMode = args.EditMode;

                if (editMode == RecurringAppointmentEditMode.User)
                {
                    if (recurrenceEditPopup != null)
                    {
                        recurrenceEditPopup!.Show();
                        recurrenceEditPopup.AcceptCommand = new Microsoft.Maui.Controls.Command(() =>
                        {
                            ShowRecurrenceEditDialog(app, RecurringAppointmentEditMode.Occurrence);
                        });
                        recurrenceEditPopup!.DeclineCommand = new Microsoft.Maui.Controls.Command(() =>
                        {
                            ShowRecurrenceEditDialog(app, RecurringAppointmentEditMode.Series);
                        });
                    }
                }
                else
                {
                    ShowRecurrenceEditDialog(app, editMode);
                }
            }
        }

        /// <summary>
        /// Updates the appointment editor label color.
        /// </summary>
        internal void UpdateAppointmentEditorLabelTextColor()
        {
            if (scheduler == null) return;
            var labelTextColor = scheduler.AppointmentEditorLabelTextColor;

            if (titleLabel != null) titleLabel.TextColor = labelTextColor;
            if (locationLabel != null) locationLabel.TextColor = labelTextColor;
            if (startDateLabel != null) startDateLabel.TextColor = labelTextColor;
            if (endDateLabel != null) endDateLabel.TextColor = labelTextColor;
            if (startTimeZoneLabel != null) startTimeZoneLabel.TextColor = labelTextColor;
            if (endTimeZoneLabel != null) endTimeZoneLabel.TextColor = labelTextColor;
            if (repeatLabel != null) repeatLabel.TextColor = labelTextColor;
            if (repeatEveryLabel != null) repeatEveryLabel.TextColor = labelTextColor;
            if (recurrenceEndLabel != null) recurrenceEndLabel.TextColor = labelTextColor;
            if (weeklyRepeatOnLabel != null) weeklyRepeatOnLabel.TextColor = labelTextColor;
            if (monthlyRepeatOnLabel != null) monthlyRepeatOnLabel.TextColor = labelTextColor;
            if (yearlyRepeatOnLabel != null) yearlyRepeatOnLabel.TextColor = labelTextColor;
            if (resourceLabel != null) resourceLabel.TextColor = labelTextColor;
            if (notesLabel != null) notesLabel.TextColor = labelTextColor;
            if (subjectEntry != null) subjectEntry.PlaceholderColor = labelTextColor;
            if (locationEntry != null) locationEntry.PlaceholderColor = labelTextColor;
            if (startDateEntry != null) startDateEntry.PlaceholderColor = labelTextColor;
            if (startTimeEntry != null) startTimeEntry.PlaceholderColor = labelTextColor;
            if (endDateEntry != null) endDateEntry.PlaceholderColor = labelTextColor;
            if (endTimeEntry != null) endTimeEntry.PlaceholderColor = labelTextColor;
            if (dayUntilDateEntry != null) dayUntilDateEntry.PlaceholderColor = labelTextColor;
            if (notesEditor != null) notesEditor.PlaceholderColor = labelTextColor;
            if (appointmentSubjectPlaceholderLabel != null) appointmentSubjectPlaceholderLabel.TextColor = labelTextColor;
            if (startDateIconLabel != null) startDateIconLabel.TextColor = labelTextColor;
            if (startTimeIconLabel != null) startTimeIconLabel.TextColor = labelTextColor;
            if (endDateIconLabel != null) endDateIconLabel.TextColor = labelTextColor;
            if (endTimeIconLabel != null) endTimeIconLabel.TextColor = labelTextColor;
            if (endRecurrenceDateIconLabel != null) endRecurrenceDateIconLabel.TextColor = labelTextColor;
            if (editIconLabel != null) editIconLabel.TextColor = labelTextColor;
            if (deleteIconLabel != null) deleteIconLabel.TextColor = labelTextColor;
            if (closeIconLabel != null) closeIconLabel.TextColor = labelTextColor;
            if (appDateIconLabel != null) appDateIconLabel.TextColor = labelTextColor;
            if (appLocationIcon != null) appLocationIcon.TextColor = labelTextColor;
            if (appRecurrenceLabel != null) appRecurrenceLabel.TextColor = labelTextColor;
            if (appRecurrenceExceptionLabel != null) appRecurrenceExceptionLabel.TextColor = labelTextColor;
            if (closeButton != null) closeButton.TextColor = labelTextColor;
        }

        /// <summary>
        /// Updates the appointment editor content text color.
        /// </summary>
        internal void UpdateAppointmentEditorContentTextColor()
        {
            if (scheduler == null)
                return;

            var contentTextColor = scheduler.AppointmentEditorContentTextColor;

            if (subjectEntry != null) subjectEntry.TextColor = contentTextColor;
            if (locationEntry != null) locationEntry.TextColor = contentTextColor;
            if (startDateEntry != null) startDateEntry.TextColor = contentTextColor;
            if (startTimeEntry != null) startTimeEntry.TextColor = contentTextColor;
            if (endDateEntry != null) endDateEntry.TextColor = contentTextColor;
            if (endTimeEntry != null) endTimeEntry.TextColor = contentTextColor;
            if (dayUntilDateEntry != null) dayUntilDateEntry.TextColor = contentTextColor;
            if (notesEditor != null) notesEditor.TextColor = contentTextColor;
            if (foregroundLabel != null) foregroundLabel.TextColor = contentTextColor;
            if (backgroundLabel != null) backgroundLabel.TextColor = contentTextColor;
            if (recurrenceIntervalLabel != null) recurrenceIntervalLabel.TextColor = contentTextColor;
            if (appointmentSubjectLabel != null) appointmentSubjectLabel.TextColor = contentTextColor;
            if (appointmentDateLabel != null) appointmentDateLabel.TextColor = contentTextColor;
            if (appointmentStartDateLabel != null) appointmentStartDateLabel.TextColor = contentTextColor;
            if (appointmentEndDateLabel != null) appointmentEndDateLabel.TextColor = contentTextColor;
            if (appointmentStartTimeLabel != null) appointmentStartTimeLabel.TextColor = contentTextColor;
            if (appointmentEndTimeLabel != null) appointmentEndTimeLabel.TextColor = contentTextColor;
            if (appointmentLocationLabel != null) appointmentLocationLabel.TextColor = contentTextColor;
        }

        /// <summary>
        /// Updates the appointment editor mobile view border color.
        /// </summary>
        internal void UpdateAppointmentEditorMobileBorderColor()
        {
            if (scheduler == null)
                return;

            if (appSubjectSeparatorView != null) appSubjectSeparatorView.Background = scheduler.AppointmentEditorMobileBorderColor;
            if (appDateSeparatorView != null) appDateSeparatorView.Background = scheduler.AppointmentEditorMobileBorderColor;
            if (appSeparatorView != null) appSeparatorView.Background = scheduler.AppointmentEditorMobileBorderColor;
        }

        /// <summary>
        /// Updates the appointment editor mobile view reminder border color.
        /// </summary>
        internal void UpdateAppointmentEditorReminderBorderColor()
        {
            if (addReminderBorder != null)
            {
                if (scheduler != null && addReminderBorder.IsEnabled)
                    addReminderBorder.Stroke = scheduler.AppointmentEditorReminderBorderColor;
            }
        }

        /// <summary>
        /// Updates the appointment editor reminder title label color and reminder border color.
        /// </summary>
        internal void UpdateAppointmentEditorReminderColor()
        {
            if (scheduler == null || addReminderBorder == null || addReminderLabel == null) return;

            if (addReminderBorder.IsEnabled)
            {
                addReminderBorder.Stroke = scheduler.AppointmentEditorReminderBorderColor;
                addReminderLabel.TextColor = scheduler.AppointmentEditorReminderTextColor;
            }
            else
            {
                addReminderBorder.Stroke = scheduler.AppointmentEditorReminderDisabledColor;
                addReminderLabel.TextColor = scheduler.AppointmentEditorReminderDisabledColor;
            }
        }

        /// <summary>
        /// Updates the foreground and background color picker backgrounds color.
        /// </summary>
        internal void UpdateAppointmentEditorColorPickerBackground()
        {
            if (scheduler == null)
                return;

            if (foregroundPicker != null) foregroundPicker.DisplayViewBackground = scheduler.AppointmentEditorColorPickerBackground;
            if (backgroundPicker != null) backgroundPicker.DisplayViewBackground = scheduler.AppointmentEditorColorPickerBackground;
        }

        /// <summary>
        /// Updates the background color of the appointment editor header in the desktop view.
        /// </summary>
        internal void UpdateAppointmentEditorDesktopHeaderBackground()
        {
            if (scheduler != null && desktopEditorHeaderGrid != null)
                desktopEditorHeaderGrid.Background = scheduler.AppointmentEditorDesktopHeaderBackground;
        }

        /// <summary>
        /// Updates the background color of the appointment editor header in the mobile view.
        /// </summary>
        internal void UpdateAppointmentEditorMobileHeaderBackground()
        {
            if (scheduler != null && mobileEditorHeaderGrid != null && mobilePopupHeaderGrid != null)
            {
                mobilePopupHeaderGrid.Background = scheduler.AppointmentEditorMobileHeaderBackground;
                mobileEditorHeaderGrid.Background = scheduler.AppointmentEditorMobileHeaderBackground;
            }
        }

        /// <summary>
        /// Updates the background color of the appointment editor content in the mobile view.
        /// </summary>
        internal void UpdateAppointmentEditorMobileContentBackground()
        {
            if (scheduler != null && mobileEditorStackLayout != null && appointmentEditorGrid != null)
                mobileEditorStackLayout.Background = scheduler.AppointmentEditorMobileContentBackground;
        }

        /// <summary>
        /// Updates the popup editors' flow direction.
        /// </summary>
        internal void UpdatePopupEditorFlowDirection(bool isRTL)
        {
            var flowDirection = isRTL ? Microsoft.Maui.FlowDirection.RightToLeft : Microsoft.Maui.FlowDirection.LeftToRight;
            if (popup != null) popup.FlowDirection = flowDirection;
            if (editDialogPopup != null) editDialogPopup.FlowDirection = flowDirection;
            if (recurrenceEditPopup != null) recurrenceEditPopup.FlowDirection = flowDirection;
            if (appointmentEditorGrid != null) appointmentEditorGrid.FlowDirection = flowDirection;
            if (parentDesktopStackLayout != null) parentDesktopStackLayout.FlowDirection = flowDirection;
            if (parentMobileGrid != null) parentMobileGrid.FlowDirection = flowDirection;
        }

        /// <summary>
        /// Updates the calendar identifier.
        /// </summary>
        internal void UpdateCalendarIdentifier(CalendarType? calendarType)
        {
            if (calendarType == null || startDatePickerCalendar == null || endDatePickerCalendar == null || endRecurrenceDatePicker == null)
                return;

            if (Enum.TryParse(calendarType.ToString(), out Syncfusion.Maui.Calendar.CalendarIdentifier calendarIdentifier))
            {
                startDatePickerCalendar.Identifier = calendarIdentifier;
                endDatePickerCalendar.Identifier = calendarIdentifier;
                endRecurrenceDatePicker.Identifier = calendarIdentifier;
            }
        }

        /// <summary>
        /// Deletes the passed or currently being edited appointment.
        /// </summary>
        internal void DeleteAppointment(SchedulerAppointment? editingAppointment = null)
        {
            if (editDialogPopup != null)
                editDialogPopup.IsOpen = false;

            this.editingAppointment = this.editingAppointment ?? editingAppointment;
            if (this.editingAppointment == null || scheduler == null)
                return;

            var isCanceled = false;
            var isCloseCanceled = false;
            RaiseAppointmentEditorClosingEvent(this.editingAppointment, AppointmentEditorAction.Delete, out isCanceled, out isCloseCanceled);

            if (isCloseCanceled)
                return;

            if (!isCanceled)
            {
                if (recurrenceEditMode == null)
                {
                    ((ISchedulerViewInfo?)scheduler)?.RemoveAppointment(this.editingAppointment);
                }
                else
                {
                    scheduler.DeleteRecurrenceAppointment(this.editingAppointment, recurrenceEditMode.Value);
                    recurrenceEditMode = null;
                }
            }

            this.editingAppointment = null;
        }

        /// <summary>
        /// Disposes the appointment editor controller objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ResetAppEditor();

                UnwireEvents();

                // Nullify all field references
                appointmentEditorDesktop = null;
                editDialogDesktop = null;
                scrollView = null;
                titleLabel = null;
                locationLabel = null;
                startDateLabel = null;
                endDateLabel = null;
                startTimeZoneLabel = null;
                endTimeZoneLabel = null;
                foregroundLabel = null;
                backgroundLabel = null;
                recurrenceIntervalLabel = null;
                recurrenceEndLabel = null;
                weeklyRepeatOnLabel = null;
                monthlyRepeatOnLabel = null;
                resourceLabel = null;
                notesLabel = null;
                startDateIconLabel = null;
                startTimeIconLabel = null;
                endDateIconLabel = null;
                endTimeIconLabel = null;
                endRecurrenceDateIconLabel = null;
                startDateEffectView = null;
                startDateTimeEffectView = null;
                endDateEffectView = null;
                endDateTimeEffectView = null;
                endRecurrenceDateEffectView = null;
                addReminderEffectView = null;
                editIconEffectView = null;
                deleteIconEffectView = null;
                closeIconEffectView = null;
                subjectEntry = null;
                locationEntry = null;
                startDateEntry = null;
                startTimeEntry = null;
                endDateEntry = null;
                endTimeEntry = null;
                dayUntilDateEntry = null;
                startDateInputLayout = null;
                startTimeInputLayout = null;
                endDateInputLayout = null;
                endTimeInputLayout = null;
                endRecurrenceDateInputLayout = null;
                endRecurrenceNumericEntryLayout = null;
                startDatePickerCalendar = null;
                endDatePickerCalendar = null;
                endRecurrenceDatePicker = null;
                startTimePicker = null;
                endTimePicker = null;
                allDayCheckBox = null;
                timeZoneCheckBox = null;
                isSpecificDayOfMonthRadioButton = null;
                isSpecificMonthWeekRadioButton = null;
                isSpecificMonthDayOnYearRadioButton = null;
                isSpecificMonthWeekOnYearRadioButton = null;
                startTimeZoneComboBox = null;
                endTimeZoneComboBox = null;
                recurrenceTypesComboBox = null;
                endRecurrenceRangeComboBox = null;
                weekDaysComboBox = null;
                resourceComboBox = null;
                monthWeekOnYearComboBox = null;
                monthWeekComboBox = null;
                weekNumberOfMonthComboBox = null;
                weekNumberOfMonthYearComboBox = null;
                yearSpecificMonthComboBox = null;
                everyIntervalGapNumericEntry = null;
                endRecurrenceNumericEntry = null;
                everyDayOfMonthNumericEntry = null;
                everyMonthDayOnYearNumericEntry = null;
                foregroundPicker = null;
                backgroundPicker = null;
                weeklyRecurrenceStackLayout = null;
                monthlyRecurrenceStackLayout = null;
                recurrenceEndRangeStackLayout = null;
                recurrenceTypeStackLayout = null;
                repeatEveryIntervalStackLayout = null;
                yearlyRecurrenceStackLayout = null;
                endRecurrenceDateLayout = null;
                startTimeZoneStackLayout = null;
                endTimeZoneStackLayout = null;
                startTimeStackLayout = null;
                endTimeStackLayout = null;
                notesEditor = null;
                appointmentEditorGrid = null;

                parentMobileGrid = null;
                desktopEditorHeaderGrid = null;
                mobilePopupHeaderGrid = null;
                mobileEditorHeaderGrid = null;
                parentDesktopStackLayout = null;
                mobileEditorStackLayout = null;
                closeButton = null;
                saveButton = null;
                editIconLabel = null;
                deleteIconLabel = null;
                closeIconLabel = null;
                appBackgroundView = null;
                appSubjectSeparatorView = null;
                appDateSeparatorView = null;
                appSeparatorView = null;
                appointmentSubjectLabel = null;
                appointmentSubjectPlaceholderLabel = null;
                appointmentDateLabel = null;
                appointmentStartDateLabel = null;
                appointmentStartTimeLabel = null;
                appointmentEndDateLabel = null;
                appointmentEndTimeLabel = null;
                appDateIconLabel = null;
                appLocationIcon = null;
                appointmentLocationLabel = null;
                appRecurrenceLabel = null;
                appRecurrenceExceptionLabel = null;
                yearlyRepeatOnLabel = null;
                resourceStackLayout = null;
                addReminderBorder = null;
                addReminderLabel = null;
                reminderList = null;
                reminderListStackLayout = null;
                popup = null;
                editDialogPopup = null;
                recurrenceEditPopup = null;
                repeatLabel = null;
                repeatEveryLabel = null;
                editingAppointment = null;
                selectedResource = null;
                appStartDate = null;
                appEndDate = null;
                appIsAllDay = false;
                isCloseEventCancelled = false;
                tapGestureRecognizer = null;
                recurrenceEditMode = null;
                scheduler = null;
            }
        }

        /// <summary>
        /// Adds automation id for the appointment editor controls.
        /// </summary>
        private void AddAppointmentEditorsAutomationIds(string automationID)
        {
            if (subjectEntry != null)
                subjectEntry.AutomationId = automationID + "_SubjectEntry";

            if (locationEntry != null)
                locationEntry.AutomationId = automationID + "_LocationEntry";

            if (startDateIconLabel != null)
                startDateIconLabel.AutomationId = automationID + "_StartDateCalendar";

            if (startTimeIconLabel != null)
                startTimeIconLabel.AutomationId = automationID + "_StartTimeCalendar";

            if (endDateIconLabel != null)
                endDateIconLabel.AutomationId = automationID + "_EndDateCalendar";

            if (endTimeIconLabel != null)
                endTimeIconLabel.AutomationId = automationID + "_EndTimeCalendar";

            if (allDayCheckBox != null)
                allDayCheckBox.AutomationId = automationID + "_IsAllDayCheckBox";

            if (timeZoneCheckBox != null)
                timeZoneCheckBox.AutomationId = automationID + "_TimeZoneCheckBox";

            if (foregroundPicker != null)
                foregroundPicker.AutomationId = automationID + "_TextColorPicker";

            if (backgroundPicker != null)
                backgroundPicker.AutomationId = automationID + "_BackgroundColorPicker";

            if (startTimeZoneComboBox != null)
                startTimeZoneComboBox.AutomationId = automationID + "_StartTimeZoneComboBox";

            if (endTimeZoneComboBox != null)
                endTimeZoneComboBox.AutomationId = automationID + "_EndTimeZoneComboBox";

            if (recurrenceTypesComboBox != null)
                recurrenceTypesComboBox.AutomationId = automationID + "_RecurrenceTypesComboBox";

            if (everyIntervalGapNumericEntry != null)
                everyIntervalGapNumericEntry.AutomationId = automationID + "_EveryIntervalGapNumericEntry";

            if (endRecurrenceRangeComboBox != null)
                endRecurrenceRangeComboBox.AutomationId = automationID + "_EndRecurrenceRangeComboBox";

            if (endRecurrenceDateIconLabel != null)
                endRecurrenceDateIconLabel.AutomationId = automationID + "_UntilDateCalendar";

            if (endRecurrenceNumericEntry != null)
                endRecurrenceNumericEntry.AutomationId = automationID + "_EndRecurrenceNumericEntry";

            if (weekDaysComboBox != null)
                weekDaysComboBox.AutomationId = automationID + "_WeekDaysComboBox";

            if (isSpecificDayOfMonthRadioButton != null)
                isSpecificDayOfMonthRadioButton.AutomationId = automationID + "_IsSpecificDayOfMonthRadioButton";

            if (everyDayOfMonthNumericEntry != null)
                everyDayOfMonthNumericEntry.AutomationId = automationID + "_EveryDayOfMonthNumericEntry";

            if (isSpecificMonthWeekRadioButton != null)
                isSpecificMonthWeekRadioButton.AutomationId = automationID + "_IsSpecificMonthWeekRadioButton";

            if (weekNumberOfMonthComboBox != null)
                weekNumberOfMonthComboBox.AutomationId = automationID + "_WeekNumberOfMonthComboBox";

            if (monthWeekComboBox != null)
                monthWeekComboBox.AutomationId = automationID + "_MonthWeekComboBox";

            if (yearSpecificMonthComboBox != null)
                yearSpecificMonthComboBox.AutomationId = automationID + "_YearSpecificMonthComboBox";

            if (isSpecificMonthDayOnYearRadioButton != null)
                isSpecificMonthDayOnYearRadioButton.AutomationId = automationID + "_IsSpecificMonthDayOnYearRadioButton";

            if (everyMonthDayOnYearNumericEntry != null)
                everyMonthDayOnYearNumericEntry.AutomationId = automationID + "_EveryMonthDayOnYearNumericEntry";

            if (isSpecificMonthWeekOnYearRadioButton != null)
                isSpecificMonthWeekOnYearRadioButton.AutomationId = automationID + "_IsSpecificMonthWeekOnYearRadioButton";

            if (weekNumberOfMonthYearComboBox != null)
                weekNumberOfMonthYearComboBox.AutomationId = automationID + "_WeekNumberOfMonthYearComboBox";

            if (monthWeekOnYearComboBox != null)
                monthWeekOnYearComboBox.AutomationId = automationID + "_MonthWeekOnYearComboBox";

            if (addReminderLabel != null)
                addReminderLabel.AutomationId = automationID + "_AddReminderButton";

            if (resourceComboBox != null)
                resourceComboBox.AutomationId = automationID + "_ResourceComboBox";

            if (notesEditor != null)
                notesEditor.AutomationId = automationID + "_NotesEntry";

            if (editIconLabel != null)
                editIconLabel.AutomationId = automationID + "_EditIconButton";

            if (deleteIconLabel != null)
                deleteIconLabel.AutomationId = automationID + "_DeleteIconButton";

            if (closeIconLabel != null)
                closeIconLabel.AutomationId = automationID + "_CloseIconButton";

            if (saveButton != null && closeButton != null)
            {
                closeButton.AutomationId = automationID + "_ClearIconButton";
                saveButton.AutomationId = automationID + "_SaveButton";
            }
        }

        /// <summary>
        /// Initializes the popup  at runtime for the  <see cref="AppointmentEditor"/> layout instead of using an item template.
        /// </summary>
        private void AddAppointmentEditDialogPopup()
        {
            editDialogPopup = new Syncfusion.Maui.Popup.SfPopup
            {
                ShowHeader = false,
                StaysOpen = true,
                WidthRequest = 418,
                HeightRequest = 264,
            };

            editDialogPopup.ContentTemplate = new Microsoft.Maui.Controls.DataTemplate(() => { return editDialogDesktop!; });
        }

        private void AddRecurrenceEditDialogPopup()
        {
            recurrenceEditPopup = new Syncfusion.Maui.Popup.SfPopup
            {
                HeaderTitle = SfSchedulerResources.GetLocalizedString("EditEvent"),
                WidthRequest = 418,
                HeightRequest = 224,
                ShowCloseButton = true,
                ShowFooter = true,
                StaysOpen = true,
                PopupStyle = new Syncfusion.Maui.Popup.PopupStyle
                {
                    HeaderFontSize = 24,
                    MessageFontSize = 16,
                    FooterFontSize = 14
                },
                Message = SfSchedulerResources.GetLocalizedString("How would you like to change the appointment in the series"),
                AppearanceMode = Syncfusion.Maui.Popup.PopupButtonAppearanceMode.TwoButton,
                AcceptButtonText = SfSchedulerResources.GetLocalizedString("Edit event"),
                DeclineButtonText = SfSchedulerResources.GetLocalizedString("Entire series"),
            };
        }
    }
}
