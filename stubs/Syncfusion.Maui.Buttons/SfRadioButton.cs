// Stands in for the vendor's SfRadioButton: a radio button with a caption that keeps and reports its state; one per SfRadioGroup is checked.
namespace Syncfusion.Maui.Buttons
{
    public partial class SfRadioButton : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(SfRadioButton), false, BindingMode.TwoWay, propertyChanged: OnIsCheckedChanged);
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfRadioButton), string.Empty, propertyChanged: (b, o, n) => ((SfRadioButton)b).UpdateCaption());
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfRadioButton), Colors.Black, propertyChanged: (b, o, n) => ((SfRadioButton)b).UpdateCaption());
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfRadioButton), 14d, propertyChanged: (b, o, n) => ((SfRadioButton)b).UpdateCaption());
        public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(SfRadioButton), Colors.Black, propertyChanged: (b, o, n) => ((SfRadioButton)b).UpdateMark());
        public static readonly BindableProperty UncheckedColorProperty = BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(SfRadioButton), Colors.Gray, propertyChanged: (b, o, n) => ((SfRadioButton)b).UpdateMark());

        readonly Microsoft.Maui.Controls.Shapes.Ellipse ring = new Microsoft.Maui.Controls.Shapes.Ellipse { WidthRequest = 18, HeightRequest = 18, StrokeThickness = 2 };
        readonly Microsoft.Maui.Controls.Shapes.Ellipse dot = new Microsoft.Maui.Controls.Shapes.Ellipse { WidthRequest = 8, HeightRequest = 8, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        readonly Label caption = new Label { VerticalOptions = LayoutOptions.Center };

        public SfRadioButton()
        {
            var mark = new Grid { WidthRequest = 18, HeightRequest = 18, VerticalOptions = LayoutOptions.Center, Children = { ring, dot } };
            Content = new HorizontalStackLayout { Spacing = 6, Children = { mark, caption } };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => { if (IsEnabled) IsChecked = true; };
            GestureRecognizers.Add(tap);
            UpdateCaption();
            UpdateMark();
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color CheckedColor { get => (Color)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }
        public Color UncheckedColor { get => (Color)GetValue(UncheckedColorProperty); set => SetValue(UncheckedColorProperty, value); }

        static void OnIsCheckedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var radio = (SfRadioButton)bindable;
            radio.UpdateMark();
            // This handler groups buttons only through a direct SfRadioGroup parent; the vendor
            // control also groups buttons that share an SfRadioGroupKey as their GroupKey, which
            // is not looked at here.
            if ((bool)newValue && radio.Parent is SfRadioGroup group)
            {
                group.OnChecked(radio);
            }

            radio.StateChanged?.Invoke(radio, new StateChangedEventArgs((bool)newValue));
        }

        void UpdateMark()
        {
            var color = IsChecked ? CheckedColor : UncheckedColor;
            ring.Stroke = new SolidColorBrush(color);
            dot.Fill = new SolidColorBrush(CheckedColor);
            dot.IsVisible = IsChecked;
        }

        void UpdateCaption()
        {
            caption.Text = Text;
            caption.TextColor = TextColor;
            caption.FontSize = FontSize;
        }
    }
}
