using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Represents the toolbar settings for SfImageEditor.
    /// </summary> 
    public sealed class ImageEditorToolbarSettings : Element, IThemeElement
    {
        /// <summary>
        /// SeparatorIconColor is internal and read-only, so it can only change through the dynamic
        /// resource linked in the constructor. The #CAC4D0 default from the value creator applies
        /// until the theme resource supplies a value.
        /// </summary>
        internal static readonly BindableProperty SeparatorIconColorProperty = BindableProperty.Create(nameof(SeparatorIconColor), typeof(Color), typeof(ImageEditorToolbarSettings), null, BindingMode.TwoWay, null, null, null, null, bindable => { return Color.FromArgb("#CAC4D0"); });

        /// <summary>
        /// Initializes a new instance of the ImageEditorToolbarSettings class within the image editor control.
        /// </summary>
        public ImageEditorToolbarSettings()
        {
            // Theme resources have to be registered before SetDynamicResources binds keys to them.
            // If the order is reversed, the separator key has nothing to resolve against when this
            // object is built.
            ThemeElement.InitializeThemeResources(this, "SfImageEditorTheme");
            // Without this call, SeparatorIconColor stays at its built-in default and never
            // follows the theme.
            SetDynamicResources();
        }

        /// <summary>
        /// The Background property is a bindable property used to set the background color of the toolbar settings.
        /// </summary> 
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(ImageEditorToolbarSettings), null, BindingMode.TwoWay, null, null, null, null, bindable => { return new SolidColorBrush(Color.FromArgb("#F3EDF7")); });

        /// <summary>
        /// The Stroke property is a bindable property used to set the stroke color of the toolbar.
        /// </summary>
        public static readonly BindableProperty StrokeProperty =
            BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(ImageEditorToolbarSettings), null, BindingMode.TwoWay, null, null, null, null, bindable => { return new SolidColorBrush(Color.FromArgb("#CAC4D0")); });

        /// <summary>
        /// The TextColor property is a bindable property that allows the customization of text color displayed on the bottom toolbar.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ImageEditorToolbarSettings), null, BindingMode.TwoWay, null, propertyChanged: OnTextColorPropertyChanged, null, null, bindable => { return Color.FromArgb("#000000"); });

        /// <summary>
        /// The IconColor property is a bindable property used to set the color of the icons available in the toolbar.
        /// </summary>
        public static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(ImageEditorToolbarSettings), null, BindingMode.TwoWay, null, null, null, null, bindable => { return Color.FromArgb("#49454F"); });

        /// <summary>
        /// The IconSize property is a bindable property used to set the size of the toolbar icons.
        /// </summary>
        public static readonly BindableProperty IconSizeProperty =
            BindableProperty.Create(nameof(IconSize), typeof(Size), typeof(ImageEditorToolbarSettings), null, BindingMode.TwoWay, null, null, null, null, bindable => { return new Size(44, 44); });

        /// <summary>
        /// The CropTypes property is a bindable property that allows to customize the cropping templates available in the toolbar.
        /// </summary>
        public static readonly BindableProperty CropTypesProperty =
            BindableProperty.Create(nameof(CropTypes), typeof(ImageCropType), typeof(ImageEditorToolbarSettings), ImageCropType.Free | ImageCropType.Original | ImageCropType.Square | ImageCropType.Ratio | ImageCropType.Circle | ImageCropType.Ellipse, BindingMode.TwoWay);

        /// <summary>
        /// The EffectTypes property is a bindable property that allows the customization of the image effects available in the toolbar.
        /// </summary>
        public static readonly BindableProperty EffectsTypesProperty =
            BindableProperty.Create(nameof(EffectTypes), typeof(ImageEffect), typeof(ImageEditorToolbarSettings), ImageEffect.Brightness | ImageEffect.Blur | ImageEffect.Saturation | ImageEffect.Hue | ImageEffect.Opacity | ImageEffect.Sharpen | ImageEffect.Exposure | ImageEffect.Contrast, BindingMode.TwoWay);

        /// <summary>
        /// The ColorPalette property is a bindable property used to set the collection of colors available in the color dialog.
        /// </summary>
        public static readonly BindableProperty ColorPaletteProperty =
            BindableProperty.Create(nameof(ColorPalette), typeof(List<Color>), typeof(ImageEditorToolbarSettings), null, BindingMode.TwoWay, null, null, null, null, bindable => { return ToolbarHelper.GetColorPaletteColors(); });

        /// <summary>
        /// Gets or sets the types of shapes available in the image editor.
        /// </summary>
        /// <remarks>
        /// Set this property to specify the shapes that users can choose from in the image editor.
        /// </remarks>
        public static readonly BindableProperty ShapesProperty =
            BindableProperty.Create(nameof(Shapes), typeof(AnnotationShape), typeof(ImageEditorToolbarSettings), null, BindingMode.TwoWay, null, null, null, null, b => { return AnnotationShape.Rectangle | AnnotationShape.Circle | AnnotationShape.Line | AnnotationShape.Arrow | AnnotationShape.DoubleArrow | AnnotationShape.Dotted | AnnotationShape.DottedArrow | AnnotationShape.DottedDoubleArrow | AnnotationShape.Polygon | AnnotationShape.Polyline; });
          
        /// <summary>
        /// The DisabledColor is a bindable property to set the disabled color of the toolbar.
        /// Apply this custom color for the toolbar to give visual styles similar to their applications.
        /// </summary>
        public static readonly BindableProperty DisabledColorProperty =
            BindableProperty.Create(nameof(DisabledColor), typeof(Color), typeof(ImageEditorToolbarSettings), null, BindingMode.TwoWay, null, null, null, null, bindable => { return Color.FromArgb("#1C1B1F61"); });
        
        /// <summary>
        /// The ShowTooltip property is a bindable property that controls the visibility of tooltips for the Image editor toolbar items.
        /// By default, this property is set to true, which means that tooltips will be shown when hovering over toolbar items. If you want to hide the tooltips, you can set this property to false.
        /// </summary>
        public static readonly BindableProperty ShowTooltipProperty =
            BindableProperty.Create(nameof(ShowTooltip), typeof(bool), typeof(ImageEditorToolbarSettings), null, BindingMode.TwoWay, null, null, null, null, b => { return true; });

        /// <summary>
        /// The TextStyle property is used to define the appearance of the text.
        /// The ImageEditorTextStyle class provides properties to define the default font size and colors for the toolbars, along with the option
        /// to choose your own custom font from the application's resource folder. These properties can be used with this property to customize the text within the toolbar.
        /// </summary>
        /// <value>
        /// This is a bindable property.
        /// </value>
        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(
                nameof(TextStyle),
                typeof(ImageEditorTextStyle),
                typeof(ImageEditorToolbarSettings),
                null,
                BindingMode.TwoWay,
                defaultValueCreator: (bindable) => new ImageEditorTextStyle() { TextColor = Color.FromArgb("#49454F") });

        /// <summary>
        /// This has a getter only, because the value comes from the theme resource and not from
        /// users.
        /// </summary>
        internal Color SeparatorIconColor
        {
            get { return (Color)GetValue(SeparatorIconColorProperty); }
        }

        /// <summary>
        /// Gets or sets the Background of the toolbar settings.
        /// </summary>
        /// <value>It accepts Brush value and its default value is #F3EDF7.</value>
        /// <example>
        /// The following code shows how it can be used,
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings>
        ///             <editor:ImageEditorToolbarSettings.Background>
        ///                 <SolidColorBrush Color="Crimson"/>
        ///             </editor:ImageEditorToolbarSettings.Background>
        ///         </editor:ImageEditorToolbarSettings>    
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code>
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// toolbarSettings.Background = new SolidColorBrush(Colors.Crimson);
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        public Brush Background
        {
            get
            {
                return (Brush)GetValue(BackgroundProperty);
            }

            set
            {
                SetValue(BackgroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the stroke for the image editor toolbar.
        /// </summary>
        /// <value>It accepts Brush value and its default value is #CAC4D0.</value>
        /// <example>
        /// The following code shows how it can be used,
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings>
        ///             <editor:ImageEditorToolbarSettings.Stroke>
        ///                 <SolidColorBrush Color="Red"/>
        ///             </editor:ImageEditorToolbarSettings.Stroke>
        ///         </editor:ImageEditorToolbarSettings>    
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code>
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// toolbarSettings.Stroke = new SolidColorBrush(Colors.Red);
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        public Brush Stroke
        {
            get
            {
                return (Brush)GetValue(StrokeProperty);
            }

            set
            {
                SetValue(StrokeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the text color for the bottom toolbar items. 
        /// </summary>
        /// <value>It accepts Color value and its default value is black.</value>
        /// <example>
        /// The following code shows how it can be used,
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings TextColor="Red"/> 
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code> 
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// toolbarSettings.TextColor = Colors.Red;
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        public Color TextColor
        {
            get
            {
                return (Color)GetValue(TextColorProperty);
            }

            set
            {
                SetValue(TextColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the icon color of all the icons in the image editor toolbar.
        /// </summary>
        /// <value>It accepts Color value and its default value is #49454F.</value>
        /// <example>
        /// The following code shows how it can be used,
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings IconColor="Red"/>
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code>
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// toolbarSettings.IconColor = Colors.Red;
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        public Color IconColor
        {
            get
            {
                return (Color)GetValue(IconColorProperty);
            }

            set
            {
                SetValue(IconColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the size of toolbar icon.
        /// </summary>
        /// <value>It accepts Size value and its default value is 44,44.</value>
        /// <example>
        /// The following code shows how it can be used,
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings IconSize="30, 30"/>
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code>
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// toolbarSettings.IconSize = new Size(30, 30);
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        public Size IconSize
        {
            get
            {
                return (Size)GetValue(IconSizeProperty);
            }

            set
            {
                SetValue(IconSizeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the types of crop templates to enable, such as Free, Original, Square, Ratio, Circle, Ellipse. By default, all the "Crop Template" values are enabled.
        /// </summary>
        /// <value>It accepts ImageCropType value and its default value is all the crop types (Free, Original, Square, Ratio, Circle, and Ellipse).</value>
        /// <example>
        /// The following code shows how it can be used,
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings CropTypes="Free, Original, Square, Ratio, Circle, Ellipse"/>
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code>
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// toolbarSettings.CropTypes = ImageCropType.Free | ImageCropType.Original | ImageCropType.Square | ImageCropType.Ratio | ImageCropType.Circle | ImageCropType.Ellipse;
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        public ImageCropType CropTypes
        {
            get
            {
                return (ImageCropType)GetValue(CropTypesProperty);
            }

            set
            {
                SetValue(CropTypesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the image effects to be enabled or disabled.
        /// </summary>
        /// <value>It accepts ImageEffect value and its default value is all the image effects (Brightness, Blur, Saturation, Hue, Opacity, Sharpen, Exposure, and Contrast).</value>
        /// <example>
        /// The following code shows how it can be used,
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings EffectTypes="Brightness, Blur, Saturation, Hue, Opacity, Sharpen, Exposure, Contrast"/>
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code>
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// toolbarSettings.EffectTypes = ImageEffect.Brightness | ImageEffect.Blur | ImageEffect.Saturation | ImageEffect.Hue | ImageEffect.Opacity | ImageEffect.Sharpen | ImageEffect.Exposure | ImageEffect.Contrast;
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        public ImageEffect EffectTypes
        {
            get
            {
                return (ImageEffect)GetValue(EffectsTypesProperty);
            }

            set
            {
                SetValue(EffectsTypesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the list of colors to be used as the color palette in the color dialog.
        /// Allows the user to customize the color palette by adding, removing, or updating colors as needed.
        /// </summary>
        /// <remarks>
        /// The color palette contains a collection of colors that can be used to pick and set colors in color dialogs and similar interfaces.
        /// You can apply this customization to provide branded or context-specific color options for users.
        /// </remarks>
        /// <example>
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings>
        ///             <editor:ImageEditorToolbarSettings.ColorPalette>
        ///                 <Color>Black</Color>
        ///                 <Color>Red</Color>
        ///                 <Color>Blue</Color>
        ///                 <Color>Green</Color>
        ///                 <Color>Orange</Color>
        ///                 <Color>Purple</Color>
        ///                 <Color>White</Color>
        ///             </editor:ImageEditorToolbarSettings.ColorPalette>
        ///         </editor:ImageEditorToolbarSettings>
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code>
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// toolbarSettings.ColorPalette = new List<Color>
        /// {
        ///     Colors.Black,
        ///     Colors.Red,
        ///     Colors.Blue,
        ///     Colors.Green,
        ///     Colors.Orange,
        ///     Colors.Purple,
        ///     Colors.White
        /// };
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        public List<Color> ColorPalette
        {
            get
            {
                return (List<Color>)GetValue(ColorPaletteProperty);
            }

            set
            {
                SetValue(ColorPaletteProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the types of shapes available in the image editor.
        /// </summary>
        /// <remarks>
        /// Set this property to specify the shapes that users can choose from in the image editor.
        /// </remarks>
        /// <example>
        /// The following code shows how it can be used,
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings Shapes="Rectangle, Circle, Arrow, Line, Dotted, DottedArrow, DottedDoubleArrow, DoubleArrow, Polygon, Polyline"/>
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code>
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// toolbarSettings.Shapes = AnnotationShape.Rectangle | AnnotationShape.Circle | AnnotationShape.Line | AnnotationShape.Arrow | AnnotationShape.DoubleArrow | AnnotationShape.Dotted | AnnotationShape.DottedArrow | AnnotationShape.DottedDoubleArrow | AnnotationShape.Polygon | AnnotationShape.Polyline;
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        public AnnotationShape Shapes
        {
            get
            {
                return (AnnotationShape)GetValue(ShapesProperty);
            }

            set
            {
                SetValue(ShapesProperty, value);
            }
        }

        /// <summary>
        /// The DisabledColor is a bindable property to set the disabled color of the toolbar.
        /// Apply this custom color for the toolbar to give visual styles similar to their applications.
        /// </summary>
        /// <value>It accepts Color value and its default value is #1C1B1F61.</value>
        /// <example>
        /// The following code shows how it can be used,
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings DisabledColor="#936CF0AC"/>
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code>
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// toolbarSettings.DisabledColor = Colors.Crimson;
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        public Color DisabledColor
        {
            get
            {
                return (Color)GetValue(DisabledColorProperty);
            }

            set
            {
                SetValue(DisabledColorProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets a value that determines whether tooltip will appear in the bottom toolbar items.
        /// </summary>
        /// <value>It accepts Boolean value and its default value is true.</value>
        /// <example>
        /// The following code shows how it can be used,
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings ShowTooltip="False" />
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code>
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// toolbarSettings.ShowTooltip = false;
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        public bool ShowTooltip
        {
            get
            {
                return (bool)GetValue(ShowTooltipProperty);
            }

            set
            {
                SetValue(ShowTooltipProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the style of the text within toolbars, allowing modification of its color, size, and font.
        /// The 'TextStyle' property enables direct modification of the text's appearance, including its color, size, and font.
        /// It's important to note that any changes applied to the 'TextStyle' property will overwrite the default settings
        /// defined in the 'ImageEditorTextStyle' class.
        /// </summary>
        /// <example>
        /// The following code shows how it can be used,
        /// # [Xaml](#tab/tabid-10)
        /// <code><![CDATA[
        /// <editor:SfImageEditor x:Name="imageEditor">
        ///     <editor:SfImageEditor.ToolbarSettings>
        ///         <editor:ImageEditorToolbarSettings>
        ///             <editor:ImageEditorToolbarSettings.TextStyle>
        ///                 <editor:ImageEditorTextStyle 
        ///                     TextColor="Blue" 
        ///                     FontSize="14" 
        ///                     FontAttributes="Bold" 
        ///                     FontFamily="Arial" />
        ///             </editor:ImageEditorToolbarSettings.TextStyle>
        ///         </editor:ImageEditorToolbarSettings>
        ///     </editor:SfImageEditor.ToolbarSettings>
        /// </editor:SfImageEditor>
        /// ]]></code>
        /// # [C#](#tab/tabid-11)
        /// <code><![CDATA[
        /// SfImageEditor imageEditor = new SfImageEditor();
        /// ImageEditorToolbarSettings toolbarSettings = new ImageEditorToolbarSettings();
        /// ImageEditorTextStyle toolbarTextStyle = new ImageEditorTextStyle()
        /// {
        ///     TextColor = Colors.Blue,
        ///     FontSize = 14,
        ///     FontAttributes = FontAttributes.Bold,
        ///     FontFamily = "Arial",
        /// };
        /// toolbarSettings.TextStyle = toolbarTextStyle;
        /// imageEditor.ToolbarSettings = toolbarSettings;
        /// Content = imageEditor;
        /// ]]></code>
        /// ***
        /// </example>
        /// <value>
        /// This is a bindable property.
        /// </value>
        public ImageEditorTextStyle TextStyle
        {
            // The getter returns a default ImageEditorTextStyle created for this settings instance
            // when no style has been assigned.
            get { return (ImageEditorTextStyle)GetValue(TextStyleProperty); }
            set { SetValue(TextStyleProperty, value); }
        }

        /// <summary>
        /// Left empty on purpose. Theme changes reach this element only through the dynamic
        /// resources set up in SetDynamicResources.
        /// </summary>
        void IThemeElement.OnCommonThemeChanged(string newTheme, string oldTheme)
        {
        }

        /// <summary>
        /// Left empty on purpose. There is no control-specific theme handling beyond the dynamic
        /// resource binding.
        /// </summary>
        void IThemeElement.OnControlThemeChanged(string newTheme, string oldTheme)
        {
        }

        /// <summary>
        /// Setting TextColor copies the new color into TextStyle.TextColor, so the bottom toolbar
        /// text picks it up through the shared text style. The copy runs only when TextColor is
        /// set, so changing TextStyle.TextColor directly does not update TextColor.
        /// </summary>
        private static void OnTextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var settings = bindable as ImageEditorToolbarSettings;
            if (settings is not null)
            {
                // This writes into whatever TextStyle instance is current. If no TextStyle was
                // assigned, that is the default object created for this settings instance.
                settings.TextStyle.TextColor = (Color)newValue;
            }
        }

        /// <summary>
        /// Links the separator color to the theme key "SfImageEditorToolbarIconSeparatorColor".
        /// This is the only property here bound to a dynamic resource; the other properties keep
        /// their defaults unless set.
        /// </summary>
        private void SetDynamicResources()
        {
            SetDynamicResource(SeparatorIconColorProperty, "SfImageEditorToolbarIconSeparatorColor");
        }
    }
}
