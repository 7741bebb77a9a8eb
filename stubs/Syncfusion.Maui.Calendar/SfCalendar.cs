// Stands in for the vendor's SfCalendar: a month/year calendar that keeps its SelectedDate and DisplayDate.
using System.Globalization;
using Syncfusion.Maui.Calendar.Internals;

namespace Syncfusion.Maui.Calendar
{
    public enum CalendarView { Month, Year, Decade, Century }

    public enum CalendarMode { Default, Dialog, RelativeDialog }

    public enum CalendarIdentifier { Gregorian, Hijri, Korean, Persian, Taiwan, ThaiBuddhist, UmAlQura }

    public partial class CalendarSelectionChangedEventArgs : EventArgs
    {
        public CalendarSelectionChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }

    public partial class SfCalendar : ContentView
    {
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(SfCalendar), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfCalendar)b).OnSelectedDateChanged((DateTime?)o, (DateTime?)n));
        public static readonly BindableProperty DisplayDateProperty = BindableProperty.Create(nameof(DisplayDate), typeof(DateTime), typeof(SfCalendar), DateTime.Today, propertyChanged: (b, o, n) => ((SfCalendar)b).Render());
        public static readonly BindableProperty ViewProperty = BindableProperty.Create(nameof(View), typeof(CalendarView), typeof(SfCalendar), CalendarView.Month, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfCalendar)b).Render());
        public static readonly BindableProperty AllowViewNavigationProperty = BindableProperty.Create(nameof(AllowViewNavigation), typeof(bool), typeof(SfCalendar), true);
        public static readonly BindableProperty IdentifierProperty = BindableProperty.Create(nameof(Identifier), typeof(CalendarIdentifier), typeof(SfCalendar), CalendarIdentifier.Gregorian, propertyChanged: (b, o, n) => ((SfCalendar)b).Render());
        public static readonly BindableProperty ModeProperty = BindableProperty.Create(nameof(Mode), typeof(CalendarMode), typeof(SfCalendar), CalendarMode.Default, propertyChanged: (b, o, n) => ((SfCalendar)b).UpdateVisibility());
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfCalendar), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfCalendar)b).UpdateVisibility());

        readonly Label title = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };
        readonly Grid cells = new Grid();
        readonly VerticalStackLayout body = new VerticalStackLayout();

        public SfCalendar()
        {
            var previous = new Button { Text = "‹", BackgroundColor = Colors.Transparent, TextColor = Colors.Black };
            var next = new Button { Text = "›", BackgroundColor = Colors.Transparent, TextColor = Colors.Black };
            previous.Clicked += (s, e) => Move(-1);
            next.Clicked += (s, e) => Move(1);
            var titleTap = new TapGestureRecognizer();
            titleTap.Tapped += (s, e) => { if (AllowViewNavigation && View < CalendarView.Century) View++; };
            title.GestureRecognizers.Add(titleTap);
            var header = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
            header.Add(previous, 0, 0);
            header.Add(title, 1, 0);
            header.Add(next, 2, 0);
            body.Add(header);
            body.Add(cells);
            Content = body;
            Render();
        }

        public event EventHandler<CalendarSelectionChangedEventArgs> SelectionChanged;

        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public DateTime DisplayDate { get => (DateTime)GetValue(DisplayDateProperty); set => SetValue(DisplayDateProperty, value); }
        public CalendarView View { get => (CalendarView)GetValue(ViewProperty); set => SetValue(ViewProperty, value); }
        public bool AllowViewNavigation { get => (bool)GetValue(AllowViewNavigationProperty); set => SetValue(AllowViewNavigationProperty, value); }
        public CalendarIdentifier Identifier { get => (CalendarIdentifier)GetValue(IdentifierProperty); set => SetValue(IdentifierProperty, value); }
        public CalendarMode Mode { get => (CalendarMode)GetValue(ModeProperty); set => SetValue(ModeProperty, value); }

        /// <summary>In the dialog modes, whether the calendar shows.</summary>
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

        /// <summary>What a tap on a cell does: in the month view it selects the date; otherwise it drills into that month/year.</summary>
        internal void OnCellTapped(DateTime date)
        {
            if (View == CalendarView.Month)
            {
                SelectedDate = date.Date;
                DisplayDate = date.Date;
                if (Mode != CalendarMode.Default)
                {
                    IsOpen = false;
                }
            }
            else if (AllowViewNavigation)
            {
                DisplayDate = date;
                View--;
            }
        }

        void OnSelectedDateChanged(DateTime? oldDate, DateTime? newDate)
        {
            Render();
            SelectionChanged?.Invoke(this, new CalendarSelectionChangedEventArgs(oldDate, newDate));
        }

        void Move(int step)
        {
            DisplayDate = View switch
            {
                CalendarView.Month => DisplayDate.AddMonths(step),
                CalendarView.Year => DisplayDate.AddYears(step),
                CalendarView.Decade => DisplayDate.AddYears(10 * step),
                _ => DisplayDate.AddYears(100 * step),
            };
        }

        System.Globalization.Calendar GetCalendar() => Identifier switch
        {
            CalendarIdentifier.Hijri => new HijriCalendar(),
            CalendarIdentifier.Korean => new KoreanCalendar(),
            CalendarIdentifier.Persian => new PersianCalendar(),
            CalendarIdentifier.Taiwan => new TaiwanCalendar(),
            CalendarIdentifier.ThaiBuddhist => new ThaiBuddhistCalendar(),
            CalendarIdentifier.UmAlQura => new UmAlQuraCalendar(),
            _ => new GregorianCalendar(),
        };

        void UpdateVisibility()
        {
            // In the dialog modes this stub only shows or hides the calendar in place; the vendor
            // control opens it as a pop-up instead.
            body.IsVisible = Mode == CalendarMode.Default || IsOpen;
        }

        void Render()
        {
            var culture = CultureInfo.CurrentCulture;
            var calendar = GetCalendar();
            cells.Children.Clear();
            cells.RowDefinitions.Clear();
            cells.ColumnDefinitions.Clear();
            var dates = new List<(DateTime Date, string Text, bool Dim)>();
            int columns;
            if (View == CalendarView.Month)
            {
                columns = 7;
                title.Text = $"{calendar.GetYear(DisplayDate)} / {calendar.GetMonth(DisplayDate)}";
                var first = culture.DateTimeFormat.FirstDayOfWeek;
                for (var i = 0; i < 7; i++)
                {
                    cells.Add(new Label { Text = culture.DateTimeFormat.GetShortestDayName((DayOfWeek)(((int)first + i) % 7)), HorizontalTextAlignment = TextAlignment.Center }, i, 0);
                }

                // Day numbers and the title come from the chosen calendar system, but the grid and
                // the dimming follow Gregorian months. So for a Hijri or Persian identifier, one
                // grid spans parts of two of that system's months. The vendor control lays out
                // that system's own months.
                dates.AddRange(CalendarViewHelper.GetMonthDates(DisplayDate, first).Select(d => (d, calendar.GetDayOfMonth(d).ToString(culture), d.Month != DisplayDate.Month)));
            }
            else
            {
                columns = 4;
                var span = View == CalendarView.Year ? 0 : View == CalendarView.Decade ? 1 : 10;
                var start = View == CalendarView.Year ? new DateTime(DisplayDate.Year, 1, 1) : new DateTime(Math.Max(1, DisplayDate.Year - (DisplayDate.Year % (span * 10))), 1, 1);
                title.Text = View == CalendarView.Year ? calendar.GetYear(DisplayDate).ToString(culture) : $"{start.Year} - {start.Year + (span * 10) - 1}";
                for (var i = 0; i < (View == CalendarView.Year ? 12 : 10); i++)
                {
                    var date = View == CalendarView.Year ? start.AddMonths(i) : start.AddYears(i * span);
                    dates.Add((date, View == CalendarView.Year ? culture.DateTimeFormat.GetAbbreviatedMonthName(date.Month) : date.Year.ToString(culture), false));
                }
            }

            for (var c = 0; c < columns; c++)
            {
                cells.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            }

            var headerRows = View == CalendarView.Month ? 1 : 0;
            for (var i = 0; i < dates.Count; i++)
            {
                var (date, text, dim) = dates[i];
                var selected = View == CalendarView.Month && SelectedDate?.Date == date.Date;
                var cell = new Label
                {
                    Text = text,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 36,
                    TextColor = selected ? Colors.White : dim ? Colors.Gray : Colors.Black,
                    BackgroundColor = selected ? Colors.DodgerBlue : Colors.Transparent,
                };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => OnCellTapped(date);
                cell.GestureRecognizers.Add(tap);
                cells.Add(cell, i % columns, headerRows + (i / columns));
            }
        }
    }
}
