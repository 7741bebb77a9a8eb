// Stands in for the vendor's PopupStyle: corner, shadow, background and font settings of a popup.
namespace Syncfusion.Maui.Popup
{
    public partial class PopupStyle : BindableObject
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PopupStyle), new CornerRadius(8));
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(PopupStyle), false);
        public static readonly BindableProperty PopupBackgroundProperty = BindableProperty.Create(nameof(PopupBackground), typeof(Brush), typeof(PopupStyle), new SolidColorBrush(Colors.White));
        public static readonly BindableProperty OverlayColorProperty = BindableProperty.Create(nameof(OverlayColor), typeof(Color), typeof(PopupStyle), Color.FromRgba(0, 0, 0, 0.4));
        public static readonly BindableProperty CloseButtonIconStrokeProperty = BindableProperty.Create(nameof(CloseButtonIconStroke), typeof(Color), typeof(PopupStyle), Colors.Black);
        public static readonly BindableProperty HeaderFontSizeProperty = BindableProperty.Create(nameof(HeaderFontSize), typeof(double), typeof(PopupStyle), 20d);
        public static readonly BindableProperty MessageFontSizeProperty = BindableProperty.Create(nameof(MessageFontSize), typeof(double), typeof(PopupStyle), 14d);
        public static readonly BindableProperty FooterFontSizeProperty = BindableProperty.Create(nameof(FooterFontSize), typeof(double), typeof(PopupStyle), 14d);

        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public Brush PopupBackground { get => (Brush)GetValue(PopupBackgroundProperty); set => SetValue(PopupBackgroundProperty, value); }
        public Color OverlayColor { get => (Color)GetValue(OverlayColorProperty); set => SetValue(OverlayColorProperty, value); }
        public Color CloseButtonIconStroke { get => (Color)GetValue(CloseButtonIconStrokeProperty); set => SetValue(CloseButtonIconStrokeProperty, value); }
        public double HeaderFontSize { get => (double)GetValue(HeaderFontSizeProperty); set => SetValue(HeaderFontSizeProperty, value); }
        public double MessageFontSize { get => (double)GetValue(MessageFontSizeProperty); set => SetValue(MessageFontSizeProperty, value); }
        public double FooterFontSize { get => (double)GetValue(FooterFontSizeProperty); set => SetValue(FooterFontSizeProperty, value); }
    }
}
