// Stand-in for the control vendor's text style plumbing (ITextElement, FontElement), written from its callers in this repo.
using Font = Microsoft.Maui.Font;

namespace Syncfusion.Maui.Graphics.Internals
{
    /// <summary>A text style: font values plus callbacks for their changes.</summary>
    public partial interface ITextElement
    {
        Font Font { get; }

        FontAttributes FontAttributes { get; }

        string FontFamily { get; }

        double FontSize { get; }

        Color TextColor { get; set; }

        bool FontAutoScalingEnabled { get; }

        double FontSizeDefaultValueCreator();

        void OnFontAttributesChanged(FontAttributes oldValue, FontAttributes newValue);

        void OnFontFamilyChanged(string oldValue, string newValue);

        void OnFontSizeChanged(double oldValue, double newValue);

        void OnFontChanged(Font oldValue, Font newValue);

        void OnFontAutoScalingEnabledChanged(bool oldValue, bool newValue);
    }

    /// <summary>
    /// Shared font properties of text styles; <see cref="FontProperty"/> follows the family,
    /// size, attributes and scaling set on the same element.
    /// </summary>
    public static partial class FontElement
    {
        public static readonly BindableProperty FontProperty =
            BindableProperty.Create("Font", typeof(Font), typeof(ITextElement), Font.Default, propertyChanged: OnFontPropertyChanged);

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create("FontFamily", typeof(string), typeof(ITextElement), null, propertyChanged: OnFontFamilyChanged);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create("FontSize", typeof(double), typeof(ITextElement), 0d, propertyChanged: OnFontSizeChanged,
                defaultValueCreator: bindable => bindable is ITextElement element ? element.FontSizeDefaultValueCreator() : 14d);

        public static readonly BindableProperty FontAttributesProperty =
            BindableProperty.Create("FontAttributes", typeof(FontAttributes), typeof(ITextElement), FontAttributes.None, propertyChanged: OnFontAttributesChanged);

        public static readonly BindableProperty FontAutoScalingEnabledProperty =
            BindableProperty.Create("FontAutoScalingEnabled", typeof(bool), typeof(ITextElement), true, propertyChanged: OnFontAutoScalingEnabledChanged);

        static void OnFontFamilyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ITextElement)?.OnFontFamilyChanged((string)oldValue, (string)newValue);
            UpdateFont(bindable);
        }

        static void OnFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ITextElement)?.OnFontSizeChanged((double)oldValue, (double)newValue);
            UpdateFont(bindable);
        }

        static void OnFontAttributesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ITextElement)?.OnFontAttributesChanged((FontAttributes)oldValue, (FontAttributes)newValue);
            UpdateFont(bindable);
        }

        static void OnFontAutoScalingEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ITextElement)?.OnFontAutoScalingEnabledChanged((bool)oldValue, (bool)newValue);
            UpdateFont(bindable);
        }

        static void OnFontPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ITextElement)?.OnFontChanged((Font)oldValue, (Font)newValue);
        }

        static void UpdateFont(BindableObject bindable)
        {
            string family = (string)bindable.GetValue(FontFamilyProperty);
            double size = (double)bindable.GetValue(FontSizeProperty);
            var attributes = (FontAttributes)bindable.GetValue(FontAttributesProperty);
            bool scaling = (bool)bindable.GetValue(FontAutoScalingEnabledProperty);
            bindable.SetValue(FontProperty, ToFont(family, size, attributes, scaling));
        }

        /// <summary>The font described by the given values.</summary>
        public static Font ToFont(string family, double size, FontAttributes attributes, bool autoScaling = true)
        {
            var weight = (attributes & FontAttributes.Bold) != 0 ? FontWeight.Bold : FontWeight.Regular;
            var slant = (attributes & FontAttributes.Italic) != 0 ? FontSlant.Italic : FontSlant.Default;
            return Font.OfSize(family, size, weight, slant, autoScaling);
        }
    }
}
