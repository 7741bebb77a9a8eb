using System;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Scheduler.Internals;
using Microsoft.Maui.Controls.Shapes;

#if WINDOWS
using Syncfusion.Maui.Core.Hosting;
#endif

using Microsoft.Maui.Controls;
using Syncfusion.Maui.Calendar;
using Syncfusion.Maui.Picker;

namespace Syncfusion.Maui.Scheduler
{
    partial class AppointmentEditorController : IDisposable
    {
        #region Constructor

        public AppointmentEditorController(SfScheduler scheduler)
        {
            this.scheduler = scheduler;
            this.recurrenceEditMode = null;

            appointmentEditorDesktop = new AppointmentEditorDesktop();
            editDialogDesktop = new EditAppointmentDesktop();
            AppointmentEditorDesktop editorContent = appointmentEditorDesktop;
            CreateAndAssignElements();

            this.popup = new SfPopup
            {
                AutoSizeMode = PopupAutoSizeMode.Height,
                WidthRequest = 672,
                StaysOpen = true,
                ShowFooter = true,
                ShowCloseButton = true,
                AppearanceMode = PopupButtonAppearanceMode.TwoButton,
            };
            this.popup.AcceptButtonText = SfSchedulerResources.GetLocalizedString("Save");
            this.popup.DeclineButtonText = SfSchedulerResources.GetLocalizedString("Cancel");
            this.popup.AcceptCommand = new Command(OnPopupAccepted);
            this.popup.DeclineCommand = new Command(OnPopupCanceled);
            this.popup.ContentTemplate = new DataTemplate(() => { return editorContent; });

            this.tapGestureRecognizer = new TapGestureRecognizer();
            startDateEffectView.GestureRecognizers.Add(tapGestureRecognizer);
            startDateTimeEffectView.GestureRecognizers.Add(tapGestureRecognizer);
            endDateEffectView.GestureRecognizers.Add(tapGestureRecognizer);
            endDateTimeEffectView.GestureRecognizers.Add(tapGestureRecognizer);
            endRecurrenceDateEffectView.GestureRecognizers.Add(tapGestureRecognizer);

            addReminderEffectView.GestureRecognizers.Add(tapGestureRecognizer);

            editIconEffectView.GestureRecognizers.Add(tapGestureRecognizer);
            deleteIconEffectView.GestureRecognizers.Add(tapGestureRecognizer);
            closeIconEffectView.GestureRecognizers.Add(tapGestureRecognizer);

            this.UpdateEditorsContent();
            this.AddAppointmentEditDialogPopup();
            this.AddRecurrenceEditDialogPopup();
            this.WireEvents();
        }
        void CreateAndAssignElements()
        {
            scrollView = appointmentEditorDesktop.FindByName<ScrollView>("scrollView");
            titleLabel = appointmentEditorDesktop.FindByName<Label>("titleLabel");
            locationLabel = appointmentEditorDesktop.FindByName<Label>("locationLabel");
            startDateLabel = appointmentEditorDesktop.FindByName<Label>("startDateLabel");
            endDateLabel = appointmentEditorDesktop.FindByName<Label>("endDateLabel");
            startTimeZoneLabel = appointmentEditorDesktop.FindByName<Label>("startTimeZoneLabel");
            endTimeZoneLabel = appointmentEditorDesktop.FindByName<Label>("endTimeZoneLabel");
            foregroundLabel = appointmentEditorDesktop.FindByName<Label>("foregroundLabel");
            backgroundLabel = appointmentEditorDesktop.FindByName<Label>("backgroundLabel");
            repeatLabel = appointmentEditorDesktop.FindByName<Label>("repeatLabel");
            repeatEveryLabel = appointmentEditorDesktop.FindByName<Label>("repeatEveryLabel");
            recurrenceIntervalLabel = appointmentEditorDesktop.FindByName<Label>("recurrenceIntervalLabel");
            recurrenceEndLabel = appointmentEditorDesktop.FindByName<Label>("recurrenceEndLabel");
            weeklyRepeatOnLabel = appointmentEditorDesktop.FindByName<Label>("weeklyRepeatOnLabel");
            monthlyRepeatOnLabel = appointmentEditorDesktop.FindByName<Label>("monthlyRepeatOnLabel");
            yearlyRepeatOnLabel = appointmentEditorDesktop.FindByName<Label>("yearlyRepeatOnLabel");
            startDateIconLabel = appointmentEditorDesktop.FindByName<Label>("startDateIconLabel");
            startTimeIconLabel = appointmentEditorDesktop.FindByName<Label>("startTimeIconLabel");
            endDateIconLabel = appointmentEditorDesktop.FindByName<Label>("endDateIconLabel");
            endTimeIconLabel = appointmentEditorDesktop.FindByName<Label>("endTimeIconLabel");
            endRecurrenceDateIconLabel = appointmentEditorDesktop.FindByName<Label>("endRecurrenceDateIconLabel");

            startDateEffectView = appointmentEditorDesktop.FindByName<SfEffectsViewAdv>("startDateEffectView");
            startDateTimeEffectView = appointmentEditorDesktop.FindByName<SfEffectsViewAdv>("startDateTimeEffectView");
            endDateEffectView = appointmentEditorDesktop.FindByName<SfEffectsViewAdv>("endDateEffectView");
            endDateTimeEffectView = appointmentEditorDesktop.FindByName<SfEffectsViewAdv>("endDateTimeEffectView");
            endRecurrenceDateEffectView = appointmentEditorDesktop.FindByName<SfEffectsViewAdv>("endRecurrenceDateEffectView");
            addReminderEffectView = appointmentEditorDesktop.FindByName<SfEffectsViewAdv>("addReminderEffectView");

            subjectEntry = appointmentEditorDesktop.FindByName<Entry>("subjectEntry");
            locationEntry = appointmentEditorDesktop.FindByName<Entry>("locationEntry");
            startDateEntry = appointmentEditorDesktop.FindByName<Entry>("startDateEntry");
            startTimeEntry = appointmentEditorDesktop.FindByName<Entry>("startTimeEntry");
            endDateEntry = appointmentEditorDesktop.FindByName<Entry>("endDateEntry");
            endTimeEntry = appointmentEditorDesktop.FindByName<Entry>("endTimeEntry");
            dayUntilDateEntry = appointmentEditorDesktop.FindByName<Entry>("dayUntilDateEntry");
            startDateInputLayout = appointmentEditorDesktop.FindByName<SfTextInputLayout>("startDateInputLayout");
            startTimeInputLayout = appointmentEditorDesktop.FindByName<SfTextInputLayout>("startTimeInputLayout");
            endDateInputLayout = appointmentEditorDesktop.FindByName<SfTextInputLayout>("endDateInputLayout");
            endTimeInputLayout = appointmentEditorDesktop.FindByName<SfTextInputLayout>("endTimeInputLayout");
            endRecurrenceDateInputLayout = appointmentEditorDesktop.FindByName<SfTextInputLayout>("endRecurrenceDateInputLayout");
            endRecurrenceNumericEntryLayout = appointmentEditorDesktop.FindByName<SfTextInputLayout>("endRecurrenceNumericEntryLayout");

            startDatePickerCalendar = appointmentEditorDesktop.FindByName<SfCalendar>("startDatePickerCalendar");
            endDatePickerCalendar = appointmentEditorDesktop.FindByName<SfCalendar>("endDatePickerCalendar");
            endRecurrenceDatePicker = appointmentEditorDesktop.FindByName<SfCalendar>("endRecurrenceDatePicker");

            startTimePicker = appointmentEditorDesktop.FindByName<SfTimePicker>("startTimePicker");
            endTimePicker = appointmentEditorDesktop.FindByName<SfTimePicker>("endTimePicker");
            allDayCheckBox = appointmentEditorDesktop.FindByName<SfCheckBox>("allDayCheckBox");
            timeZoneCheckBox = appointmentEditorDesktop.FindByName<SfCheckBox>("timeZoneCheckBox");
            startTimeStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("startTimeStackLayout");
            endTimeStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("endTimeStackLayout");
            startTimeZoneStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("startTimeZoneStackLayout");
            endTimeZoneStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("endTimeZoneStackLayout");

            isSpecificDayOfMonthRadioButton = appointmentEditorDesktop.FindByName<SfRadioButton>("isSpecificDayOfMonthRadioButton");
            isSpecificMonthWeekRadioButton = appointmentEditorDesktop.FindByName<SfRadioButton>("isSpecificMonthWeekRadioButton");
            isSpecificMonthDayOnYearRadioButton = appointmentEditorDesktop.FindByName<SfRadioButton>("isSpecificMonthDayOnYearRadioButton");
            isSpecificMonthWeekOnYearRadioButton = appointmentEditorDesktop.FindByName<SfRadioButton>("isSpecificMonthWeekOnYearRadioButton");

            startTimeZoneComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("startTimeZoneComboBox");
            endTimeZoneComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("endTimeZoneComboBox");
            recurrenceTypesComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("recurrenceTypesComboBox");
            endRecurrenceRangeComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("endRecurrenceRangeComboBox");
            weekDaysComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("weekDaysComboBox");
            resourceComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("resourceComboBox");
            monthWeekOnYearComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("monthWeekOnYearComboBox");
            monthWeekComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("monthWeekComboBox");
            weekNumberOfMonthComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("weekNumberOfMonthComboBox");
            weekNumberOfMonthYearComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("weekNumberOfMonthYearComboBox");

            everyIntervalGapNumericEntry = appointmentEditorDesktop.FindByName<SfNumericEntry>("everyIntervalGapNumericEntry");
            endRecurrenceNumericEntry = appointmentEditorDesktop.FindByName<SfNumericEntry>("endRecurrenceNumericEntry");
            everyDayOfMonthNumericEntry = appointmentEditorDesktop.FindByName<SfNumericEntry>("everyDayOfMonthNumericEntry");
            everyMonthDayOnYearNumericEntry = appointmentEditorDesktop.FindByName<SfNumericEntry>("everyMonthDayOnYearNumericEntry");
            foregroundPicker = appointmentEditorDesktop.FindByName<SfColorPicker>("foregroundPicker");
            backgroundPicker = appointmentEditorDesktop.FindByName<SfColorPicker>("backgroundPicker");

            weeklyRecurrenceStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("weeklyRecurrenceStackLayout");
            monthlyRecurrenceStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("monthlyRecurrenceStackLayout");
            recurrenceEndRangeStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("recurrenceEndRangeStackLayout");
            recurrenceTypeStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("recurrenceTypeStackLayout");
            repeatEveryIntervalStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("repeatEveryIntervalStackLayout");
            endRecurrenceDateLayout = appointmentEditorDesktop.FindByName<StackLayout>("endRecurrenceDateLayout");

            yearlyRecurrenceStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("yearlyRecurrenceStackLayout");
            yearlyRepeatOnLabel = appointmentEditorDesktop.FindByName<Label>("yearlyRepeatOnLabel");
            yearSpecificMonthComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("yearSpecificMonthComboBox");
            addReminderLabel = appointmentEditorDesktop.FindByName<Label>("addReminderLabel");
            addReminderBorder = appointmentEditorDesktop.FindByName<Border>("addReminderBorder");
            reminderListStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("reminderListStackLayout");
            reminderList = appointmentEditorDesktop.FindByName<CollectionView>("reminderList");
            resourceStackLayout = appointmentEditorDesktop.FindByName<StackLayout>("resourceStackLayout");
            resourceLabel = appointmentEditorDesktop.FindByName<Label>("resourceLabel");
            resourceComboBox = appointmentEditorDesktop.FindByName<SfComboBox>("resourceComboBox");
            notesLabel = appointmentEditorDesktop.FindByName<Label>("notesLabel");
            notesEditor = appointmentEditorDesktop.FindByName<Editor>("notesEditor");
            appointmentEditorGrid = appointmentEditorDesktop.FindByName<Grid>("appointmentEditorGrid");
            mobilePopupHeaderGrid = appointmentEditorDesktop.FindByName<Grid>("mobilePopupHeaderGrid");
            closeButton = appointmentEditorDesktop.FindByName<SfButton>("closeButton");
            saveButton = appointmentEditorDesktop.FindByName<SfButton>("saveButton");

            parentDesktopStackLayout = editDialogDesktop.FindByName<StackLayout>("parentDesktopStackLayout");
            parentMobileGrid = editDialogDesktop.FindByName<Grid>("parentMobileGrid");
            desktopEditorHeaderGrid = editDialogDesktop.FindByName<Grid>("desktopEditorHeaderGrid");
            mobileEditorStackLayout = editDialogDesktop.FindByName<StackLayout>("mobileEditorStackLayout");
            mobileEditorHeaderGrid = editDialogDesktop.FindByName<Grid>("mobileEditorHeaderGrid");

            editIconEffectView = editDialogDesktop.FindByName<SfEffectsViewAdv>("editIconEffectView");
            deleteIconEffectView = editDialogDesktop.FindByName<SfEffectsViewAdv>("deleteIconEffectView");
            closeIconEffectView = editDialogDesktop.FindByName<SfEffectsViewAdv>("closeIconEffectView");
            editIconLabel = editDialogDesktop.FindByName<Label>("editIconLabel");
            deleteIconLabel = editDialogDesktop.FindByName<Label>("deleteIconLabel");
            closeIconLabel = editDialogDesktop.FindByName<Label>("closeIconLabel");
            appBackgroundView = editDialogDesktop.FindByName<BoxView>("appBackgroundView");
            appDateIconLabel = editDialogDesktop.FindByName<Label>("appDateIconLabel");
            appLocationIcon = editDialogDesktop.FindByName<Label>("appLocationIcon");
            appSubjectSeparatorView = editDialogDesktop.FindByName<BoxView>("appSubjectSeparatorView");
            appDateSeparatorView = editDialogDesktop.FindByName<BoxView>("appDateSeparatorView");
            appSeparatorView = editDialogDesktop.FindByName<BoxView>("appSeparatorView");
            appointmentSubjectLabel = editDialogDesktop.FindByName<Label>("appointmentSubjectLabel");
            appointmentSubjectPlaceholderLabel = editDialogDesktop.FindByName<Label>("appointmentSubjectPlaceholderLabel");
            appointmentDateLabel = editDialogDesktop.FindByName<Label>("appointmentDateLabel");
            appointmentStartDateLabel = editDialogDesktop.FindByName<Label>("appointmentStartDateLabel");
            appointmentStartTimeLabel = editDialogDesktop.FindByName<Label>("appointmentStartTimeLabel");
            appointmentEndDateLabel = editDialogDesktop.FindByName<Label>("appointmentEndDateLabel");
            appointmentEndTimeLabel = editDialogDesktop.FindByName<Label>("appointmentEndTimeLabel");
            appointmentLocationLabel = editDialogDesktop.FindByName<Label>("appointmentLocationLabel");
            appRecurrenceLabel = editDialogDesktop.FindByName<Label>("appRecurrenceLabel");
            appRecurrenceExceptionLabel = editDialogDesktop.FindByName<Label>("appRecurrenceExceptionLabel");
            this.UpdateAppointmentEditorColorPickerBackground();
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Releases all resource used by the object
        /// </summary>
        public void Dispose()
        {
            // Dispose the instance
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
