// Stands in for the vendor core's ButtonBase: a bordered button that shows Text and an image and runs its Command when tapped.
using System.Windows.Input;
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.Core
{
    public partial class ButtonBase : Border
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ButtonBase), string.Empty, propertyChanged: OnVisualChanged);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ButtonBase), Colors.Black, propertyChanged: OnVisualChanged);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ButtonBase), 14d, propertyChanged: OnVisualChanged);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(ButtonBase), null, propertyChanged: OnVisualChanged);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(ButtonBase), FontAttributes.None, propertyChanged: OnVisualChanged);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(ButtonBase), TextAlignment.Center, propertyChanged: OnVisualChanged);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(ButtonBase), TextAlignment.Center, propertyChanged: OnVisualChanged);
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ButtonBase), null, propertyChanged: OnVisualChanged);
        public static readonly BindableProperty ImageSizeProperty = BindableProperty.Create(nameof(ImageSize), typeof(double), typeof(ButtonBase), 18d, propertyChanged: OnVisualChanged);
        public static readonly BindableProperty ShowIconProperty = BindableProperty.Create(nameof(ShowIcon), typeof(bool), typeof(ButtonBase), false, propertyChanged: OnVisualChanged);
        public static readonly BindableProperty ImageAlignmentProperty = BindableProperty.Create(nameof(ImageAlignment), typeof(Alignment), typeof(ButtonBase), Alignment.Default, propertyChanged: OnVisualChanged);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(ButtonBase), new CornerRadius(0), propertyChanged: (b, o, n) => ((ButtonBase)b).StrokeShape = new RoundRectangle { CornerRadius = (CornerRadius)n });
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ButtonBase), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ButtonBase), null);
        /// <summary>
        /// EnableRippleEffect is stored but never read in this stub, so a tap draws no ripple,
        /// unlike Syncfusion's button, which shows one when it is true.
        /// </summary>
        public static readonly BindableProperty EnableRippleEffectProperty = BindableProperty.Create(nameof(EnableRippleEffect), typeof(bool), typeof(ButtonBase), true);
        public static readonly BindableProperty IsCheckableProperty = BindableProperty.Create(nameof(IsCheckable), typeof(bool), typeof(ButtonBase), false);
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(ButtonBase), false, BindingMode.TwoWay);

        readonly Label label = new Label { LineBreakMode = LineBreakMode.TailTruncation };
        readonly Image image = new Image { Aspect = Aspect.AspectFit };
        readonly Grid layout = new Grid();
        bool customContent;

        public ButtonBase()
        {
            StrokeThickness = 0;
            Stroke = Brush.Transparent;
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) };
            Padding = new Thickness(8, 4);
            Content = layout;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => OnTapped();
            GestureRecognizers.Add(tap);
            UpdateVisual();
        }

        public event EventHandler<EventArgs> Clicked;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public double ImageSize { get => (double)GetValue(ImageSizeProperty); set => SetValue(ImageSizeProperty, value); }
        public bool ShowIcon { get => (bool)GetValue(ShowIconProperty); set => SetValue(ShowIconProperty, value); }
        public Alignment ImageAlignment { get => (Alignment)GetValue(ImageAlignmentProperty); set => SetValue(ImageAlignmentProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public bool EnableRippleEffect { get => (bool)GetValue(EnableRippleEffectProperty); set => SetValue(EnableRippleEffectProperty, value); }
        public bool IsCheckable { get => (bool)GetValue(IsCheckableProperty); set => SetValue(IsCheckableProperty, value); }
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

        /// <summary>Does what a tap does: toggles a checkable button, raises Clicked and runs the Command.</summary>
        internal void OnTapped()
        {
            if (!IsEnabled)
            {
                return;
            }

            if (IsCheckable)
            {
                IsChecked = !IsChecked;
            }

            Clicked?.Invoke(this, EventArgs.Empty);
            var parameter = CommandParameter;
            if (Command?.CanExecute(parameter) == true)
            {
                Command.Execute(parameter);
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == ContentProperty.PropertyName)
            {
                customContent = !ReferenceEquals(Content, layout);
            }
        }

        static void OnVisualChanged(BindableObject bindable, object oldValue, object newValue) => ((ButtonBase)bindable).UpdateVisual();

        void UpdateVisual()
        {
            if (customContent)
            {
                return;
            }

            label.Text = Text;
            label.TextColor = TextColor;
            label.FontSize = FontSize;
            label.FontFamily = FontFamily;
            label.FontAttributes = FontAttributes;
            label.HorizontalTextAlignment = HorizontalTextAlignment;
            label.VerticalTextAlignment = VerticalTextAlignment;
            label.IsVisible = !string.IsNullOrEmpty(Text);
            image.Source = ImageSource;
            image.WidthRequest = image.HeightRequest = ImageSize;
            image.IsVisible = ShowIcon && ImageSource != null;

            layout.Children.Clear();
            layout.RowDefinitions.Clear();
            layout.ColumnDefinitions.Clear();
            layout.ColumnSpacing = layout.RowSpacing = image.IsVisible && label.IsVisible ? 4 : 0;
            switch (ImageAlignment)
            {
                case Alignment.Top:
                case Alignment.Bottom:
                    var top = ImageAlignment == Alignment.Top;
                    layout.RowDefinitions.Add(new RowDefinition(top ? GridLength.Auto : GridLength.Star));
                    layout.RowDefinitions.Add(new RowDefinition(top ? GridLength.Star : GridLength.Auto));
                    layout.Add(image, 0, top ? 0 : 1);
                    layout.Add(label, 0, top ? 1 : 0);
                    image.HorizontalOptions = LayoutOptions.Center;
                    break;
                case Alignment.Center:
                    layout.Add(image);
                    layout.Add(label);
                    image.HorizontalOptions = LayoutOptions.Center;
                    break;
                case Alignment.End:
                case Alignment.Right:
                    layout.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                    layout.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                    layout.Add(label, 0, 0);
                    layout.Add(image, 1, 0);
                    break;
                default:
                    layout.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                    layout.ColumnDefinitions.Add(new ColumnDefinition(label.IsVisible ? GridLength.Star : GridLength.Auto));
                    layout.Add(image, 0, 0);
                    layout.Add(label, 1, 0);
                    layout.HorizontalOptions = label.IsVisible ? LayoutOptions.Fill : LayoutOptions.Center;
                    break;
            }
        }
    }
}
