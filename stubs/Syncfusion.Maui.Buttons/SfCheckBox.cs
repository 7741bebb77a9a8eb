// Stands in for the vendor's SfCheckBox: a check box with a caption that keeps and reports its state.
namespace Syncfusion.Maui.Buttons
{
    public partial class SfCheckBox : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(SfCheckBox), false, BindingMode.TwoWay, propertyChanged: OnIsCheckedChanged);
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfCheckBox), string.Empty, propertyChanged: (b, o, n) => ((SfCheckBox)b).UpdateCaption());
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfCheckBox), Colors.Black, propertyChanged: (b, o, n) => ((SfCheckBox)b).UpdateCaption());
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfCheckBox), 14d, propertyChanged: (b, o, n) => ((SfCheckBox)b).UpdateCaption());
        public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(SfCheckBox), null, propertyChanged: (b, o, n) => ((SfCheckBox)b).UpdateBox());
        public static readonly BindableProperty UncheckedColorProperty = BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(SfCheckBox), null, propertyChanged: (b, o, n) => ((SfCheckBox)b).UpdateBox());

        readonly CheckBox box = new CheckBox { VerticalOptions = LayoutOptions.Center };
        readonly Label caption = new Label { VerticalOptions = LayoutOptions.Center };

        public SfCheckBox()
        {
            box.CheckedChanged += (s, e) => IsChecked = e.Value;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => { if (IsEnabled) IsChecked = IsChecked != true; };
            caption.GestureRecognizers.Add(tap);
            Content = new HorizontalStackLayout { Spacing = 4, Children = { box, caption } };
            UpdateCaption();
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color CheckedColor { get => (Color)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }
        public Color UncheckedColor { get => (Color)GetValue(UncheckedColorProperty); set => SetValue(UncheckedColorProperty, value); }

        static void OnIsCheckedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var checkBox = (SfCheckBox)bindable;
            // A null (indeterminate) IsChecked shows here as an empty box, because the MAUI
            // CheckBox underneath has only two states; the vendor control draws a separate
            // indeterminate mark for it.
            checkBox.box.IsChecked = newValue as bool? == true;
            checkBox.UpdateBox();
            checkBox.StateChanged?.Invoke(checkBox, new StateChangedEventArgs((bool?)newValue));
        }

        void UpdateBox()
        {
            var color = IsChecked == true ? CheckedColor : UncheckedColor;
            if (color != null)
            {
                box.Color = color;
            }
        }

        void UpdateCaption()
        {
            caption.Text = Text;
            caption.TextColor = TextColor;
            caption.FontSize = FontSize;
            caption.IsVisible = !string.IsNullOrEmpty(Text);
        }
    }
}
