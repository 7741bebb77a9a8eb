// Stands for the vendor's drawable view and font element helpers (members part 002 calls).
using Microsoft.Maui.Graphics;
using Font = Microsoft.Maui.Font;

namespace Syncfusion.Maui.Graphics.Internals
{
    /// <summary>A view drawn by its own OnDraw; the platform (or a caller) draws it through IDrawable.</summary>
    public partial class SfDrawableView : View, IDrawable
    {
        /// <summary>Counts the redraw requests since creation.</summary>
        public int InvalidateCount { get; private set; }

        protected virtual void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
        }

        public void InvalidateDrawable()
        {
            InvalidateCount++;
        }

        void IDrawable.Draw(ICanvas canvas, RectF dirtyRect)
        {
            OnDraw(canvas, dirtyRect);
        }
    }

    public partial interface ITextElement
    {
        Font Font { get; }

        void OnFontAutoScalingEnabledChanged(bool oldValue, bool newValue);

        double FontSizeDefaultValueCreator();

        void OnFontAttributesChanged(FontAttributes oldValue, FontAttributes newValue);

        void OnFontChanged(Font oldValue, Font newValue);

        void OnFontFamilyChanged(string oldValue, string newValue);

        void OnFontSizeChanged(double oldValue, double newValue);
    }

    /// <summary>Shared font properties for ITextElement types; Font is kept in step with the others.</summary>
    public static partial class FontElement
    {
        public static readonly BindableProperty FontProperty =
            BindableProperty.Create("Font", typeof(Font), typeof(ITextElement), default(Font), propertyChanged: (b, o, n) => ((ITextElement)b).OnFontChanged((Font)o, (Font)n));

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create("FontFamily", typeof(string), typeof(ITextElement), default(string), propertyChanged: (b, o, n) =>
            {
                ((ITextElement)b).OnFontFamilyChanged((string)o, (string)n);
                UpdateFont(b);
            });

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create("FontSize", typeof(double), typeof(ITextElement), 0d, propertyChanged: (b, o, n) =>
            {
                ((ITextElement)b).OnFontSizeChanged((double)o, (double)n);
                UpdateFont(b);
            }, defaultValueCreator: b => ((ITextElement)b).FontSizeDefaultValueCreator());

        public static readonly BindableProperty FontAttributesProperty =
            BindableProperty.Create("FontAttributes", typeof(FontAttributes), typeof(ITextElement), FontAttributes.None, propertyChanged: (b, o, n) =>
            {
                ((ITextElement)b).OnFontAttributesChanged((FontAttributes)o, (FontAttributes)n);
                UpdateFont(b);
            });

        public static readonly BindableProperty FontAutoScalingEnabledProperty =
            BindableProperty.Create("FontAutoScalingEnabled", typeof(bool), typeof(ITextElement), true, propertyChanged: (b, o, n) =>
            {
                ((ITextElement)b).OnFontAutoScalingEnabledChanged((bool)o, (bool)n);
                UpdateFont(b);
            });

        static void UpdateFont(BindableObject bindable)
        {
            var family = (string)bindable.GetValue(FontFamilyProperty);
            var size = (double)bindable.GetValue(FontSizeProperty);
            var attributes = (FontAttributes)bindable.GetValue(FontAttributesProperty);
            var weight = attributes.HasFlag(FontAttributes.Bold) ? FontWeight.Bold : FontWeight.Regular;
            var slant = attributes.HasFlag(FontAttributes.Italic) ? FontSlant.Italic : FontSlant.Default;
            var font = Font.OfSize(family, size, weight, slant, (bool)bindable.GetValue(FontAutoScalingEnabledProperty));
            bindable.SetValue(FontProperty, font);
        }
    }
}
