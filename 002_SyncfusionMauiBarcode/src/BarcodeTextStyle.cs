using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Themes;
using Microsoft.Maui.Graphics;
using Font = Microsoft.Maui.Font;
using ITextElement = Syncfusion.Maui.Graphics.Internals.ITextElement;

namespace Syncfusion.Maui.Barcode
{
    /// <summary>
    /// Represents an object that used to customize the text style of a human readable text.
    /// </summary>
    /// <example>
    /// <code lang="XAML">
    /// <![CDATA[
    /// <barcode:SfBarcodeGenerator.TextStyle>
    ///    <barcode:BarcodeTextStyle FontSize="21"/>    
    /// </barcode:SfBarcodeGenerator.TextStyle> 
    /// ]]> 
    /// </code>
    /// </example>
    public sealed class BarcodeTextStyle : Element, ITextElement, IThemeElement
    {
        #region Fields

        #region Dependency Property

        /// <summary> 
        /// Identifies the <see cref="TextColor"/> bindable property. 
        /// </summary> 

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(BarcodeTextStyle), Color.FromRgba("#1C1B1F"),BindingMode.OneWay);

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

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeTextStyle"/> class.
        /// </summary>
        public BarcodeTextStyle()
        {
            // Loads the shared barcode theme dictionary so themed values such as the text color
            // can reach this style even when it is created on its own, not only through the
            // generator.
            ThemeElement.InitializeThemeResources(this, "SfBarcodeGeneratorTheme");
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the size of the font used for the human readable text.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The default value of the <see cref="FontSize"/> property is <c>14 (medium)</c>.
        /// </para>
        /// </remarks>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        /// <barcode:BarcodeTextStyle FontSize="21" />
        /// ]]> 
        /// </code>
        /// </example>
        public double FontSize
        {
            // The property is shared with FontElement, so the stored value comes from
            // FontSizeDefaultValueCreator below unless set. That gives 14 when nothing is
            // assigned.
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the font family for the human readable text.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The default value of the <see cref="FontFamily"/> property is <c>null</c>.
        /// </para>
        /// </remarks>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        /// <barcode:BarcodeTextStyle FontFamily="Verdana" />
        /// ]]> 
        /// </code>
        /// </example>
        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that indicates the font style (italic or non-italic) and the font weight (bold or non-bold) for the human readable text.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The default value of the <see cref="FontAttributes"/> property is <see cref="Microsoft.Maui.Controls.FontAttributes.None"/>.
        /// </para>
        /// </remarks>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        /// <barcode:BarcodeTextStyle FontAttributes="Bold" />
        /// ]]> 
        /// </code>
        /// </example>
        public Microsoft.Maui.Controls.FontAttributes FontAttributes
        {
            get => (Microsoft.Maui.Controls.FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that indicates whether font size should be scaled with the device font size changes for the human readable text.
        /// </summary>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        /// <barcode:BarcodeTextStyle FontAutoScalingEnabled="True" />
        /// ]]> 
        /// </code>
        /// </example>
        public bool FontAutoScalingEnabled
        {
            get => (bool)GetValue(FontAutoScalingEnabledProperty);
            set => SetValue(FontAutoScalingEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets the text color for the human readable text.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The default value of the <see cref="TextColor"/> property is <c>#1C1B1F</c>.
        /// </para>
        /// </remarks>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        /// <barcode:BarcodeTextStyle TextColor="Blue" />
        /// ]]> 
        /// </code>
        /// </example>
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty) ;
            set => SetValue(TextColorProperty, value);
        }
        #endregion

        #region ITextElement

        /// <summary>
        /// Read-only and resolved from FontElement.FontProperty, which is built from the family,
        /// size and attributes held in the shared properties above.
        /// </summary>
        Font ITextElement.Font
        {
            get => (Font)GetValue(Syncfusion.Maui.Graphics.Internals.FontElement.FontProperty);
        }

        /// <summary>
        /// The change hooks below are empty because the generator redraws through its
        /// PropertyChanged subscription on this style, not through these callbacks.
        /// </summary>
        void ITextElement.OnFontAutoScalingEnabledChanged(bool oldValue, bool newValue)
        {

        }
        /// <summary>
        /// Supplies the default for the shared FontSizeProperty. Keep it in step with the
        /// documented default of 14 on FontSize.
        /// </summary>
        double ITextElement.FontSizeDefaultValueCreator()
        {
            return 14;
        }

        void ITextElement.OnFontAttributesChanged(Microsoft.Maui.Controls.FontAttributes oldValue, Microsoft.Maui.Controls.FontAttributes newValue)
        {

        }
        void ITextElement.OnFontChanged(Font oldValue, Font newValue)
        {
           
        }

        void ITextElement.OnFontFamilyChanged(string oldValue, string newValue)
        {

        }

        void ITextElement.OnFontSizeChanged(double oldValue, double newValue)
        {

        }
        #endregion

        #region IThemeElement
        /// <summary>
        /// No theme work is done here. Theme values reach this style only through the resources
        /// loaded in the constructor.
        /// </summary>
        void IThemeElement.OnCommonThemeChanged(string oldValue, string newValue)
        {
           
        }

        void IThemeElement.OnControlThemeChanged(string oldValue, string newValue)
        {
           
        }

        #endregion
    }


}
