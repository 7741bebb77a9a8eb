// Stand-in for the control vendor's plain text style (TextStyle), written from its callers in this repo.
using Syncfusion.Maui.Graphics.Internals;
using Font = Microsoft.Maui.Font;

namespace Syncfusion.Maui.Core
{
    /// <summary>Colour and font of drawn text.</summary>
    public partial class TextStyle : Element, ITextElement
    {
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TextStyle), Colors.Black);

        public static readonly BindableProperty FontSizeProperty = FontElement.FontSizeProperty;

        public static readonly BindableProperty FontFamilyProperty = FontElement.FontFamilyProperty;

        public static readonly BindableProperty FontAttributesProperty = FontElement.FontAttributesProperty;

        public static readonly BindableProperty FontAutoScalingEnabledProperty = FontElement.FontAutoScalingEnabledProperty;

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

        public string FontFamily
        {
            get => (string)this.GetValue(FontFamilyProperty);
            set => this.SetValue(FontFamilyProperty, value);
        }

        public FontAttributes FontAttributes
        {
            get => (FontAttributes)this.GetValue(FontAttributesProperty);
            set => this.SetValue(FontAttributesProperty, value);
        }

        public bool FontAutoScalingEnabled
        {
            get => (bool)this.GetValue(FontAutoScalingEnabledProperty);
            set => this.SetValue(FontAutoScalingEnabledProperty, value);
        }

        Font ITextElement.Font => (Font)this.GetValue(FontElement.FontProperty);

        double ITextElement.FontSizeDefaultValueCreator() => 14;

        void ITextElement.OnFontAttributesChanged(FontAttributes oldValue, FontAttributes newValue)
        {
        }

        void ITextElement.OnFontFamilyChanged(string oldValue, string newValue)
        {
        }

        void ITextElement.OnFontSizeChanged(double oldValue, double newValue)
        {
        }

        void ITextElement.OnFontChanged(Font oldValue, Font newValue)
        {
        }

        void ITextElement.OnFontAutoScalingEnabledChanged(bool oldValue, bool newValue)
        {
        }
    }
}
