using Microsoft.Maui.Controls;
using Syncfusion.Maui.Calendar;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Picker;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Scheduler.Internals;
using Syncfusion.Maui.Buttons;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using Syncfusion.Maui.Core.Internals;
using System.ComponentModel;
using System.Drawing;
#if Android || IOS || MACCATALYST
#endif
using Microsoft.Maui.Dispatching;
namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Manages the appointment editor for the scheduler.
    /// </summary>
    internal partial class AppointmentEditorController:IDisposable
    {
        #region Fields

        /// <summary>
        /// Handles the appointment editor logic for desktop dialog scenarios.
        /// </summary>
        private AppointmentEditorDesktop? appointmentEditorDesktop;

        /// <summary>
        /// Handles the edit dialog logic for desktop scenarios.
        /// </summary>
        private EditAppointmentDesktop? editDialogDesktop;

        /// <summary>
        /// Scroll view container for mobile editor content.
        /// </summary>
        private ScrollView? scrollView;

        /// <summary>
        /// Label for the title field in the appointment editor.
        /// </summary>
        private Label? titleLabel;

        /// <summary>
        /// Label for the location field in the appointment editor.
        /// </summary>
        private Label? locationLabel;

        /// <summary>
        /// Label for the start date field in the appointment editor.
        /// </summary>
        private Label? startDateLabel;

        /// <summary>
        /// Label for the end date field in the appointment editor.
        /// </summary>
        private Label? endDateLabel;

        /// <summary>
        /// Label for the start time zone field in the appointment editor.
        /// </summary>
        private Label? startTimeZoneLabel;

        /// <summary>
        /// Label for the end time zone field in the appointment editor.
        /// </summary>
        private Label? endTimeZoneLabel;

        /// <summary>
        /// Label for the foreground color field in the appointment editor.
        /// </summary>
        private Label? foregroundLabel;

        /// <summary>
        /// Label for the background color field in the appointment editor.
        /// </summary>
        private Label? backgroundLabel;

        /// <summary>
        /// Label for recurrence interval field in recurrence editor.
        /// </summary>
        private Label? recurrenceIntervalLabel;

        /// <summary>
        /// Label for recurrence end field in recurrence editor.
        /// </summary>
        private Label? recurrenceEndLabel;

        /// <summary>
        /// Label for weekly repeat on field in recurrence editor.
        /// </summary>
        private Label? weeklyRepeatOnLabel;

        /// <summary>
        /// Label for monthly repeat on field in recurrence editor.
        /// </summary>
        private Label? monthlyRepeatOnLabel;

        /// <summary>
        /// Label for resource field in the appointment editor.
        /// </summary>
        private Label? resourceLabel;

        /// <summary>
        /// Label for notes field in the appointment editor.
        /// </summary>
        private Label? notesLabel;

        /// <summary>
        /// Icon label for the start date field.
        /// </summary>
        private Label? startDateIconLabel;

        /// <summary>
        /// Icon label for the start time field.
        /// </summary>
        private Label? startTimeIconLabel;

        /// <summary>
        /// Icon label for the end date field.
        /// </summary>
        private Label? endDateIconLabel;

        /// <summary>
        /// Icon label for the end time field.
        /// </summary>
        private Label? endTimeIconLabel;

        /// <summary>
        /// Icon label for the recurrence end date field.
        /// </summary>
        private Label? endRecurrenceDateIconLabel;

        /// <summary>
        /// Effect view for the start date field.
        /// </summary>
        private SfEffectsViewAdv? startDateEffectView;

        /// <summary>
        /// Effect view for the start date and time field.
        /// </summary>
        private SfEffectsViewAdv? startDateTimeEffectView;

        /// <summary>
        /// Effect view for the end date field.
        /// </summary>
        private SfEffectsViewAdv? endDateEffectView;

        /// <summary>
        /// Effect view for the end date and time field.
        /// </summary>
        private SfEffectsViewAdv? endDateTimeEffectView;

        /// <summary>
        /// Effect view for the recurrence end date field.
        /// </summary>
        private SfEffectsViewAdv? endRecurrenceDateEffectView;

        /// <summary>
        /// Effect view for the add reminder button.
        /// </summary>
        private SfEffectsViewAdv? addReminderEffectView;

        /// <summary>
        /// Effect view for the edit icon button.
        /// </summary>
        private SfEffectsViewAdv? editIconEffectView;

        /// <summary>
        /// Effect view for the delete icon button.
        /// </summary>
        private SfEffectsViewAdv? deleteIconEffectView;

        /// <summary>
        /// Effect view for the close icon button.
        /// </summary>
        private SfEffectsViewAdv? closeIconEffectView;

        /// <summary>
        /// Entry control for the subject field in the appointment editor.
        /// </summary>
        private Entry? subjectEntry;

        /// <summary>
        /// Entry control for the location field in the appointment editor.
        /// </summary>
        private Entry? locationEntry;

        /// <summary>
        /// Entry control for the start date field in the appointment editor.
        /// </summary>
        private Entry? startDateEntry;

        /// <summary>
        /// Entry control for the start time field in the appointment editor.
        /// </summary>
        private Entry? startTimeEntry;

        /// <summary>
        /// Entry control for the end date field in the appointment editor.
        /// </summary>
        private Entry? endDateEntry;

        /// <summary>
        /// Entry control for the end time field in the appointment editor.
        /// </summary>
        private Entry? endTimeEntry;

        /// <summary>
        /// Entry control for the recurrence end date field.
        /// </summary>
        private Entry? dayUntilDateEntry;

        /// <summary>
        /// Input layout for the start date field.
        /// </summary>
        private SfTextInputLayout? startDateInputLayout;

        /// <summary>
        /// Input layout for the start time field.
        /// </summary>
        private SfTextInputLayout? startTimeInputLayout;

        /// <summary>
        /// Input layout for the end date field.
        /// </summary>
        private SfTextInputLayout? endDateInputLayout;

        /// <summary>
        /// Input layout for the end time field.
        /// </summary>
        private SfTextInputLayout? endTimeInputLayout;

        /// <summary>
        /// Input layout for the recurrence end date field.
        /// </summary>
        private SfTextInputLayout? endRecurrenceDateInputLayout;

        /// <summary>
        /// Input layout for the recurrence end numeric entry field.
        /// </summary>
        private SfTextInputLayout? endRecurrenceNumericEntryLayout;

        /// <summary>
        /// Calendar control for the start date picker.
        /// </summary>
        private SfCalendar? startDatePickerCalendar;

        /// <summary>
        /// Calendar control for the end date picker.
        /// </summary>
        private SfCalendar? endDatePickerCalendar;

        /// <summary>
        /// Calendar control for the recurrence end date picker.
        /// </summary>
        private SfCalendar? endRecurrenceDatePicker;

        /// <summary>
        /// Time picker control for the start time field.
        /// </summary>
        private SfTimePicker? startTimePicker;

        /// <summary>
        /// Time picker control for the end time field.
        /// </summary>
        private SfTimePicker? endTimePicker;

        /// <summary>
        /// Checkbox control for the all day option.
        /// </summary>
        private SfCheckBox? allDayCheckBox;

        /// <summary>
        /// Checkbox control for the time zone option.
        /// </summary>
        private SfCheckBox? timeZoneCheckBox;

        /// <summary>
        /// Radio button for "Specific day of the month" option in recurrence editor.
        /// </summary>
        private SfRadioButton? isSpecificDayOfMonthRadioButton;

        /// <summary>
        /// Radio button for "Specific month week" option in recurrence editor.
        /// </summary>
        private SfRadioButton? isSpecificMonthWeekRadioButton;

        /// <summary>
        /// Radio button for "Specific month and day on year" option in recurrence editor.
        /// </summary>
        private SfRadioButton? isSpecificMonthDayOnYearRadioButton;

        /// <summary>
        /// Radio button for "Specific month and week on year" option in recurrence editor.
        /// </summary>
        private SfRadioButton? isSpecificMonthWeekOnYearRadioButton;

        /// <summary>
        /// ComboBox for selecting the start time zone.
        /// </summary>
        private SfComboBox? startTimeZoneComboBox;

        /// <summary>
        /// ComboBox for selecting the end time zone.
        /// </summary>
        private SfComboBox? endTimeZoneComboBox;

        /// <summary>
        /// ComboBox for selecting recurrence types (daily, weekly, monthly, yearly, custom).
        /// </summary>
        private SfComboBox? recurrenceTypesComboBox;

        /// <summary>
        /// ComboBox for selecting recurrence end range.
        /// </summary>
        private SfComboBox? endRecurrenceRangeComboBox;

        /// <summary>
        /// ComboBox for selecting weekdays for weekly recurrence.
        /// </summary>
        private SfComboBox? weekDaysComboBox;

        /// <summary>
        /// ComboBox for selecting resource in the appointment editor.
        /// </summary>
        private SfComboBox? resourceComboBox;

        /// <summary>
        /// ComboBox for selecting month week on year in recurrence editor.
        /// </summary>
        private SfComboBox? monthWeekOnYearComboBox;

        /// <summary>
        /// ComboBox for selecting month week in recurrence editor.
        /// </summary>
        private SfComboBox? monthWeekComboBox;

        /// <summary>
        /// ComboBox for selecting week number of month in recurrence editor.
        /// </summary>
        private SfComboBox? weekNumberOfMonthComboBox;

        /// <summary>
        /// ComboBox for selecting week number of month with year in recurrence editor.
        /// </summary>
        private SfComboBox? weekNumberOfMonthYearComboBox;

        /// <summary>
        /// Numeric entry for the repeat every interval field.
        /// </summary>
        private SfNumericEntry? everyIntervalGapNumericEntry;

        /// <summary>
        /// Numeric entry for the recurrence end numeric field.
        /// </summary>
        private SfNumericEntry? endRecurrenceNumericEntry;

        /// <summary>
        /// Numeric entry for the every day of month field.
        /// </summary>
        private SfNumericEntry? everyDayOfMonthNumericEntry;

        /// <summary>
        /// Numeric entry for the every month day on year field.
        /// </summary>
        private SfNumericEntry? everyMonthDayOnYearNumericEntry;

        /// <summary>
        /// Color picker control for foreground color selection.
        /// </summary>
        private SfColorPicker? foregroundPicker;

        /// <summary>
        /// Color picker control for background color selection.
        /// </summary>
        private SfColorPicker? backgroundPicker;

        /// <summary>
        /// Stack layout for weekly recurrence controls.
        /// </summary>
        private StackLayout? weeklyRecurrenceStackLayout;

        /// <summary>
        /// Stack layout for monthly recurrence controls.
        /// </summary>
        private StackLayout? monthlyRecurrenceStackLayout;

        /// <summary>
        /// Stack layout for recurrence end range controls.
        /// </summary>
        private StackLayout? recurrenceEndRangeStackLayout;

        /// <summary>
        /// Stack layout for recurrence type controls.
        /// </summary>
        private StackLayout? recurrenceTypeStackLayout;

        /// <summary>
        /// Stack layout for repeat every interval controls.
        /// </summary>
        private StackLayout? repeatEveryIntervalStackLayout;

        /// <summary>
        /// Stack layout for yearly recurrence controls.
        /// </summary>
        private StackLayout? yearlyRecurrenceStackLayout;

        /// <summary>
        /// Stack layout for recurrence end date controls.
        /// </summary>
        private StackLayout? endRecurrenceDateLayout;

        /// <summary>
        /// Stack layout for start time zone controls.
        /// </summary>
        private StackLayout? startTimeZoneStackLayout;

        /// <summary>
        /// Stack layout for end time zone controls.
        /// </summary>
        private StackLayout? endTimeZoneStackLayout;

        /// <summary>
        /// Stack layout for start time controls.
        /// </summary>
        private StackLayout? startTimeStackLayout;

        /// <summary>
        /// Stack layout for end time controls.
        /// </summary>
        private StackLayout? endTimeStackLayout;

        /// <summary>
        /// Editor control for the notes field in the appointment editor.
        /// </summary>
        private Editor? notesEditor;

        /// <summary>
        /// Main grid container for the appointment editor layout.
        /// </summary>
        private Grid? appointmentEditorGrid;

        /// <summary>
        /// Parent grid for the mobile editor stack layout.
        /// </summary>
        private Grid? parentMobileGrid;

        /// <summary>
        /// Header grid for the desktop editor.
        /// </summary>
        private Grid? desktopEditorHeaderGrid;

        /// <summary>
        /// Header grid for the mobile popup editor.
        /// </summary>
        private Grid? mobilePopupHeaderGrid;

        /// <summary>
        /// Header grid for the mobile editor.
        /// </summary>
        private Grid? mobileEditorHeaderGrid;

        /// <summary>
        /// Parent stack layout for the desktop editor.
        /// </summary>
        private StackLayout? parentDesktopStackLayout;

        /// <summary>
        /// Stack layout for the mobile editor form.
        /// </summary>
        private StackLayout? mobileEditorStackLayout;

        /// <summary>
        /// Button for closing the editor.
        /// </summary>
        private SfButton? closeButton;

        /// <summary>
        /// Button for saving the appointment.
        /// </summary>
        private SfButton? saveButton;

        /// <summary>
        /// Label for the edit icon in the editor header.
        /// </summary>
        private Label? editIconLabel;

        /// <summary>
        /// Label for the delete icon in the editor header.
        /// </summary>
        private Label? deleteIconLabel;

        /// <summary>
        /// Label for the close icon in the editor header.
        /// </summary>
        private Label? closeIconLabel;

        /// <summary>
        /// Background view for mobile editor header section.
        /// </summary>
        private BoxView? appBackgroundView;

        /// <summary>
        /// Separator view for subject and date sections in mobile editor.
        /// </summary>
        private BoxView? appSubjectSeparatorView;

        /// <summary>
        /// Separator view for date and location sections in mobile editor.
        /// </summary>
        private BoxView? appDateSeparatorView;

        /// <summary>
        /// Primary separator view for mobile editor content.
        /// </summary>
        private BoxView? appSeparatorView;

        /// <summary>
        /// Label displaying the appointment subject in mobile editor.
        /// </summary>
        private Label? appointmentSubjectLabel;

        /// <summary>
        /// Placeholder label for subject when empty in mobile editor.
        /// </summary>
        private Label? appointmentSubjectPlaceholderLabel;

        /// <summary>
        /// Label displaying the appointment date in mobile editor.
        /// </summary>
        private Label? appointmentDateLabel;

        /// <summary>
        /// Label displaying the appointment start date in mobile editor.
        /// </summary>
        private Label? appointmentStartDateLabel;

        /// <summary>
        /// Label displaying the appointment start time in mobile editor.
        /// </summary>
        private Label? appointmentStartTimeLabel;

        /// <summary>
        /// Label displaying the appointment end date in mobile editor.
        /// </summary>
        private Label? appointmentEndDateLabel;

        /// <summary>
        /// Label displaying the appointment end time in mobile editor.
        /// </summary>
        private Label? appointmentEndTimeLabel;

        /// <summary>
        /// Icon label for date section in mobile editor.
        /// </summary>
        private Label? appDateIconLabel;

        /// <summary>
        /// Icon label for location section in mobile editor.
        /// </summary>
        private Label? appLocationIcon;

        /// <summary>
        /// Label displaying the appointment location in mobile editor.
        /// </summary>
        private Label? appointmentLocationLabel;

        /// <summary>
        /// Label displaying the appointment recurrence in mobile editor.
        /// </summary>
        private Label? appRecurrenceLabel;

        /// <summary>
        /// Label displaying the appointment recurrence exception in mobile editor.
        /// </summary>
        private Label? appRecurrenceExceptionLabel;

        /// <summary>
        /// Label for yearly repeat on option in recurrence editor.
        /// </summary>
        private Label? yearlyRepeatOnLabel;

        /// <summary>
        /// Combo box for selecting specific month in yearly recurrence.
        /// </summary>
        private SfComboBox? yearSpecificMonthComboBox;

        /// <summary>
        /// Stack layout for resource selection controls.
        /// </summary>
        private StackLayout? resourceStackLayout;

        /// <summary>
        /// Border container for add reminder button section.
        /// </summary>
        private Border? addReminderBorder;

        /// <summary>
        /// Label for the add reminder button.
        /// </summary>
        private Label? addReminderLabel;

        /// <summary>
        /// Collection view for displaying reminder list.
        /// </summary>
        private CollectionView? reminderList;

        /// <summary>
        /// Stack layout for displaying reminder list controls.
        /// </summary>
        private StackLayout? reminderListStackLayout;

        /// <summary>
        /// Popup control for desktop appointment editor dialog.
        /// </summary>
        private SfPopup? popup;

        /// <summary>
        /// Popup control for edit dialog scenarios.
        /// </summary>
        private SfPopup? editDialogPopup;

        /// <summary>
        /// Popup control for recurrence edit mode selection.
        /// </summary>
        private SfPopup? recurrenceEditPopup;

        /// <summary>
        /// Label for the Repeat section title in recurrence editor.
        /// </summary>
        private Label? repeatLabel;

        /// <summary>
        /// Label for the Repeat Every section title in recurrence editor.
        /// </summary>
        private Label? repeatEveryLabel;

        /// <summary>
        /// Represents the appointment currently being edited.
        /// </summary>
        private SchedulerAppointment? editingAppointment;

        /// <summary>
        /// Stores the selected resource for the appointment editor.
        /// </summary>
        private SchedulerResource? selectedResource;

        /// <summary>
        /// Stores the appointment start date temporarily.
        /// </summary>
        private DateTime? appStartDate;

        /// <summary>
        /// Stores the appointment end date temporarily.
        /// </summary>
        private DateTime? appEndDate;

        /// <summary>
        /// Flag to track if the appointment is all day.
        /// </summary>
        private bool appIsAllDay;


        /// <summary>
        /// Flag to determine whether the close event has been cancelled.
        /// </summary>
        bool isCloseEventCancelled;

        /// <summary>
        /// Current recurrence edit mode.
        /// </summary>
        private RecurringAppointmentEditMode? recurrenceEditMode;

        /// <summary>
        /// Tap gesture recognizer for repeat and repeat every labels.
        /// </summary>
        private TapGestureRecognizer? tapGestureRecognizer;

        /// <summary>
        /// The scheduler instance associated with this controller.
        /// </summary>
        private SfScheduler? scheduler;

        #endregion
    }
}
