using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ScheduleAppointment;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// The scheduler's own state: its bindable properties, fields, events and the members its
    /// interfaces ask for that none of the other parts declares.
    /// </summary>
    public partial class SfScheduler
    {
        #region Fields

        /// <summary>
        /// The paging layout that hosts the day, week, month and timeline views.
        /// </summary>
        private CustomSnapLayout? customScrollLayout;

        /// <summary>
        /// The scroll view that hosts the agenda view.
        /// </summary>
        private AgendaScrollView? agendaScrollView;

        /// <summary>
        /// The header (title, arrows, today button, allowed views).
        /// </summary>
        private HeaderLayout? headerLayout;

        /// <summary>
        /// The appointments generated from the appointments source.
        /// </summary>
        private List<SchedulerAppointment> appointments = new List<SchedulerAppointment>();

        /// <summary>
        /// The appointments (occurrences expanded) of the visible dates.
        /// </summary>
        private List<SchedulerAppointment> visibleAppointments = new List<SchedulerAppointment>();

        /// <summary>
        /// The dates of the current view.
        /// </summary>
        private List<DateTime> visibleDates = new List<DateTime>();

        /// <summary>
        /// Whether the layout runs right to left.
        /// </summary>
        private bool isRTLLayout;

        /// <summary>
        /// The display date set by the scheduler itself (navigation), so that its change callback skips it.
        /// </summary>
        private DateTime? internalDisplayDate;

        /// <summary>
        /// Whether the selected date is being changed by the scheduler itself.
        /// </summary>
        private bool isInternalSelectionChange;

        /// <summary>
        /// Whether a view change may navigate (view navigation from a header tap).
        /// </summary>
        private bool isAllowViewNavigation;

        /// <summary>
        /// Drag and drop of appointments.
        /// </summary>
        private DragAndDropController? dragAndDropController;

        /// <summary>
        /// Resizing of appointments.
        /// </summary>
        private AppointmentResizingController? appointmentResizingController;

        /// <summary>
        /// The exception date collections of the recurring appointments, by appointment (or data object).
        /// </summary>
        private Dictionary<object, ObservableCollection<DateTime>>? recurrenceAppointmentExceptionDates = new Dictionary<object, ObservableCollection<DateTime>>();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SfScheduler"/> class.
        /// </summary>
        public SfScheduler()
        {
            this.SchedulerLayout = new SchedulerContentLayout(this);
            this.ReminderManager = new SchedulerReminderManager(this);
            this.resourceManager = new SchedulerResourceManager(this);
            this.InitializeThemeResources();
            this.SetSettingsParent();
            this.isRTLLayout = SchedulerViewHelper.IsRTL(this, this.CalendarType);
            this.WireEvents();
            this.AddLogicalChildren();
            this.UpdateSchedulerView();

            // The view content is made on the first measure (see MeasureOverride) and sets the visible dates then;
            // until then the header shows the dates of the display date's period.
            var timeSlotSettings = SchedulerViewHelper.GetTimeSlotSettings(this);
            var nonWorkingDays = SchedulerViewHelper.GetNonWorkingDays(this.View, timeSlotSettings, this.MonthView);
            int visibleDatesCount = SchedulerDateTimeHelper.GetViewDatesCount(this.View, timeSlotSettings.NumberOfVisibleDays, SchedulerViewHelper.GetNumberOfVisibleWeeks(this.MonthView), nonWorkingDays);
            this.visibleDates = SchedulerDateTimeHelper.GetVisibleDates(this.DisplayDate, nonWorkingDays, this.FirstDayOfWeek, visibleDatesCount, this, SchedulerViewHelper.IsNonWorkingDaysHidden(this));
            this.headerLayout = new HeaderLayout(this);
            this.SchedulerLayout.Insert(0, this.headerLayout);
            if (this.AllowAppointmentDrag)
            {
                this.dragAndDropController = new DragAndDropController(this);
            }

            // A drag still held when the scheduler leaves its window (its page closed mid-gesture) gets no
            // release; it ends here, so that its auto-scroll timer stops paging the scheduler left behind.
            this.Unloaded += (sender, e) => this.dragAndDropController?.CancelDragging();
        }

        #endregion

        #region Events

        /// <summary>Occurs after a tap on the scheduler.</summary>
        public event EventHandler<SchedulerTappedEventArgs>? Tapped;

        /// <summary>Occurs after a double tap on the scheduler.</summary>
        public event EventHandler<SchedulerDoubleTappedEventArgs>? DoubleTapped;

        /// <summary>Occurs after a long press on the scheduler.</summary>
        public event EventHandler<SchedulerLongPressedEventArgs>? LongPressed;

        /// <summary>Occurs after a right tap on the scheduler.</summary>
        public event EventHandler<SchedulerRightTappedEventArgs>? RightTapped;

        /// <summary>Occurs when the selection changes.</summary>
        public event EventHandler<SchedulerSelectionChangedEventArgs>? SelectionChanged;

        /// <summary>Occurs when the visible dates change.</summary>
        public event EventHandler<SchedulerViewChangedEventArgs>? ViewChanged;

        /// <summary>Occurs when appointments should be loaded for the visible dates.</summary>
        public event EventHandler<SchedulerQueryAppointmentsEventArgs>? QueryAppointments;

        /// <summary>Occurs when an appointment drag starts.</summary>
        public event EventHandler<AppointmentDragStartingEventArgs>? AppointmentDragStarting;

        /// <summary>Occurs while an appointment is dragged.</summary>
        public event EventHandler<AppointmentDragOverEventArgs>? AppointmentDragOver;

        /// <summary>Occurs when an appointment is dropped.</summary>
        public event EventHandler<AppointmentDropEventArgs>? AppointmentDrop;

        /// <summary>Occurs when an appointment resize starts.</summary>
        public event EventHandler<AppointmentResizeStartEventArgs>? AppointmentResizeStart;

        /// <summary>Occurs while an appointment is resized.</summary>
        public event EventHandler<AppointmentResizingEventArgs>? AppointmentResizing;

        /// <summary>Occurs when an appointment resize ends.</summary>
        public event EventHandler<AppointmentResizeEndEventArgs>? AppointmentResizeEnd;

        /// <summary>Occurs when a reminder alert opens.</summary>
        public event EventHandler<ReminderAlertOpeningEventArgs>? ReminderAlertOpening;

        /// <summary>Occurs when the appointment editor opens.</summary>
        public event EventHandler<AppointmentEditorOpeningEventArgs>? AppointmentEditorOpening;

        /// <summary>Occurs when the appointment editor closes.</summary>
        public event EventHandler<AppointmentEditorClosingEventArgs>? AppointmentEditorClosing;

        /// <summary>Occurs when editing of a recurring appointment begins.</summary>
        public event EventHandler<RecurringAppointmentBeginningEditEventArgs>? RecurringAppointmentBeginningEdit;

        /// <summary>Occurs when an inline month appointment is tapped.</summary>
        public event EventHandler<MonthInlineAppointmentTappedEventArgs>? MonthInlineAppointmentTapped;

        /// <summary>Occurs when the context menu opens.</summary>
        public event EventHandler<SchedulerContextMenuOpeningEventArgs>? ContextMenuOpening;

        #endregion

        #region Bindable properties

        /// <summary>
        /// Identifies the <see cref="AppointmentsSource"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentsSourceProperty =
            BindableProperty.Create(nameof(AppointmentsSource), typeof(object), typeof(SfScheduler), null, propertyChanged: OnAppointmentsSourceChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentMapping"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentMappingProperty =
            BindableProperty.Create(nameof(AppointmentMapping), typeof(SchedulerAppointmentMapping), typeof(SfScheduler), null);

        /// <summary>
        /// Identifies the <see cref="View"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ViewProperty =
            BindableProperty.Create(nameof(View), typeof(SchedulerView), typeof(SfScheduler), SchedulerView.Day, propertyChanged: OnViewChanged);

        /// <summary>
        /// Identifies the <see cref="AllowedViews"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllowedViewsProperty =
            BindableProperty.Create(nameof(AllowedViews), typeof(SchedulerViews), typeof(SfScheduler), SchedulerViews.Default, propertyChanged: OnAllowedViewsChanged);

        /// <summary>
        /// Identifies the <see cref="ShowAllowedViews"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowAllowedViewsProperty =
            BindableProperty.Create(nameof(ShowAllowedViews), typeof(bool), typeof(SfScheduler), false, propertyChanged: OnShowAllowedViewsChanged);

        /// <summary>
        /// Identifies the <see cref="CalendarType"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CalendarTypeProperty =
            BindableProperty.Create(nameof(CalendarType), typeof(CalendarType), typeof(SfScheduler), CalendarType.Gregorian, propertyChanged: OnCalendarTypeChanged);

        /// <summary>
        /// Identifies the <see cref="FirstDayOfWeek"/> bindable property.
        /// </summary>
        public static readonly BindableProperty FirstDayOfWeekProperty =
            BindableProperty.Create(nameof(FirstDayOfWeek), typeof(DayOfWeek), typeof(SfScheduler), DayOfWeek.Sunday, propertyChanged: OnFirstDayOfWeekChanged);

        /// <summary>
        /// Identifies the <see cref="DisplayDate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DisplayDateProperty =
            BindableProperty.Create(nameof(DisplayDate), typeof(DateTime), typeof(SfScheduler), null, propertyChanged: OnDisplayDateChanged, defaultValueCreator: bindable => DateTime.Now);

        /// <summary>
        /// Identifies the <see cref="SelectedDate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime), typeof(SfScheduler), null, propertyChanged: OnSelectedDateChanged);

        /// <summary>
        /// Identifies the <see cref="MinimumDateTime"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MinimumDateTimeProperty =
            BindableProperty.Create(nameof(MinimumDateTime), typeof(DateTime), typeof(SfScheduler), DateTime.MinValue, propertyChanged: OnMinMaxDateChanged);

        /// <summary>
        /// Identifies the <see cref="MaximumDateTime"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MaximumDateTimeProperty =
            BindableProperty.Create(nameof(MaximumDateTime), typeof(DateTime), typeof(SfScheduler), DateTime.MaxValue, propertyChanged: OnMinMaxDateChanged);

        /// <summary>
        /// Identifies the <see cref="TimeZone"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeZoneProperty =
            BindableProperty.Create(nameof(TimeZone), typeof(TimeZoneInfo), typeof(SfScheduler), null, propertyChanged: OnTimeZoneChanged, defaultValueCreator: bindable => TimeZoneInfo.Local);

        /// <summary>
        /// Identifies the <see cref="ShowNavigationArrows"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowNavigationArrowsProperty =
            BindableProperty.Create(nameof(ShowNavigationArrows), typeof(bool), typeof(SfScheduler), true, propertyChanged: OnShowNaviagationArrowsChanged);

        /// <summary>
        /// Identifies the <see cref="ShowDatePickerButton"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowDatePickerButtonProperty =
            BindableProperty.Create(nameof(ShowDatePickerButton), typeof(bool), typeof(SfScheduler), true, propertyChanged: OnShowDatePickerButtonChanged);

        /// <summary>
        /// Identifies the <see cref="ShowTodayButton"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowTodayButtonProperty =
            BindableProperty.Create(nameof(ShowTodayButton), typeof(bool), typeof(SfScheduler), false, propertyChanged: OnShowTodayButtonChanged);

        /// <summary>
        /// Identifies the <see cref="EnableReminder"/> bindable property.
        /// </summary>
        public static readonly BindableProperty EnableReminderProperty =
            BindableProperty.Create(nameof(EnableReminder), typeof(bool), typeof(SfScheduler), false, propertyChanged: OnEnableReminderChanged);

        /// <summary>
        /// Identifies the <see cref="AllowAppointmentDrag"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllowAppointmentDragProperty =
            BindableProperty.Create(nameof(AllowAppointmentDrag), typeof(bool), typeof(SfScheduler), true, propertyChanged: OnAllowAppointmentDragPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="AllowAppointmentResize"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllowAppointmentResizeProperty =
            BindableProperty.Create(nameof(AllowAppointmentResize), typeof(bool), typeof(SfScheduler), false, propertyChanged: OnAllowAppointmentResizeChanged);

        /// <summary>
        /// Identifies the <see cref="IsAppointmentToolTipEnabled"/> bindable property.
        /// </summary>
        public static readonly BindableProperty IsAppointmentToolTipEnabledProperty =
            BindableProperty.Create(nameof(IsAppointmentToolTipEnabled), typeof(bool), typeof(SfScheduler), false, propertyChanged: OnIsAppointmentToolTipEnabledPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentToolTipSettings"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentToolTipSettingsProperty =
            BindableProperty.Create(nameof(AppointmentToolTipSettings), typeof(AppointmentToolTipSettings), typeof(SfScheduler), null, propertyChanged: OnAppointmentToolTipSettingsPropertyChanged, defaultValueCreator: bindable => new AppointmentToolTipSettings());

        /// <summary>
        /// Identifies the <see cref="AppointmentToolTipTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentToolTipTemplateProperty =
            BindableProperty.Create(nameof(AppointmentToolTipTemplate), typeof(DataTemplate), typeof(SfScheduler), null);

        /// <summary>
        /// Identifies the <see cref="AppointmentResizeSettings"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentResizeSettingsProperty =
            BindableProperty.Create(nameof(AppointmentResizeSettings), typeof(AppointmentResizeSettings), typeof(SfScheduler), null, propertyChanged: OnAppointmentResizeSettingsChanged, defaultValueCreator: bindable => new AppointmentResizeSettings());

        /// <summary>
        /// Identifies the <see cref="DragDropSettings"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DragDropSettingsProperty =
            BindableProperty.Create(nameof(DragDropSettings), typeof(DragDropSettings), typeof(SfScheduler), null, defaultValueCreator: bindable => new DragDropSettings());

        /// <summary>
        /// Identifies the <see cref="EnableSwipeNavigation"/> bindable property.
        /// </summary>
        public static readonly BindableProperty EnableSwipeNavigationProperty =
            BindableProperty.Create(nameof(EnableSwipeNavigation), typeof(bool), typeof(SfScheduler), true, propertyChanged: OnEnableSwipeNavigationChanged);

        /// <summary>
        /// Identifies the <see cref="AllowViewNavigation"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllowViewNavigationProperty =
            BindableProperty.Create(nameof(AllowViewNavigation), typeof(bool), typeof(SfScheduler), false);

        /// <summary>
        /// Identifies the <see cref="SuspendAppointmentUpdate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SuspendAppointmentUpdateProperty =
            BindableProperty.Create(nameof(SuspendAppointmentUpdate), typeof(bool), typeof(SfScheduler), false, propertyChanged: OnSuspendAppointmentsUpdatePropertyChanged);

        /// <summary>
        /// Identifies the <see cref="ShowBusyIndicator"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowBusyIndicatorProperty =
            BindableProperty.Create(nameof(ShowBusyIndicator), typeof(bool), typeof(SfScheduler), false, propertyChanged: OnShowBusyIndicatoryChanged);

        /// <summary>
        /// Identifies the <see cref="BusyIndicatorTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BusyIndicatorTemplateProperty =
            BindableProperty.Create(nameof(BusyIndicatorTemplate), typeof(DataTemplate), typeof(SfScheduler), null, propertyChanged: OnBusyIndicatorTemplateChanged);

        /// <summary>
        /// Identifies the <see cref="ShowWeekNumber"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowWeekNumberProperty =
            BindableProperty.Create(nameof(ShowWeekNumber), typeof(bool), typeof(SfScheduler), false);

        /// <summary>
        /// Identifies the <see cref="WeekNumberStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty WeekNumberStyleProperty =
            BindableProperty.Create(nameof(WeekNumberStyle), typeof(SchedulerWeekNumberStyle), typeof(SfScheduler), null, defaultValueCreator: bindable => new SchedulerWeekNumberStyle());

        /// <summary>
        /// Identifies the <see cref="CellBorderBrush"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CellBorderBrushProperty =
            BindableProperty.Create(nameof(CellBorderBrush), typeof(Brush), typeof(SfScheduler), null, propertyChanged: OnCellBorderBrushChanged, defaultValueCreator: bindable => new SolidColorBrush(Colors.LightGray));

        /// <summary>
        /// Identifies the <see cref="TodayHighlightBrush"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TodayHighlightBrushProperty =
            BindableProperty.Create(nameof(TodayHighlightBrush), typeof(Brush), typeof(SfScheduler), null, propertyChanged: OnTodayHighlightChanged, defaultValueCreator: bindable => new SolidColorBrush(Color.FromArgb("#6750A4")));

        /// <summary>
        /// Identifies the <see cref="TodayTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TodayTextStyleProperty =
            BindableProperty.Create(nameof(TodayTextStyle), typeof(SchedulerTextStyle), typeof(SfScheduler), null, propertyChanged: OnTodayTextStyleChanged, defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="DisabledDateTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DisabledDateTextStyleProperty =
            BindableProperty.Create(nameof(DisabledDateTextStyle), typeof(SchedulerTextStyle), typeof(SfScheduler), null, propertyChanged: OnDisableDateStyleChanged, defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="DisabledDateBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DisabledDateBackgroundProperty =
            BindableProperty.Create(nameof(DisabledDateBackground), typeof(Brush), typeof(SfScheduler), null, propertyChanged: OnDisableDateBackgroundChanged, defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="SelectedCellBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectedCellBackgroundProperty =
            BindableProperty.Create(nameof(SelectedCellBackground), typeof(Brush), typeof(SfScheduler), null, propertyChanged: OnSelectionColorChanged, defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="SelectedAppointmentBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectedAppointmentBackgroundProperty =
            BindableProperty.Create(nameof(SelectedAppointmentBackground), typeof(Brush), typeof(SfScheduler), null, defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="AppointmentTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentTextStyleProperty =
            BindableProperty.Create(nameof(AppointmentTextStyle), typeof(SchedulerTextStyle), typeof(SfScheduler), null, propertyChanged: OnAppointmentTextStyleChanged, defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="AppointmentBorderStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentBorderStyleProperty =
            BindableProperty.Create(nameof(AppointmentBorderStyle), typeof(SchedulerAppointmentBorderStyle), typeof(SfScheduler), null, propertyChanged: OnAppointmentBorderStyleChanged, defaultValueCreator: bindable => new SchedulerAppointmentBorderStyle());

        /// <summary>
        /// Identifies the <see cref="ContextMenuTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ContextMenuTextStyleProperty =
            BindableProperty.Create(nameof(ContextMenuTextStyle), typeof(SchedulerTextStyle), typeof(SfScheduler), null, defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="ContextMenuBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ContextMenuBackgroundProperty =
            BindableProperty.Create(nameof(ContextMenuBackground), typeof(Brush), typeof(SfScheduler), null, defaultValueCreator: bindable => new SolidColorBrush(Colors.White));

        /// <summary>
        /// Identifies the <see cref="CellSelectionView"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CellSelectionViewProperty =
            BindableProperty.Create(nameof(CellSelectionView), typeof(SchedulerCellSelectionView), typeof(SfScheduler), null, propertyChanged: OnCellSelectionPropertyChanged, defaultValueCreator: bindable => new SchedulerCellSelectionView());

        /// <summary>
        /// Identifies the <see cref="HeaderView"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HeaderViewProperty =
            BindableProperty.Create(nameof(HeaderView), typeof(SchedulerHeaderView), typeof(SfScheduler), null, defaultValueCreator: bindable => new SchedulerHeaderView());

        /// <summary>
        /// Identifies the <see cref="DaysView"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DaysViewProperty =
            BindableProperty.Create(nameof(DaysView), typeof(SchedulerDaysView), typeof(SfScheduler), null, defaultValueCreator: bindable => new SchedulerDaysView());

        /// <summary>
        /// Identifies the <see cref="TimelineView"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimelineViewProperty =
            BindableProperty.Create(nameof(TimelineView), typeof(SchedulerTimelineView), typeof(SfScheduler), null, defaultValueCreator: bindable => new SchedulerTimelineView());

        /// <summary>
        /// Identifies the <see cref="MonthView"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MonthViewProperty =
            BindableProperty.Create(nameof(MonthView), typeof(SchedulerMonthView), typeof(SfScheduler), null, defaultValueCreator: bindable => new SchedulerMonthView());

        /// <summary>
        /// Identifies the <see cref="AgendaView"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AgendaViewProperty =
            BindableProperty.Create(nameof(AgendaView), typeof(SchedulerAgendaView), typeof(SfScheduler), null, defaultValueCreator: bindable => new SchedulerAgendaView());

        /// <summary>
        /// Identifies the <see cref="ResourceView"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ResourceViewProperty =
            BindableProperty.Create(nameof(ResourceView), typeof(SchedulerResourceView), typeof(SfScheduler), null, defaultValueCreator: bindable => new SchedulerResourceView());

        /// <summary>
        /// Identifies the <see cref="SchedulerHoverColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty SchedulerHoverColorProperty =
            BindableProperty.Create(nameof(SchedulerHoverColor), typeof(Color), typeof(SfScheduler), Colors.LightGray);

        /// <summary>
        /// Identifies the <see cref="MoreAppointmentIndicatorColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty MoreAppointmentIndicatorColorProperty =
            BindableProperty.Create(nameof(MoreAppointmentIndicatorColor), typeof(Color), typeof(SfScheduler), Colors.Gray);

        /// <summary>
        /// Identifies the <see cref="AgendaViewAppointmentTextColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AgendaViewAppointmentTextColorProperty =
            BindableProperty.Create(nameof(AgendaViewAppointmentTextColor), typeof(Color), typeof(SfScheduler), Colors.Black);

        /// <summary>
        /// Identifies the <see cref="SchedulerAppointmentBackground"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty SchedulerAppointmentBackgroundProperty =
            BindableProperty.Create(nameof(SchedulerAppointmentBackground), typeof(Color), typeof(SfScheduler), Color.FromArgb("#6750A4"), propertyChanged: OnSchedulerAppointmentBackgroundChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentEditorColorPickerBackground"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AppointmentEditorColorPickerBackgroundProperty =
            BindableProperty.Create(nameof(AppointmentEditorColorPickerBackground), typeof(Color), typeof(SfScheduler), Colors.White, propertyChanged: OnAppointmentEditorColorPickerBackgroundChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentEditorContentTextColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AppointmentEditorContentTextColorProperty =
            BindableProperty.Create(nameof(AppointmentEditorContentTextColor), typeof(Color), typeof(SfScheduler), Colors.Black, propertyChanged: OnAppointmentEditorContentTextColorChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentEditorLabelTextColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AppointmentEditorLabelTextColorProperty =
            BindableProperty.Create(nameof(AppointmentEditorLabelTextColor), typeof(Color), typeof(SfScheduler), Colors.Black, propertyChanged: OnAppointmentEditorLabelTextColorChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentEditorMobileBorderColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AppointmentEditorMobileBorderColorProperty =
            BindableProperty.Create(nameof(AppointmentEditorMobileBorderColor), typeof(Color), typeof(SfScheduler), Colors.Gray, propertyChanged: OnAppointmentEditorMobileBorderColorChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentEditorReminderBorderColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AppointmentEditorReminderBorderColorProperty =
            BindableProperty.Create(nameof(AppointmentEditorReminderBorderColor), typeof(Color), typeof(SfScheduler), Colors.Gray, propertyChanged: OnAppointmentEditorReminderBorderColorChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentEditorReminderTextColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AppointmentEditorReminderTextColorProperty =
            BindableProperty.Create(nameof(AppointmentEditorReminderTextColor), typeof(Color), typeof(SfScheduler), Colors.Black, propertyChanged: OnAppointmentEditorReminderColorChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentEditorReminderIconColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AppointmentEditorReminderIconColorProperty =
            BindableProperty.Create(nameof(AppointmentEditorReminderIconColor), typeof(Color), typeof(SfScheduler), Colors.Black, propertyChanged: OnAppointmentEditorReminderColorChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentEditorReminderDisabledColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AppointmentEditorReminderDisabledColorProperty =
            BindableProperty.Create(nameof(AppointmentEditorReminderDisabledColor), typeof(Color), typeof(SfScheduler), Colors.Gray, propertyChanged: OnAppointmentEditorReminderColorChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentEditorDesktopHeaderBackground"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AppointmentEditorDesktopHeaderBackgroundProperty =
            BindableProperty.Create(nameof(AppointmentEditorDesktopHeaderBackground), typeof(Color), typeof(SfScheduler), Colors.White, propertyChanged: OnAppointmentEditorDesktopHeaderBackgroundChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentEditorMobileHeaderBackground"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AppointmentEditorMobileHeaderBackgroundProperty =
            BindableProperty.Create(nameof(AppointmentEditorMobileHeaderBackground), typeof(Color), typeof(SfScheduler), Colors.White, propertyChanged: OnAppointmentEditorMobileHeaderBackgroundChanged);

        /// <summary>
        /// Identifies the <see cref="AppointmentEditorMobileContentBackground"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AppointmentEditorMobileContentBackgroundProperty =
            BindableProperty.Create(nameof(AppointmentEditorMobileContentBackground), typeof(Color), typeof(SfScheduler), Colors.White, propertyChanged: OnAppointmentEditorMobileContentBackgroundChanged);

        /// <summary>
        /// Gets or sets the AppointmentsSource.
        /// </summary>
        public object AppointmentsSource
        {
            get { return this.GetValue(AppointmentsSourceProperty); }
            set { this.SetValue(AppointmentsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentMapping.
        /// </summary>
        public SchedulerAppointmentMapping AppointmentMapping
        {
            get { return (SchedulerAppointmentMapping)this.GetValue(AppointmentMappingProperty); }
            set { this.SetValue(AppointmentMappingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the View.
        /// </summary>
        public SchedulerView View
        {
            get { return (SchedulerView)this.GetValue(ViewProperty); }
            set { this.SetValue(ViewProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AllowedViews.
        /// </summary>
        public SchedulerViews AllowedViews
        {
            get { return (SchedulerViews)this.GetValue(AllowedViewsProperty); }
            set { this.SetValue(AllowedViewsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowAllowedViews.
        /// </summary>
        public bool ShowAllowedViews
        {
            get { return (bool)this.GetValue(ShowAllowedViewsProperty); }
            set { this.SetValue(ShowAllowedViewsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the CalendarType.
        /// </summary>
        public CalendarType CalendarType
        {
            get { return (CalendarType)this.GetValue(CalendarTypeProperty); }
            set { this.SetValue(CalendarTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the FirstDayOfWeek.
        /// </summary>
        public DayOfWeek FirstDayOfWeek
        {
            get { return (DayOfWeek)this.GetValue(FirstDayOfWeekProperty); }
            set { this.SetValue(FirstDayOfWeekProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DisplayDate.
        /// </summary>
        public DateTime DisplayDate
        {
            get { return (DateTime)this.GetValue(DisplayDateProperty); }
            set { this.SetValue(DisplayDateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SelectedDate.
        /// </summary>
        public DateTime? SelectedDate
        {
            get { return (DateTime?)this.GetValue(SelectedDateProperty); }
            set { this.SetValue(SelectedDateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the MinimumDateTime.
        /// </summary>
        public DateTime MinimumDateTime
        {
            get { return (DateTime)this.GetValue(MinimumDateTimeProperty); }
            set { this.SetValue(MinimumDateTimeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the MaximumDateTime.
        /// </summary>
        public DateTime MaximumDateTime
        {
            get { return (DateTime)this.GetValue(MaximumDateTimeProperty); }
            set { this.SetValue(MaximumDateTimeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeZone.
        /// </summary>
        public TimeZoneInfo TimeZone
        {
            get { return (TimeZoneInfo)this.GetValue(TimeZoneProperty); }
            set { this.SetValue(TimeZoneProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowNavigationArrows.
        /// </summary>
        public bool ShowNavigationArrows
        {
            get { return (bool)this.GetValue(ShowNavigationArrowsProperty); }
            set { this.SetValue(ShowNavigationArrowsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowDatePickerButton.
        /// </summary>
        public bool ShowDatePickerButton
        {
            get { return (bool)this.GetValue(ShowDatePickerButtonProperty); }
            set { this.SetValue(ShowDatePickerButtonProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowTodayButton.
        /// </summary>
        public bool ShowTodayButton
        {
            get { return (bool)this.GetValue(ShowTodayButtonProperty); }
            set { this.SetValue(ShowTodayButtonProperty, value); }
        }

        /// <summary>
        /// Gets or sets the EnableReminder.
        /// </summary>
        public bool EnableReminder
        {
            get { return (bool)this.GetValue(EnableReminderProperty); }
            set { this.SetValue(EnableReminderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AllowAppointmentDrag.
        /// </summary>
        public bool AllowAppointmentDrag
        {
            get { return (bool)this.GetValue(AllowAppointmentDragProperty); }
            set { this.SetValue(AllowAppointmentDragProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AllowAppointmentResize.
        /// </summary>
        public bool AllowAppointmentResize
        {
            get { return (bool)this.GetValue(AllowAppointmentResizeProperty); }
            set { this.SetValue(AllowAppointmentResizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the IsAppointmentToolTipEnabled.
        /// </summary>
        public bool IsAppointmentToolTipEnabled
        {
            get { return (bool)this.GetValue(IsAppointmentToolTipEnabledProperty); }
            set { this.SetValue(IsAppointmentToolTipEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentToolTipSettings.
        /// </summary>
        public AppointmentToolTipSettings AppointmentToolTipSettings
        {
            get { return (AppointmentToolTipSettings)this.GetValue(AppointmentToolTipSettingsProperty); }
            set { this.SetValue(AppointmentToolTipSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentToolTipTemplate.
        /// </summary>
        public DataTemplate AppointmentToolTipTemplate
        {
            get { return (DataTemplate)this.GetValue(AppointmentToolTipTemplateProperty); }
            set { this.SetValue(AppointmentToolTipTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentResizeSettings.
        /// </summary>
        public AppointmentResizeSettings AppointmentResizeSettings
        {
            get { return (AppointmentResizeSettings)this.GetValue(AppointmentResizeSettingsProperty); }
            set { this.SetValue(AppointmentResizeSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DragDropSettings.
        /// </summary>
        public DragDropSettings DragDropSettings
        {
            get { return (DragDropSettings)this.GetValue(DragDropSettingsProperty); }
            set { this.SetValue(DragDropSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the EnableSwipeNavigation.
        /// </summary>
        public bool EnableSwipeNavigation
        {
            get { return (bool)this.GetValue(EnableSwipeNavigationProperty); }
            set { this.SetValue(EnableSwipeNavigationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AllowViewNavigation.
        /// </summary>
        public bool AllowViewNavigation
        {
            get { return (bool)this.GetValue(AllowViewNavigationProperty); }
            set { this.SetValue(AllowViewNavigationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SuspendAppointmentUpdate.
        /// </summary>
        public bool SuspendAppointmentUpdate
        {
            get { return (bool)this.GetValue(SuspendAppointmentUpdateProperty); }
            set { this.SetValue(SuspendAppointmentUpdateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowBusyIndicator.
        /// </summary>
        public bool ShowBusyIndicator
        {
            get { return (bool)this.GetValue(ShowBusyIndicatorProperty); }
            set { this.SetValue(ShowBusyIndicatorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the BusyIndicatorTemplate.
        /// </summary>
        public DataTemplate BusyIndicatorTemplate
        {
            get { return (DataTemplate)this.GetValue(BusyIndicatorTemplateProperty); }
            set { this.SetValue(BusyIndicatorTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowWeekNumber.
        /// </summary>
        public bool ShowWeekNumber
        {
            get { return (bool)this.GetValue(ShowWeekNumberProperty); }
            set { this.SetValue(ShowWeekNumberProperty, value); }
        }

        /// <summary>
        /// Gets or sets the WeekNumberStyle.
        /// </summary>
        public SchedulerWeekNumberStyle WeekNumberStyle
        {
            get { return (SchedulerWeekNumberStyle)this.GetValue(WeekNumberStyleProperty); }
            set { this.SetValue(WeekNumberStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the CellBorderBrush.
        /// </summary>
        public Brush CellBorderBrush
        {
            get { return (Brush)this.GetValue(CellBorderBrushProperty); }
            set { this.SetValue(CellBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TodayHighlightBrush.
        /// </summary>
        public Brush TodayHighlightBrush
        {
            get { return (Brush)this.GetValue(TodayHighlightBrushProperty); }
            set { this.SetValue(TodayHighlightBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TodayTextStyle.
        /// </summary>
        public SchedulerTextStyle TodayTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TodayTextStyleProperty); }
            set { this.SetValue(TodayTextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DisabledDateTextStyle.
        /// </summary>
        public SchedulerTextStyle DisabledDateTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(DisabledDateTextStyleProperty); }
            set { this.SetValue(DisabledDateTextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DisabledDateBackground.
        /// </summary>
        public Brush DisabledDateBackground
        {
            get { return (Brush)this.GetValue(DisabledDateBackgroundProperty); }
            set { this.SetValue(DisabledDateBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SelectedCellBackground.
        /// </summary>
        public Brush SelectedCellBackground
        {
            get { return (Brush)this.GetValue(SelectedCellBackgroundProperty); }
            set { this.SetValue(SelectedCellBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SelectedAppointmentBackground.
        /// </summary>
        public Brush SelectedAppointmentBackground
        {
            get { return (Brush)this.GetValue(SelectedAppointmentBackgroundProperty); }
            set { this.SetValue(SelectedAppointmentBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentTextStyle.
        /// </summary>
        public SchedulerTextStyle AppointmentTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(AppointmentTextStyleProperty); }
            set { this.SetValue(AppointmentTextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentBorderStyle.
        /// </summary>
        public SchedulerAppointmentBorderStyle AppointmentBorderStyle
        {
            get { return (SchedulerAppointmentBorderStyle)this.GetValue(AppointmentBorderStyleProperty); }
            set { this.SetValue(AppointmentBorderStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ContextMenuTextStyle.
        /// </summary>
        public SchedulerTextStyle ContextMenuTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(ContextMenuTextStyleProperty); }
            set { this.SetValue(ContextMenuTextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ContextMenuBackground.
        /// </summary>
        public Brush ContextMenuBackground
        {
            get { return (Brush)this.GetValue(ContextMenuBackgroundProperty); }
            set { this.SetValue(ContextMenuBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the CellSelectionView.
        /// </summary>
        public SchedulerCellSelectionView CellSelectionView
        {
            get { return (SchedulerCellSelectionView)this.GetValue(CellSelectionViewProperty); }
            set { this.SetValue(CellSelectionViewProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HeaderView.
        /// </summary>
        public SchedulerHeaderView HeaderView
        {
            get { return (SchedulerHeaderView)this.GetValue(HeaderViewProperty); }
            set { this.SetValue(HeaderViewProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DaysView.
        /// </summary>
        public SchedulerDaysView DaysView
        {
            get { return (SchedulerDaysView)this.GetValue(DaysViewProperty); }
            set { this.SetValue(DaysViewProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimelineView.
        /// </summary>
        public SchedulerTimelineView TimelineView
        {
            get { return (SchedulerTimelineView)this.GetValue(TimelineViewProperty); }
            set { this.SetValue(TimelineViewProperty, value); }
        }

        /// <summary>
        /// Gets or sets the MonthView.
        /// </summary>
        public SchedulerMonthView MonthView
        {
            get { return (SchedulerMonthView)this.GetValue(MonthViewProperty); }
            set { this.SetValue(MonthViewProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AgendaView.
        /// </summary>
        public SchedulerAgendaView AgendaView
        {
            get { return (SchedulerAgendaView)this.GetValue(AgendaViewProperty); }
            set { this.SetValue(AgendaViewProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ResourceView.
        /// </summary>
        public SchedulerResourceView ResourceView
        {
            get { return (SchedulerResourceView)this.GetValue(ResourceViewProperty); }
            set { this.SetValue(ResourceViewProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SchedulerHoverColor.
        /// </summary>
        internal Color SchedulerHoverColor
        {
            get { return (Color)this.GetValue(SchedulerHoverColorProperty); }
            set { this.SetValue(SchedulerHoverColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the MoreAppointmentIndicatorColor.
        /// </summary>
        internal Color MoreAppointmentIndicatorColor
        {
            get { return (Color)this.GetValue(MoreAppointmentIndicatorColorProperty); }
            set { this.SetValue(MoreAppointmentIndicatorColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AgendaViewAppointmentTextColor.
        /// </summary>
        internal Color AgendaViewAppointmentTextColor
        {
            get { return (Color)this.GetValue(AgendaViewAppointmentTextColorProperty); }
            set { this.SetValue(AgendaViewAppointmentTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SchedulerAppointmentBackground.
        /// </summary>
        internal Color SchedulerAppointmentBackground
        {
            get { return (Color)this.GetValue(SchedulerAppointmentBackgroundProperty); }
            set { this.SetValue(SchedulerAppointmentBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentEditorColorPickerBackground.
        /// </summary>
        internal Color AppointmentEditorColorPickerBackground
        {
            get { return (Color)this.GetValue(AppointmentEditorColorPickerBackgroundProperty); }
            set { this.SetValue(AppointmentEditorColorPickerBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentEditorContentTextColor.
        /// </summary>
        internal Color AppointmentEditorContentTextColor
        {
            get { return (Color)this.GetValue(AppointmentEditorContentTextColorProperty); }
            set { this.SetValue(AppointmentEditorContentTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentEditorLabelTextColor.
        /// </summary>
        internal Color AppointmentEditorLabelTextColor
        {
            get { return (Color)this.GetValue(AppointmentEditorLabelTextColorProperty); }
            set { this.SetValue(AppointmentEditorLabelTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentEditorMobileBorderColor.
        /// </summary>
        internal Color AppointmentEditorMobileBorderColor
        {
            get { return (Color)this.GetValue(AppointmentEditorMobileBorderColorProperty); }
            set { this.SetValue(AppointmentEditorMobileBorderColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentEditorReminderBorderColor.
        /// </summary>
        internal Color AppointmentEditorReminderBorderColor
        {
            get { return (Color)this.GetValue(AppointmentEditorReminderBorderColorProperty); }
            set { this.SetValue(AppointmentEditorReminderBorderColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentEditorReminderTextColor.
        /// </summary>
        internal Color AppointmentEditorReminderTextColor
        {
            get { return (Color)this.GetValue(AppointmentEditorReminderTextColorProperty); }
            set { this.SetValue(AppointmentEditorReminderTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentEditorReminderIconColor.
        /// </summary>
        internal Color AppointmentEditorReminderIconColor
        {
            get { return (Color)this.GetValue(AppointmentEditorReminderIconColorProperty); }
            set { this.SetValue(AppointmentEditorReminderIconColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentEditorReminderDisabledColor.
        /// </summary>
        internal Color AppointmentEditorReminderDisabledColor
        {
            get { return (Color)this.GetValue(AppointmentEditorReminderDisabledColorProperty); }
            set { this.SetValue(AppointmentEditorReminderDisabledColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentEditorDesktopHeaderBackground.
        /// </summary>
        internal Color AppointmentEditorDesktopHeaderBackground
        {
            get { return (Color)this.GetValue(AppointmentEditorDesktopHeaderBackgroundProperty); }
            set { this.SetValue(AppointmentEditorDesktopHeaderBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentEditorMobileHeaderBackground.
        /// </summary>
        internal Color AppointmentEditorMobileHeaderBackground
        {
            get { return (Color)this.GetValue(AppointmentEditorMobileHeaderBackgroundProperty); }
            set { this.SetValue(AppointmentEditorMobileHeaderBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentEditorMobileContentBackground.
        /// </summary>
        internal Color AppointmentEditorMobileContentBackground
        {
            get { return (Color)this.GetValue(AppointmentEditorMobileContentBackgroundProperty); }
            set { this.SetValue(AppointmentEditorMobileContentBackgroundProperty, value); }
        }

        #endregion
    }
}
