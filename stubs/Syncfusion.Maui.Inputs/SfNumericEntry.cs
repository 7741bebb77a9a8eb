// Stands in for the vendor's SfNumericEntry: a number field with up/down buttons that keeps its Value within Minimum..Maximum.
using System.Globalization;

namespace Syncfusion.Maui.Inputs
{
    public enum NumericEntryUpDownPlacementMode
    {
        Hidden,
        Inline,
        InlineVertical,
    }

    public partial class SfNumericEntry : ContentView
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double?), typeof(SfNumericEntry), null, BindingMode.TwoWay, coerceValue: (b, v) => ((SfNumericEntry)b).Coerce((double?)v), propertyChanged: (b, o, n) => ((SfNumericEntry)b).OnValueChanged((double?)o, (double?)n));
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(SfNumericEntry), double.MinValue, propertyChanged: (b, o, n) => ((SfNumericEntry)b).Recoerce());
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(SfNumericEntry), double.MaxValue, propertyChanged: (b, o, n) => ((SfNumericEntry)b).Recoerce());
        public static readonly BindableProperty CustomFormatProperty = BindableProperty.Create(nameof(CustomFormat), typeof(string), typeof(SfNumericEntry), null, propertyChanged: (b, o, n) => ((SfNumericEntry)b).UpdateText());
        public static readonly BindableProperty ShowClearButtonProperty = BindableProperty.Create(nameof(ShowClearButton), typeof(bool), typeof(SfNumericEntry), true, propertyChanged: (b, o, n) => ((SfNumericEntry)b).UpdateButtons());
        public static readonly BindableProperty UpDownPlacementModeProperty = BindableProperty.Create(nameof(UpDownPlacementMode), typeof(NumericEntryUpDownPlacementMode), typeof(SfNumericEntry), NumericEntryUpDownPlacementMode.Hidden, propertyChanged: (b, o, n) => ((SfNumericEntry)b).UpdateButtons());
        public static readonly BindableProperty AllowNullProperty = BindableProperty.Create(nameof(AllowNull), typeof(bool), typeof(SfNumericEntry), true);
        public static readonly BindableProperty MaximumNumberDecimalDigitsProperty = BindableProperty.Create(nameof(MaximumNumberDecimalDigits), typeof(int), typeof(SfNumericEntry), 2);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfNumericEntry), 14d, propertyChanged: (b, o, n) => ((SfNumericEntry)b).entry.FontSize = (double)n);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(SfNumericEntry), string.Empty, propertyChanged: (b, o, n) => ((SfNumericEntry)b).entry.Placeholder = (string)n);
        public static readonly BindableProperty IsLiquidGlassEffectEnabledProperty = BindableProperty.Create(nameof(IsLiquidGlassEffectEnabled), typeof(bool), typeof(SfNumericEntry), false);

        readonly Entry entry = new Entry { Keyboard = Keyboard.Numeric, VerticalOptions = LayoutOptions.Center, BackgroundColor = Colors.Transparent };
        readonly Label clearButton = new Label { Text = "✕", VerticalOptions = LayoutOptions.Center, Padding = new Thickness(6, 0) };
        readonly Label upButton = new Label { Text = "▴", VerticalOptions = LayoutOptions.Center, Padding = new Thickness(6, 0) };
        readonly Label downButton = new Label { Text = "▾", VerticalOptions = LayoutOptions.Center, Padding = new Thickness(6, 0) };
        readonly Grid layout = new Grid();

        public SfNumericEntry()
        {
            entry.Completed += (s, e) => Commit();
            entry.Unfocused += (s, e) => Commit();
            AddTap(clearButton, () => Value = AllowNull ? null : Math.Max(0, Minimum));
            // Each tap changes Value by a fixed 1, and a null Value counts as 0. The vendor's
            // control steps by its SmallChange property instead, which this stub does not have.
            AddTap(upButton, () => Value = (Value ?? 0) + 1);
            AddTap(downButton, () => Value = (Value ?? 0) - 1);
            Content = layout;
            UpdateButtons();
        }

        public event EventHandler<NumericEntryValueChangedEventArgs> ValueChanged;

        public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public string CustomFormat { get => (string)GetValue(CustomFormatProperty); set => SetValue(CustomFormatProperty, value); }
        public bool ShowClearButton { get => (bool)GetValue(ShowClearButtonProperty); set => SetValue(ShowClearButtonProperty, value); }
        public NumericEntryUpDownPlacementMode UpDownPlacementMode { get => (NumericEntryUpDownPlacementMode)GetValue(UpDownPlacementModeProperty); set => SetValue(UpDownPlacementModeProperty, value); }
        public bool AllowNull { get => (bool)GetValue(AllowNullProperty); set => SetValue(AllowNullProperty, value); }
        public int MaximumNumberDecimalDigits { get => (int)GetValue(MaximumNumberDecimalDigitsProperty); set => SetValue(MaximumNumberDecimalDigitsProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public bool IsLiquidGlassEffectEnabled { get => (bool)GetValue(IsLiquidGlassEffectEnabledProperty); set => SetValue(IsLiquidGlassEffectEnabledProperty, value); }

        static void AddTap(View view, Action action)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => action();
            view.GestureRecognizers.Add(tap);
        }

        object Coerce(double? value)
        {
            if (value == null)
            {
                return AllowNull ? null : Math.Max(0, Minimum);
            }

            var number = Math.Min(Math.Max(value.Value, Minimum), Maximum);
            if (MaximumNumberDecimalDigits >= 0 && MaximumNumberDecimalDigits <= 15)
            {
                number = Math.Round(number, MaximumNumberDecimalDigits);
            }

            return number;
        }

        void Recoerce()
        {
            if (Value != null)
            {
                CoerceValue(ValueProperty);
            }
        }

        void Commit()
        {
            var text = entry.Text?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                Value = null;
            }
            else if (double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out var number))
            {
                Value = number;
            }

            UpdateText();
        }

        void OnValueChanged(double? oldValue, double? newValue)
        {
            UpdateText();
            ValueChanged?.Invoke(this, new NumericEntryValueChangedEventArgs(oldValue, newValue));
        }

        void UpdateText()
        {
            entry.Text = Value?.ToString(string.IsNullOrEmpty(CustomFormat) ? "N" + Math.Max(0, MaximumNumberDecimalDigits) : CustomFormat, CultureInfo.CurrentCulture) ?? string.Empty;
        }

        void UpdateButtons()
        {
            layout.Children.Clear();
            layout.ColumnDefinitions.Clear();
            layout.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            layout.Add(entry, 0, 0);
            var column = 1;
            if (ShowClearButton)
            {
                layout.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                layout.Add(clearButton, column++, 0);
            }

            if (UpDownPlacementMode != NumericEntryUpDownPlacementMode.Hidden)
            {
                layout.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                (upButton.Parent as Layout)?.Remove(upButton);
                (downButton.Parent as Layout)?.Remove(downButton);
                View buttons = UpDownPlacementMode == NumericEntryUpDownPlacementMode.InlineVertical
                    ? new VerticalStackLayout { VerticalOptions = LayoutOptions.Center, Children = { upButton, downButton } }
                    : new HorizontalStackLayout { Children = { downButton, upButton } };
                layout.Add(buttons, column, 0);
            }
        }
    }
}
