// Stands in for the vendor's SfTimePicker and SfDateTimePicker: time/date pickers built on MAUI's TimePicker and DatePicker that keep their selection.
namespace Syncfusion.Maui.Picker
{
    public partial class SfTimePicker : ContentView
    {
        public static readonly BindableProperty SelectedTimeProperty = BindableProperty.Create(nameof(SelectedTime), typeof(TimeSpan?), typeof(SfTimePicker), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfTimePicker)b).OnSelectedTimeChanged((TimeSpan?)o, (TimeSpan?)n));
        /// <summary>
        /// Mode and IsOpen are only stored in this stub and change nothing on screen; the library
        /// opens the time picker in a dialog when Mode is a dialog mode and IsOpen is true.
        /// </summary>
        public static readonly BindableProperty ModeProperty = BindableProperty.Create(nameof(Mode), typeof(PickerMode), typeof(SfTimePicker), PickerMode.Default);
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfTimePicker), false, BindingMode.TwoWay);
        public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(PickerTimeFormat), typeof(SfTimePicker), PickerTimeFormat.Default, propertyChanged: (b, o, n) => ((SfTimePicker)b).picker.Format = DateTimeFormats.ToPattern((PickerTimeFormat)n));

        readonly TimePicker picker = new TimePicker();
        bool syncing;

        public SfTimePicker()
        {
            picker.PropertyChanged += (s, e) =>
            {
                if (!syncing && e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    SelectedTime = picker.Time;
                }
            };
            Content = picker;
        }

        public event EventHandler<TimePickerSelectionChangedEventArgs> SelectionChanged;

        public TimeSpan? SelectedTime { get => (TimeSpan?)GetValue(SelectedTimeProperty); set => SetValue(SelectedTimeProperty, value); }
        public PickerMode Mode { get => (PickerMode)GetValue(ModeProperty); set => SetValue(ModeProperty, value); }
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public PickerTimeFormat Format { get => (PickerTimeFormat)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }

        void OnSelectedTimeChanged(TimeSpan? oldTime, TimeSpan? newTime)
        {
            syncing = true;
            picker.Time = newTime ?? TimeSpan.Zero;
            syncing = false;
            SelectionChanged?.Invoke(this, new TimePickerSelectionChangedEventArgs(oldTime, newTime));
        }
    }

    public partial class SfDateTimePicker : ContentView
    {
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(SfDateTimePicker), null, BindingMode.TwoWay, coerceValue: (b, v) => ((SfDateTimePicker)b).Coerce((DateTime?)v), propertyChanged: (b, o, n) => ((SfDateTimePicker)b).OnSelectedDateChanged((DateTime?)o, (DateTime?)n));
        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(SfDateTimePicker), new DateTime(1900, 1, 1), propertyChanged: (b, o, n) => ((SfDateTimePicker)b).OnRangeChanged());
        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(SfDateTimePicker), new DateTime(2100, 12, 31), propertyChanged: (b, o, n) => ((SfDateTimePicker)b).OnRangeChanged());
        public static readonly BindableProperty DateFormatProperty = BindableProperty.Create(nameof(DateFormat), typeof(PickerDateFormat), typeof(SfDateTimePicker), PickerDateFormat.Default, propertyChanged: (b, o, n) => ((SfDateTimePicker)b).datePicker.Format = DateTimeFormats.ToPattern((PickerDateFormat)n));
        public static readonly BindableProperty TimeFormatProperty = BindableProperty.Create(nameof(TimeFormat), typeof(PickerTimeFormat), typeof(SfDateTimePicker), PickerTimeFormat.Default, propertyChanged: (b, o, n) => ((SfDateTimePicker)b).timePicker.Format = DateTimeFormats.ToPattern((PickerTimeFormat)n));

        readonly DatePicker datePicker = new DatePicker();
        readonly TimePicker timePicker = new TimePicker();
        bool syncing;

        public SfDateTimePicker()
        {
            datePicker.DateSelected += (s, e) => Compose();
            timePicker.PropertyChanged += (s, e) => { if (e.PropertyName == TimePicker.TimeProperty.PropertyName) Compose(); };
            Content = new HorizontalStackLayout { Spacing = 8, Children = { datePicker, timePicker } };
        }

        public event EventHandler<DateTimePickerSelectionChangedEventArgs> SelectionChanged;

        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
        public DateTime MaximumDate { get => (DateTime)GetValue(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }
        public PickerDateFormat DateFormat { get => (PickerDateFormat)GetValue(DateFormatProperty); set => SetValue(DateFormatProperty, value); }
        public PickerTimeFormat TimeFormat { get => (PickerTimeFormat)GetValue(TimeFormatProperty); set => SetValue(TimeFormatProperty, value); }

        /// <summary>
        /// HeaderView, ColumnHeaderView and SelectionView are never read in this stub, so they
        /// style nothing; the library uses them for its header, column headers and selected row.
        /// </summary>
        public DateTimePickerHeaderView HeaderView { get; set; } = new DateTimePickerHeaderView();

        public DateTimePickerColumnHeaderView ColumnHeaderView { get; set; } = new DateTimePickerColumnHeaderView();

        public PickerSelectionView SelectionView { get; set; } = new PickerSelectionView();

        object Coerce(DateTime? value)
        {
            if (value == null)
            {
                return null;
            }

            return value.Value < MinimumDate ? MinimumDate : value.Value > MaximumDate ? MaximumDate : value.Value;
        }

        void OnRangeChanged()
        {
            datePicker.MinimumDate = MinimumDate;
            datePicker.MaximumDate = MaximumDate;
            CoerceValue(SelectedDateProperty);
        }

        void Compose()
        {
            if (!syncing && datePicker.Date is DateTime date)
            {
                SelectedDate = date.Date + (timePicker.Time ?? TimeSpan.Zero);
            }
        }

        void OnSelectedDateChanged(DateTime? oldDate, DateTime? newDate)
        {
            syncing = true;
            datePicker.Date = newDate?.Date ?? DateTime.Today;
            timePicker.Time = newDate?.TimeOfDay ?? TimeSpan.Zero;
            syncing = false;
            SelectionChanged?.Invoke(this, new DateTimePickerSelectionChangedEventArgs(oldDate, newDate));
        }
    }

    internal static class DateTimeFormats
    {
        internal static string ToPattern(PickerDateFormat format) => format == PickerDateFormat.Default ? "d" : format.ToString().Replace('_', ' ');

        internal static string ToPattern(PickerTimeFormat format) => format == PickerTimeFormat.Default ? "t" : format.ToString().Replace("_tt", " tt").Replace('_', ':');
    }
}
