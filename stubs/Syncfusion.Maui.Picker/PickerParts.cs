// Stands in for the vendor picker's parts: columns, header/footer/selection views, formats, modes and selection event arguments.
using System.Collections;

namespace Syncfusion.Maui.Picker
{
    public enum PickerMode { Default, Dialog, RelativeDialog }

    public enum PickerDateFormat { Default, dd_MM, dd_MM_yyyy, dd_MMM_yyyy, M_d_yyyy, MM_dd_yyyy, MMM_dd_yyyy, yyyy_MM_dd, yyyy_MMM_dd, ddd_dd_MM_yyyy }

    public enum PickerTimeFormat { Default, H_mm, H_mm_ss, h_mm_tt, h_mm_ss_tt, HH_mm, HH_mm_ss, hh_mm_tt, hh_mm_ss_tt, hh_tt, HH, hh }

    /// <summary>One column of a picker: its items and the selected one.</summary>
    public partial class PickerColumn : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(PickerColumn), null, propertyChanged: (b, o, n) => ((PickerColumn)b).Changed?.Invoke());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(PickerColumn), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((PickerColumn)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(PickerColumn), -1, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((PickerColumn)b).OnSelectedIndexChanged((int)n));
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(PickerColumn), string.Empty);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }

        internal Action Changed { get; set; }

        internal List<object> Items => ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        void OnSelectedItemChanged(object item)
        {
            SelectedIndex = Items.IndexOf(item);
            Changed?.Invoke();
        }

        void OnSelectedIndexChanged(int index)
        {
            var items = Items;
            if (index >= 0 && index < items.Count && !Equals(items[index], SelectedItem))
            {
                SelectedItem = items[index];
            }
        }
    }

    /// <summary>The footer of a picker dialog with OK/cancel buttons.</summary>
    public partial class PickerFooterView : BindableObject
    {
        /// <summary>
        /// These are plain properties, not bindable ones, so bindings to them never update and
        /// changes reach the footer only when SfPicker rebuilds; the library declares them as
        /// bindable properties.
        /// </summary>
        public double Height { get; set; }

        public string OkButtonText { get; set; } = "OK";

        public string CancelButtonText { get; set; } = "Cancel";

        public bool ShowOkButton { get; set; } = true;

        public Brush Background { get; set; }
    }

    /// <summary>The header of a picker.</summary>
    public partial class PickerHeaderView : BindableObject
    {
        public double Height { get; set; }

        public string Text { get; set; }

        public Color DividerColor { get; set; }

        public Brush Background { get; set; }
    }

    /// <summary>The header of a date/time picker.</summary>
    public partial class DateTimePickerHeaderView : PickerHeaderView
    {
    }

    /// <summary>The column headers of a date/time picker.</summary>
    public partial class DateTimePickerColumnHeaderView : BindableObject
    {
        public double Height { get; set; }

        public Brush Background { get; set; }

        public Color DividerColor { get; set; }
    }

    /// <summary>The look of the selected row of a picker.</summary>
    public partial class PickerSelectionView : BindableObject
    {
        public Brush Background { get; set; }

        public Color Stroke { get; set; }

        public CornerRadius CornerRadius { get; set; }
    }

    public partial class PickerSelectionChangedEventArgs : EventArgs
    {
        public PickerSelectionChangedEventArgs(int oldValue, int newValue, int columnIndex)
        {
            OldValue = oldValue;
            NewValue = newValue;
            ColumnIndex = columnIndex;
        }

        public int OldValue { get; }

        public int NewValue { get; }

        public int ColumnIndex { get; }
    }

    public partial class TimePickerSelectionChangedEventArgs : EventArgs
    {
        public TimePickerSelectionChangedEventArgs(TimeSpan? oldValue, TimeSpan? newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public TimeSpan? OldValue { get; }

        public TimeSpan? NewValue { get; }
    }

    public partial class DateTimePickerSelectionChangedEventArgs : EventArgs
    {
        public DateTimePickerSelectionChangedEventArgs(DateTime? oldValue, DateTime? newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DateTime? OldValue { get; }

        public DateTime? NewValue { get; }
    }
}
