using Syncfusion.Maui.Graphics.Internals;
using Font = Microsoft.Maui.Font;
using ITextElement = Syncfusion.Maui.Graphics.Internals.ITextElement;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Text style (colour and font) of the texts the scheduler draws.
    /// </summary>
    public partial class SchedulerTextStyle : Element, ITextElement
    {
        /// <summary>
        /// Identifies the <see cref="TextColor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SchedulerTextStyle), Colors.Black);

        /// <summary>
        /// Identifies the <see cref="FontSize"/> bindable property.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = FontElement.FontSizeProperty;

        /// <summary>
        /// Identifies the <see cref="FontFamily"/> bindable property.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty = FontElement.FontFamilyProperty;

        /// <summary>
        /// Identifies the <see cref="FontAttributes"/> bindable property.
        /// </summary>
        public static readonly BindableProperty FontAttributesProperty = FontElement.FontAttributesProperty;

        /// <summary>
        /// Identifies the <see cref="FontAutoScalingEnabled"/> bindable property.
        /// </summary>
        public static readonly BindableProperty FontAutoScalingEnabledProperty = FontElement.FontAutoScalingEnabledProperty;

        /// <summary>
        /// Gets or sets the text colour.
        /// </summary>
        public Color TextColor
        {
            get { return (Color)this.GetValue(TextColorProperty); }
            set { this.SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        public double FontSize
        {
            get { return (double)this.GetValue(FontSizeProperty); }
            set { this.SetValue(FontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        public string FontFamily
        {
            get { return (string)this.GetValue(FontFamilyProperty); }
            set { this.SetValue(FontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes.
        /// </summary>
        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)this.GetValue(FontAttributesProperty); }
            set { this.SetValue(FontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the font follows the system text scaling.
        /// </summary>
        public bool FontAutoScalingEnabled
        {
            get { return (bool)this.GetValue(FontAutoScalingEnabledProperty); }
            set { this.SetValue(FontAutoScalingEnabledProperty, value); }
        }

        Font ITextElement.Font => (Font)this.GetValue(FontElement.FontProperty);

        double ITextElement.FontSizeDefaultValueCreator() => 12d;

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
