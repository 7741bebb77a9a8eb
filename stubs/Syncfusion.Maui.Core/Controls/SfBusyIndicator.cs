// Stand-in for the control vendor's busy indicator (SfBusyIndicator, AnimationType), written from its callers in this repo.
// Built from MAUI's ActivityIndicator with a title label under it.
namespace Syncfusion.Maui.Core
{
    public enum AnimationType
    {
        None,
        CircularMaterial,
        LinearMaterial,
        SingleCircle,
        DoubleCircle,
        Cupertino,
        HorizontalPulsingBox,
    }

    /// <summary>Shows a spinning indicator and an optional title while <see cref="IsRunning"/> is true.</summary>
    public partial class SfBusyIndicator : ContentView
    {
        public static readonly BindableProperty IsRunningProperty =
            BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(SfBusyIndicator), false, propertyChanged: OnPartChanged);

        public static readonly BindableProperty AnimationTypeProperty =
            BindableProperty.Create(nameof(AnimationType), typeof(AnimationType), typeof(SfBusyIndicator), AnimationType.CircularMaterial, propertyChanged: OnPartChanged);

        public static readonly BindableProperty IndicatorColorProperty =
            BindableProperty.Create(nameof(IndicatorColor), typeof(Color), typeof(SfBusyIndicator), Color.FromArgb("#6750A4"), propertyChanged: OnPartChanged);

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SfBusyIndicator), null, propertyChanged: OnPartChanged);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfBusyIndicator), Colors.Black, propertyChanged: OnPartChanged);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfBusyIndicator), 14d, propertyChanged: OnPartChanged);

        readonly ActivityIndicator indicator = new() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        readonly Label titleLabel = new() { HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center };

        public SfBusyIndicator()
        {
            var stack = new VerticalStackLayout { Spacing = 8, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
            stack.Add(this.indicator);
            stack.Add(this.titleLabel);
            this.Content = stack;
            this.UpdateParts();
        }

        public bool IsRunning
        {
            get => (bool)this.GetValue(IsRunningProperty);
            set => this.SetValue(IsRunningProperty, value);
        }

        public AnimationType AnimationType
        {
            get => (AnimationType)this.GetValue(AnimationTypeProperty);
            set => this.SetValue(AnimationTypeProperty, value);
        }

        public Color IndicatorColor
        {
            get => (Color)this.GetValue(IndicatorColorProperty);
            set => this.SetValue(IndicatorColorProperty, value);
        }

        public string Title
        {
            get => (string)this.GetValue(TitleProperty);
            set => this.SetValue(TitleProperty, value);
        }

        public Color TextColor
        {
            get => (Color)this.GetValue(TextColorProperty);
            set => this.SetValue(TextColorProperty, value);
        }

        public double FontSize
        {
            get => (double)this.GetValue(FontSizeProperty);
            set => this.SetValue(FontSizeProperty, value);
        }

        static void OnPartChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfBusyIndicator)bindable).UpdateParts();
        }

        void UpdateParts()
        {
            // Every animation type except None shows the same MAUI ActivityIndicator spinner in
            // this stub, unlike the vendor control, which draws its own distinct animation for
            // each type, such as a linear bar for LinearMaterial or pulsing boxes for
            // HorizontalPulsingBox.
            bool running = this.IsRunning && this.AnimationType != AnimationType.None;
            this.indicator.IsRunning = running;
            this.indicator.IsVisible = running;
            this.indicator.Color = this.IndicatorColor;
            this.titleLabel.Text = this.Title;
            this.titleLabel.TextColor = this.TextColor;
            this.titleLabel.FontSize = this.FontSize;
            this.titleLabel.IsVisible = this.IsRunning && !string.IsNullOrEmpty(this.Title);
        }
    }
}
