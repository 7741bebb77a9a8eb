using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Graphics.Internals;
using ITextElement = Syncfusion.Maui.Graphics.Internals.ITextElement;
using Font = Microsoft.Maui.Font;
using Syncfusion.Maui.Themes;
using System;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Text style grants the ability to configure text font style and color.
    /// </summary>
    public sealed class ToolbarTextStyle : Microsoft.Maui.Controls.Element, ITextElement, IThemeElement
    {
        #region Bindables

        /// <summary>
        /// Identifies the <see cref="TextColor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ToolbarTextStyle), null, BindingMode.OneWay, 
            defaultValueCreator: (bindable) =>
            {
                // A default color factory runs per instance, so each style gets its own Color
                // object.
                return Color.FromArgb("#1C1B1F");
            });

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

        #endregion

        #region Constructor

        /// <summary>
        /// Font properties reuse the shared FontElement bindables, so font size, family and
        /// attributes resolve through the Font property used when drawing.
        /// </summary>
        public ToolbarTextStyle()
        {

        }

        #endregion

        #region Interface Members

        ///<inheritdoc/>
        Font ITextElement.Font => (Font)GetValue(FontElement.FontProperty);

        /// <summary>
        /// Font change callbacks are required by ITextElement but do nothing here, because the
        /// toolbar reads the values when it measures and draws.
        /// </summary>
        void ITextElement.OnFontAttributesChanged(FontAttributes oldValue, FontAttributes newValue)
        {
        }

        void ITextElement.OnFontChanged(Microsoft.Maui.Font oldValue, Microsoft.Maui.Font newValue)
        {
        }

        void ITextElement.OnFontFamilyChanged(string oldValue, string newValue)
        {
        }

        void ITextElement.OnFontSizeChanged(double oldValue, double newValue)
        {
        }

        void ITextElement.OnFontAutoScalingEnabledChanged(bool oldValue, bool newValue)
        {
        }

        /// <summary>
        /// Default font size of 12 when none is set. TrimText skips trimming only for negative
        /// sizes.
        /// </summary>
        double ITextElement.FontSizeDefaultValueCreator()
        {
            return 12d;
        }
        /// <summary>
        /// Theme callbacks are required by IThemeElement and left empty.
        /// </summary>
        void IThemeElement.OnControlThemeChanged(string oldValue, string newValue)
        {
        }

        void IThemeElement.OnCommonThemeChanged(string oldValue, string newValue)
        {
        }

        #endregion

        #region properties

        #region TextColor

        /// <summary>
        /// Gets or sets a color to draw text in a item.
        /// </summary>
        /// <value> The <see cref="Microsoft.Maui.Graphics.Color"/> supports to specify to the text color for this style.</value>
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
        #endregion

        #region FontSize

        /// <summary>
        /// Gets or sets the size of the font for the text.
        /// </summary>
        /// <value> Type of double. </value>
       public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        #endregion

        #region FontFamily

        /// <summary>
        /// Gets or sets the font family to display the text.
        /// </summary>
        /// <value>Type of string.</value>
        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }
        #endregion

        #region FontAttributes

        /// <summary>
        /// Gets or sets a Font attributes to the text.
        /// </summary>
        /// <value> Type of  <see cref="FontAttributes"/> </value>
        public Microsoft.Maui.Controls.FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }
        #endregion

        #region FontAutoScalingEnabled

        /// <summary>
        /// Gets or sets the value to scale text style to improve the user accessibility and readability.
        /// </summary>
        /// <value> Type of <see cref="bool"/>. </value>
        public bool FontAutoScalingEnabled
        {
            get { return (bool)GetValue(FontAutoScalingEnabledProperty); }
            set { SetValue(FontAutoScalingEnabledProperty, value); }
        }

        #endregion
        #endregion
    }
}
