using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Represents the style settings of the text-based annotation within the <see cref="SfImageEditor"/>.
    /// </summary>
    public sealed class ImageEditorTextStyle : Element, ITextElement
    {
        #region Bindable properties

        /// <summary>
        /// Gets or sets the font color of the text.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            nameof(TextColor),
            typeof(Color),
            typeof(ImageEditorTextStyle),
            Color.FromArgb("#000000"));

        /// <summary>
        /// Gets or sets the font size of the text.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
            nameof(FontSize),
            typeof(double),
            typeof(ImageEditorTextStyle),
            -1.0);

        /// <summary>
        /// Gets or sets the font family of the text.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty = FontElement.FontFamilyProperty;

        /// <summary>
        /// Gets or sets the font attributes of the text.
        /// </summary>
        public static readonly BindableProperty FontAttributesProperty = FontElement.FontAttributesProperty;

        /// <summary>
        /// Gets or sets a value that enables or disables the font auto scaling.
        /// </summary>
        public static readonly BindableProperty FontAutoScalingEnabledProperty = FontElement.FontAutoScalingEnabledProperty;

        #endregion

        #region Fields

        /// <summary>
        /// Reads the Font value that FontElement composes from family, size and attributes; this
        /// type never sets it directly.
        /// </summary>
        Font ITextElement.Font => (Font)GetValue(FontElement.FontProperty);

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageEditorTextStyle"/> class.
        /// </summary>
        public ImageEditorTextStyle()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the font color of the text.
        /// </summary>
        /// <value>A <see cref="Color"/> value representing the font color. Default value is <see cref="Colors.Black"/>.</value>
        public Color TextColor
        {
            // Defaults to black when a style is created directly; ImageEditorTextSettings replaces
            // it with the annotation default color.
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
        
        /// <summary>
        /// Gets or sets the font size of the text.
        /// </summary>
        /// <value>An double value representing the font size.</value>
        public double FontSize
        {
            // Defaults to -1.0 rather than a real size; a value below zero serves as an unset
            // marker, and FontSizeDefaultValueCreator supplies 30.
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the font family of the text.
        /// </summary>
        /// <value>A string value representing the font family. Default value is null.</value>
        public string FontFamily
        {
            // Shares FontElement's property, so its default and change handling come from
            // FontElement.
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// Gets or sets the font attributes of the text. Check <see href="https://learn.microsoft.com/en-us/dotnet/maui/fundamentals/fonts">MAUI Font</see> documentation for how it works and how to use it.
        /// </summary>
        /// <value>A <see cref="FontAttributes"/> value representing the font attributes.</value>
        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that enables or disables the font auto scaling.
        /// </summary>
        /// <value><c>true</c> if font auto scaling enabled; otherwise, <c>false</c>.</value>
        public bool FontAutoScalingEnabled
        {
            get => (bool)GetValue(FontAutoScalingEnabledProperty);
            set => SetValue(FontAutoScalingEnabledProperty, value);
        }

        /// <summary>
        /// Size used when none is given: 30 device-independent units.
        /// </summary>
        double ITextElement.FontSizeDefaultValueCreator()
        {
            return 30d;
        }

        /// <summary>
        /// The font change callbacks below are empty because the interface requires them; no layout
        /// or redraw is triggered from here.
        /// </summary>
        void ITextElement.OnFontAttributesChanged(FontAttributes OldValue, FontAttributes NewValue)
        {
        }

        void ITextElement.OnFontChanged(Font OldValue, Font NewValue)
        {
        }

        void ITextElement.OnFontFamilyChanged(string OldValue, string NewValue)
        {
        }

        void ITextElement.OnFontSizeChanged(double OldValue, double NewValue)
        {
        }

        void ITextElement.OnFontAutoScalingEnabledChanged(bool OldValue, bool NewValue)
        {
        }

        #endregion        
    }
}
