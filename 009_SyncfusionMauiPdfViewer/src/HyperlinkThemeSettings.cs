using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the theme settings for the hyperlink dialog.
    /// </summary>
    internal sealed class HyperlinkThemeSettings : HyperlinkDialog, IThemeElement
    {
        /// <summary>
        /// Identifies the <see cref="OpenButtonTextColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonTextColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonTextColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgb(103, 80, 164),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonHoverTextColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonHoverTextColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonHoverTextColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgb(103, 80, 164),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonPressedTextColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonPressedTextColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonPressedTextColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgb(103, 80, 164),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonDisabledTextColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonDisabledTextColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonDisabledTextColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgba(28, 27, 31, 97),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonBorderColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonBorderColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonHoverBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonHoverBorderColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonHoverBorderColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonPressedBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonPressedBorderColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonPressedBorderColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonDisabledBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonDisabledBorderColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonDisabledBorderColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonBorderThicknessProperty =
            BindableProperty.Create(
                nameof(OpenButtonBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonHoverBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonHoverBorderThicknessProperty =
            BindableProperty.Create(
                nameof(OpenButtonHoverBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonPressedBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonPressedBorderThicknessProperty =
            BindableProperty.Create(
                nameof(OpenButtonPressedBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonDisabledBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonDisabledBorderThicknessProperty =
            BindableProperty.Create(
                nameof(OpenButtonDisabledBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonBackgroundColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonHoverBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonHoverBackgroundColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonHoverBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgba(103, 80, 164, 20),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonPressedBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonPressedBackgroundColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonPressedBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgba(103, 80, 164, 31),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonDisabledBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonDisabledBackgroundColorProperty =
            BindableProperty.Create(
                nameof(OpenButtonDisabledBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonFontSize"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonFontSizeProperty =
            BindableProperty.Create(
                nameof(OpenButtonFontSize),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                14d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="OpenButtonCornerRadius"/> bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonCornerRadiusProperty =
            BindableProperty.Create(
                nameof(OpenButtonCornerRadius),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                20d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonTextColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonTextColorProperty =
            BindableProperty.Create(
                nameof(CancelButtonTextColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgb(103, 80, 164),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonHoverTextColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonHoverTextColorProperty =
            BindableProperty.Create(
                nameof(CancelButtonHoverTextColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgb(103, 80, 164),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonPressedTextColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonPressedTextColorProperty =
            BindableProperty.Create(
                nameof(CancelButtonPressedTextColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgb(103, 80, 164),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonDisabledTextColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonDisabledTextColorProperty =
            BindableProperty.Create(
                nameof(CancelButtonDisabledTextColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgba(28, 27, 31, 97),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonBorderColorProperty =
            BindableProperty.Create(
                nameof(CancelButtonBorderColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonHoverBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonHoverBorderColorProperty =
            BindableProperty.Create(
                "CancelButtonHoverBorder",
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonPressedBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonPressedBorderColorProperty =
            BindableProperty.Create(
                nameof(CancelButtonPressedBorderColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonDisabledBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonDisabledBorderColorProperty =
            BindableProperty.Create(
                nameof(CancelButtonDisabledBorderColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonBorderThicknessProperty =
            BindableProperty.Create(
                nameof(CancelButtonBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonHoverBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonHoverBorderThicknessProperty =
            BindableProperty.Create(
                nameof(CancelButtonHoverBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonPressedBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonPressedBorderThicknessProperty =
            BindableProperty.Create(
                nameof(CancelButtonPressedBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonDisabledBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonDisabledBorderThicknessProperty =
            BindableProperty.Create(
                nameof(CancelButtonDisabledBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonBackgroundColorProperty =
            BindableProperty.Create(
                nameof(CancelButtonBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonHoverBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonHoverBackgroundColorProperty =
            BindableProperty.Create(
                nameof(CancelButtonHoverBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgba(103, 80, 164, 20),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonPressedBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonPressedBackgroundColorProperty =
            BindableProperty.Create(
                nameof(CancelButtonPressedBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgba(103, 80, 164, 31),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonDisabledBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonDisabledBackgroundColorProperty =
            BindableProperty.Create(
                nameof(CancelButtonDisabledBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonFontSize"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonFontSizeProperty =
            BindableProperty.Create(
                nameof(CancelButtonFontSize),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                14d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CancelButtonCornerRadius"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonCornerRadiusProperty =
            BindableProperty.Create(
                nameof(CancelButtonCornerRadius),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                20d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonIconBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonIconBorderColorProperty =
            BindableProperty.Create(
                nameof(CloseButtonIconBorderColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonHoverIconBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonHoverIconBorderColorProperty =
            BindableProperty.Create(
                "CloseButtonHoverIconBorder",
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonPressedIconBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonPressedIconBorderColorProperty =
            BindableProperty.Create(
                nameof(CloseButtonPressedIconBorderColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonIconBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonIconBorderThicknessProperty =
            BindableProperty.Create(
                nameof(CloseButtonIconBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonHoverIconBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonHoverIconBorderThicknessProperty =
            BindableProperty.Create(
                nameof(CloseButtonHoverIconBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonPressedIconBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonPressedIconBorderThicknessProperty =
            BindableProperty.Create(
                nameof(CloseButtonPressedIconBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonBackgroundColorProperty =
            BindableProperty.Create(
                nameof(CloseButtonBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonHoverBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonHoverBackgroundColorProperty =
            BindableProperty.Create(
                nameof(CloseButtonHoverBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgba(73, 69, 79, 20),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonPressedBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonPressedBackgroundColorProperty =
            BindableProperty.Create(
                nameof(CloseButtonPressedBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromRgba(73, 69, 79, 31),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonFontSize"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonFontSizeProperty =
            BindableProperty.Create(
                nameof(CloseButtonFontSize),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                24d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonIconForegroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonIconForegroundColorProperty =
            BindableProperty.Create(
                nameof(CloseButtonIconForegroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromArgb("#49454F"),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonHoverIconForegroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonHoverIconForegroundColorProperty =
            BindableProperty.Create(
                nameof(CloseButtonHoverIconForegroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromArgb("#49454F"),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CloseButtonPressedIconForegroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonPressedIconForegroundColorProperty =
            BindableProperty.Create(
                nameof(CloseButtonPressedIconForegroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromArgb("#49454F"),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="DialogTitleFontSize"/> bindable property.
        /// </summary>
        private static readonly BindableProperty DialogTitleFontSizeProperty =
            BindableProperty.Create(
                nameof(DialogTitleFontSize),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                18d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="DialogTitleTextColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty DialogTitleTextColorProperty =
            BindableProperty.Create(
                nameof(DialogTitleTextColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromArgb("#1C1B1F"),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="DialogDescriptionFontSize"/> bindable property.
        /// </summary>
        private static readonly BindableProperty DialogDescriptionFontSizeProperty =
            BindableProperty.Create(
                nameof(DialogDescriptionFontSize),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                14d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="DialogDescriptionTextColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty DialogDescriptionTextColorProperty =
            BindableProperty.Create(
                nameof(DialogDescriptionTextColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromArgb("#49454F"),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="DialogCornerRadius"/> bindable property.
        /// </summary>
        private static readonly BindableProperty DialogCornerRadiusProperty =
            BindableProperty.Create(
                nameof(DialogCornerRadius),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                28d,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="DialogBackgroundColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty DialogBackgroundColorProperty =
            BindableProperty.Create(
                nameof(DialogBackgroundColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Color.FromArgb("#F3EDF7"),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="DialogBorderColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty DialogBorderColorProperty =
            BindableProperty.Create(
                nameof(DialogBorderColor),
                typeof(Color),
                typeof(HyperlinkThemeSettings),
                Colors.Transparent,
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="DialogBorderThickness"/> bindable property.
        /// </summary>
        private static readonly BindableProperty DialogBorderThicknessProperty =
            BindableProperty.Create(
                nameof(DialogBorderThickness),
                typeof(double),
                typeof(HyperlinkThemeSettings),
                0d,
                BindingMode.TwoWay);

        /// <summary>
        /// Initializes a new instance of the <see cref="HyperlinkThemeSettings"/> class.
        /// </summary>
        public HyperlinkThemeSettings()
        {
            // Registers this instance with the theme system under the "CalvaRoTheme" key.
            // Until a theme's resources are applied, every getter below returns the default given
            // in its BindableProperty.Create call.
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Gets the text color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonTextColor
        {
            // Returns the themed value, or the default from the property registration when no
            // theme resource is applied. The same holds for every getter below.
            get { return (Color)GetValue(OpenButtonTextColorProperty); }
        }

        /// <summary>
        /// Gets the hover text color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonHoverTextColor
        {
            get { return (Color)GetValue(OpenButtonHoverTextColorProperty); }
        }

        /// <summary>
        /// Gets the pressed text color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonPressedTextColor
        {
            get { return (Color)GetValue(OpenButtonPressedTextColorProperty); }
        }

        /// <summary>
        /// Gets the disabled text color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonDisabledTextColor
        {
            // The default alpha is 97 of 255, about 38% opacity.
            get { return (Color)GetValue(OpenButtonDisabledTextColorProperty); }
        }

        /// <summary>
        /// Gets the border color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonBorderColor
        {
            // Defaults to transparent, so no border shows unless a theme sets both a colour and a
            // non-zero thickness.
            get { return (Color)GetValue(OpenButtonBorderColorProperty); }
        }

        /// <summary>
        /// Gets the hover border color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonHoverBorderColor
        {
            get { return (Color)GetValue(OpenButtonHoverBorderColorProperty); }
        }

        /// <summary>
        /// Gets the pressed border color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonPressedBorderColor
        {
            get { return (Color)GetValue(OpenButtonPressedBorderColorProperty); }
        }

        /// <summary>
        /// Gets the disabled border color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonDisabledBorderColor
        {
            get { return (Color)GetValue(OpenButtonDisabledBorderColorProperty); }
        }

        /// <summary>
        /// Gets the border thickness for the open button in the hyperlink dialog.
        /// </summary>
        internal double OpenButtonBorderThickness
        {
            // Defaults to 0, meaning no border line is drawn.
            get { return (double)GetValue(OpenButtonBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the hover border thickness for the open button in the hyperlink dialog.
        /// </summary>
        internal double OpenButtonHoverBorderThickness
        {
            get { return (double)GetValue(OpenButtonHoverBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the pressed border thickness for the open button in the hyperlink dialog.
        /// </summary>
        internal double OpenButtonPressedBorderThickness
        {
            get { return (double)GetValue(OpenButtonPressedBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the disabled border thickness for the open button in the hyperlink dialog.
        /// </summary>
        internal double OpenButtonDisabledBorderThickness
        {
            get { return (double)GetValue(OpenButtonDisabledBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the background color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonBackgroundColor
        {
            get { return (Color)GetValue(OpenButtonBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the hover background color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonHoverBackgroundColor
        {
            // The default is the accent RGB at alpha 20 of 255, about 8% opacity.
            get { return (Color)GetValue(OpenButtonHoverBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the pressed background color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonPressedBackgroundColor
        {
            // The default is the accent RGB at alpha 31 of 255, about 12% opacity.
            get { return (Color)GetValue(OpenButtonPressedBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the disabled background color for the open button in the hyperlink dialog.
        /// </summary>
        internal Color OpenButtonDisabledBackgroundColor
        {
            get { return (Color)GetValue(OpenButtonDisabledBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the font size for the open button in the hyperlink dialog.
        /// </summary>
        internal double OpenButtonFontSize
        {
            // Defaults to 14, the same as the cancel button and the description.
            get { return (double)GetValue(OpenButtonFontSizeProperty); }
        }

        /// <summary>
        /// Gets the corner radius for the open button in the hyperlink dialog.
        /// </summary>
        internal double OpenButtonCornerRadius
        {
            // Defaults to 20. Together with the font size, this decides how pill-shaped the button
            // looks.
            get { return (double)GetValue(OpenButtonCornerRadiusProperty); }
        }

        /// <summary>
        /// Gets the text color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonTextColor
        {
            get { return (Color)GetValue(CancelButtonTextColorProperty); }
        }

        /// <summary>
        /// Gets the hover text color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonHoverTextColor
        {
            get { return (Color)GetValue(CancelButtonHoverTextColorProperty); }
        }

        /// <summary>
        /// Gets the pressed text color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonPressedTextColor
        {
            get { return (Color)GetValue(CancelButtonPressedTextColorProperty); }
        }

        /// <summary>
        /// Gets the disabled text color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonDisabledTextColor
        {
            get { return (Color)GetValue(CancelButtonDisabledTextColorProperty); }
        }

        /// <summary>
        /// Gets the border color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonBorderColor
        {
            get { return (Color)GetValue(CancelButtonBorderColorProperty); }
        }

        /// <summary>
        /// Gets the hover border color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonHoverBorderColor
        {
            get { return (Color)GetValue(CancelButtonHoverBorderColorProperty); }
        }

        /// <summary>
        /// Gets the pressed border color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonPressedBorderColor
        {
            get { return (Color)GetValue(CancelButtonPressedBorderColorProperty); }
        }

        /// <summary>
        /// Gets the disabled border color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonDisabledBorderColor
        {
            get { return (Color)GetValue(CancelButtonDisabledBorderColorProperty); }
        }

        /// <summary>
        /// Gets the border thickness for the cancel button in the hyperlink dialog.
        /// </summary>
        internal double CancelButtonBorderThickness
        {
            get { return (double)GetValue(CancelButtonBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the hover border thickness for the cancel button in the hyperlink dialog.
        /// </summary>
        internal double CancelButtonHoverBorderThickness
        {
            get { return (double)GetValue(CancelButtonHoverBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the pressed border thickness for the cancel button in the hyperlink dialog.
        /// </summary>
        internal double CancelButtonPressedBorderThickness
        {
            get { return (double)GetValue(CancelButtonPressedBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the disabled border thickness for the cancel button in the hyperlink dialog.
        /// </summary>
        internal double CancelButtonDisabledBorderThickness
        {
            get { return (double)GetValue(CancelButtonDisabledBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the background color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonBackgroundColor
        {
            get { return (Color)GetValue(CancelButtonBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the hover background color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonHoverBackgroundColor
        {
            // Alpha 20 gives about 8% opacity by default.
            get { return (Color)GetValue(CancelButtonHoverBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the pressed background color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonPressedBackgroundColor
        {
            // Alpha 31 gives about 12% opacity by default.
            get { return (Color)GetValue(CancelButtonPressedBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the disabled background color for the cancel button in the hyperlink dialog.
        /// </summary>
        internal Color CancelButtonDisabledBackgroundColor
        {
            get { return (Color)GetValue(CancelButtonDisabledBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the font size for the cancel button in the hyperlink dialog.
        /// </summary>
        internal double CancelButtonFontSize
        {
            // Defaults to 14, matching the open button.
            get { return (double)GetValue(CancelButtonFontSizeProperty); }
        }

        /// <summary>
        /// Gets the corner radius for the cancel button in the hyperlink dialog.
        /// </summary>
        internal double CancelButtonCornerRadius
        {
            // Defaults to 20, matching the open button.
            get { return (double)GetValue(CancelButtonCornerRadiusProperty); }
        }

        /// <summary>
        /// Gets the border color of the close button icon within the hyperlink dialog.
        /// </summary>
        internal Color CloseButtonIconBorderColor
        {
            get { return (Color)GetValue(CloseButtonIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets the hover border color of the close button icon within the hyperlink dialog.
        /// </summary>
        internal Color CloseButtonHoverIconBorderColor
        {
            get { return (Color)GetValue(CloseButtonHoverIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets the pressed border color for the close button in the hyperlink dialog.
        /// </summary>
        internal Color CloseButtonPressedIconBorderColor
        {
            get { return (Color)GetValue(CloseButtonPressedIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets the border thickness of the close button icon within the hyperlink dialog.
        /// </summary>
        internal double CloseButtonIconBorderThickness
        {
            get { return (double)GetValue(CloseButtonIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the hover border thickness of the close button icon within the hyperlink dialog.
        /// </summary>
        internal double CloseButtonHoverIconBorderThickness
        {
            get { return (double)GetValue(CloseButtonHoverIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the pressed border thickness of the close button icon within the hyperlink dialog.
        /// </summary>
        internal double CloseButtonPressedIconBorderThickness
        {
            get { return (double)GetValue(CloseButtonPressedIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the background color for the close button in the hyperlink dialog.
        /// </summary>
        internal Color CloseButtonBackgroundColor
        {
            get { return (Color)GetValue(CloseButtonBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the hover background color for the close button in the hyperlink dialog.
        /// </summary>
        internal Color CloseButtonHoverBackgroundColor
        {
            // Grey RGB at alpha 20, about 8% opacity, by default.
            get { return (Color)GetValue(CloseButtonHoverBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the pressed background color for the close button in the hyperlink dialog.
        /// </summary>
        internal Color CloseButtonPressedBackgroundColor
        {
            // Grey RGB at alpha 31, about 12% opacity, by default.
            get { return (Color)GetValue(CloseButtonPressedBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the font size for the close button in the hyperlink dialog.
        /// </summary>
        internal double CloseButtonFontSize
        {
            // Defaults to 24, larger than any text size in the dialog. It sizes the close icon
            // glyph rather than body text.
            get { return (double)GetValue(CloseButtonFontSizeProperty); }
        }

        /// <summary>
        /// Gets the foreground color for the close button in the hyperlink dialog.
        /// </summary>
        internal Color CloseButtonIconForegroundColor
        {
            get { return (Color)GetValue(CloseButtonIconForegroundColorProperty); }
        }

        /// <summary>
        /// Gets the hover foreground color for the close button in the hyperlink dialog.
        /// </summary>
        internal Color CloseButtonHoverIconForegroundColor
        {
            get { return (Color)GetValue(CloseButtonHoverIconForegroundColorProperty); }
        }

        /// <summary>
        /// Gets the pressed foreground color for the close button in the hyperlink dialog.
        /// </summary>
        internal Color CloseButtonPressedIconForegroundColor
        {
            get { return (Color)GetValue(CloseButtonPressedIconForegroundColorProperty); }
        }

        /// <summary>
        /// Gets the hyperlink dialog title font size.
        /// </summary>
        internal double DialogTitleFontSize
        {
            // Defaults to 18.
            get { return (double)GetValue(DialogTitleFontSizeProperty); }
        }

        /// <summary>
        /// Gets the hyperlink dialog title text color.
        /// </summary>
        internal Color DialogTitleTextColor
        {
            get { return (Color)GetValue(DialogTitleTextColorProperty); }
        }

        /// <summary>
        /// Gets the hyperlink dialog description font size.
        /// </summary>
        internal double DialogDescriptionFontSize
        {
            // Defaults to 14.
            get { return (double)GetValue(DialogDescriptionFontSizeProperty); }
        }

        /// <summary>
        /// Gets the hyperlink dialog description text color.
        /// </summary>
        internal Color DialogDescriptionTextColor
        {
            get { return (Color)GetValue(DialogDescriptionTextColorProperty); }
        }

        /// <summary>
        /// Gets the hyperlink dialog corner radius.
        /// </summary>
        internal double DialogCornerRadius
        {
            // Defaults to 28, larger than the button radius of 20.
            get { return (double)GetValue(DialogCornerRadiusProperty); }
        }

        /// <summary>
        /// Gets the hyperlink dialog background color.
        /// </summary>
        internal Color DialogBackgroundColor
        {
            // Defaults to a light hex tint. Text colours that are readable against it may need
            // changing together with it in a theme.
            get { return (Color)GetValue(DialogBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the hyperlink dialog border color.
        /// </summary>
        internal Color DialogBorderColor
        {
            get { return (Color)GetValue(DialogBorderColorProperty); }
        }

        /// <summary>
        /// Gets the hyperlink dialog border thickness.
        /// </summary>
        internal double DialogBorderThickness
        {
            // Defaults to 0, so no frame line appears unless a theme supplies a thickness above 0.
            get { return (double)GetValue(DialogBorderThicknessProperty); }
        }

        /// <summary>
        /// Handles the common theme changed event.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// Handles the control theme changed event.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Open Button Colors
            this.SetDynamicResource(OpenButtonTextColorProperty, "CalvaRoNormalDialogOpenButtonTextColor");
            // The four open-button text colours share one default, so text looks the same for
            // normal, hover and pressed until a theme separates them. Only the disabled state
            // starts out different, as a partly transparent dark colour.
            this.SetDynamicResource(OpenButtonHoverTextColorProperty, "CalvaRoHoverDialogOpenButtonTextColor");
            // Each SetDynamicResource call links a property to a theme key by name. If the active
            // theme defines no resource for that key, the property keeps the value it already has.
            this.SetDynamicResource(OpenButtonPressedTextColorProperty, "CalvaRoPressedDialogOpenButtonTextColor");
            // The default disabled colour has alpha 97 of 255, which is about 38% opacity, so the
            // text reads as dimmed against the dialog background.
            this.SetDynamicResource(OpenButtonDisabledTextColorProperty, "CalvaRoDisabledDialogOpenButtonTextColor");
            // Normal and disabled backgrounds start out transparent, so with the defaults the
            // button shows a fill only on hover or press.
            this.SetDynamicResource(OpenButtonBackgroundColorProperty, "CalvaRoNormalDialogOpenButtonBackgroundColor");
            // Hover and pressed backgrounds use the same RGB as the default text colour, just more
            // transparent. On the 0 to 255 scale, alpha 20 is about 8% opacity and alpha 31 is
            // about 12%, so pressing looks a little heavier than hovering.
            this.SetDynamicResource(OpenButtonHoverBackgroundColorProperty, "CalvaRoHoverDialogOpenButtonBackgroundColor");
            // Key names follow a pattern of state, then "Dialog", then part, then attribute. A
            // misspelt key gives no error here and silently leaves the default in place.
            this.SetDynamicResource(OpenButtonPressedBackgroundColorProperty, "CalvaRoPressedDialogOpenButtonBackgroundColor");
            // The disabled background defaults to transparent, so a disabled button differs from a
            // normal one only by its dimmed text.
            this.SetDynamicResource(OpenButtonDisabledBackgroundColorProperty, "CalvaRoDisabledDialogOpenButtonBackgroundColor");
            // All open-button border colours start out transparent and all border thicknesses
            // start at 0. A theme that wants a visible border has to supply both a colour and a
            // thickness above 0.
            this.SetDynamicResource(OpenButtonBorderColorProperty, "CalvaRoNormalDialogOpenButtonBorderColor");
            // Border colour and thickness are bound separately, so a theme can give one state a
            // coloured border while keeping 0 thickness elsewhere.
            this.SetDynamicResource(OpenButtonHoverBorderColorProperty, "CalvaRoHoverDialogOpenButtonBorderColor");
            // This pressed-state border colour is bound to its own key, independent of the hover
            // key.
            this.SetDynamicResource(OpenButtonPressedBorderColorProperty, "CalvaRoPressedDialogOpenButtonBorderColor");
            // The disabled border colour defaults to transparent, the same as the normal state.
            this.SetDynamicResource(OpenButtonDisabledBorderColorProperty, "CalvaRoDisabledDialogOpenButtonBorderColor");

            // Open Button Border Thickness
            this.SetDynamicResource(OpenButtonBorderThicknessProperty, "CalvaRoNormalDialogOpenButtonBorderThickness");
            // A theme can set a different thickness for each state, so the border width may change
            // on hover or press even when its colour does not.
            this.SetDynamicResource(OpenButtonHoverBorderThicknessProperty, "CalvaRoHoverDialogOpenButtonBorderThickness");
            // The pressed thickness is independent, so a theme may thicken the border only while
            // the button is held.
            this.SetDynamicResource(OpenButtonPressedBorderThicknessProperty, "CalvaRoPressedDialogOpenButtonBorderThickness");
            // The disabled thickness defaults to 0.
            this.SetDynamicResource(OpenButtonDisabledBorderThicknessProperty, "CalvaRoDisabledDialogOpenButtonBorderThickness");

            // Open Button Font Size
            this.SetDynamicResource(OpenButtonFontSizeProperty, "CalvaRoNormalDialogOpenButtonFontSize");

            // Open Button Corner Radius
            this.SetDynamicResource(OpenButtonCornerRadiusProperty, "CalvaRoNormalDialogOpenButtonCornerRadius");

            // Cancel Button Colors
            this.SetDynamicResource(CancelButtonTextColorProperty, "CalvaRoNormalDialogCancelButtonTextColor");
            // The cancel button starts from the same defaults as the open button, so both look the
            // same until a theme gives them different values.
            this.SetDynamicResource(CancelButtonHoverTextColorProperty, "CalvaRoHoverDialogCancelButtonTextColor");
            // The pressed text colour defaults to the same value as the normal colour.
            this.SetDynamicResource(CancelButtonPressedTextColorProperty, "CalvaRoPressedDialogCancelButtonTextColor");
            // The disabled text colour has alpha 97, about 38% opacity.
            this.SetDynamicResource(CancelButtonDisabledTextColorProperty, "CalvaRoDisabledDialogCancelButtonTextColor");
            // The normal background defaults to transparent.
            this.SetDynamicResource(CancelButtonBackgroundColorProperty, "CalvaRoNormalDialogCancelButtonBackgroundColor");
            // Hover is about 8% opaque (alpha 20) and pressed about 12% (alpha 31), using the same
            // RGB as the default text colour.
            this.SetDynamicResource(CancelButtonHoverBackgroundColorProperty, "CalvaRoHoverDialogCancelButtonBackgroundColor");
            // Pressed uses alpha 31, slightly more opaque than hover.
            this.SetDynamicResource(CancelButtonPressedBackgroundColorProperty, "CalvaRoPressedDialogCancelButtonBackgroundColor");
            // The disabled background defaults to transparent.
            this.SetDynamicResource(CancelButtonDisabledBackgroundColorProperty, "CalvaRoDisabledDialogCancelButtonBackgroundColor");
            // The normal border colour defaults to transparent.
            this.SetDynamicResource(CancelButtonBorderColorProperty, "CalvaRoNormalDialogCancelButtonBorderColor");
            // This property is registered under a name string that is not built with nameof,
            // unlike its siblings. The theme key is still bound through the field, so renaming the
            // property does not change the lookup.
            this.SetDynamicResource(CancelButtonHoverBorderColorProperty, "CalvaRoHoverDialogCancelButtonBorderColor");
            // This pressed-state border colour has its own key.
            this.SetDynamicResource(CancelButtonPressedBorderColorProperty, "CalvaRoPressedDialogCancelButtonBorderColor");
            // The disabled border colour defaults to transparent.
            this.SetDynamicResource(CancelButtonDisabledBorderColorProperty, "CalvaRoDisabledDialogCancelButtonBorderColor");

            // Cancel Button Border Thickness
            this.SetDynamicResource(CancelButtonBorderThicknessProperty, "CalvaRoNormalDialogCancelButtonBorderThickness");
            // The cancel button's border thicknesses all default to 0, matching its transparent
            // border colours.
            this.SetDynamicResource(CancelButtonHoverBorderThicknessProperty, "CalvaRoHoverDialogCancelButtonBorderThickness");
            // The pressed thickness defaults to 0.
            this.SetDynamicResource(CancelButtonPressedBorderThicknessProperty, "CalvaRoPressedDialogCancelButtonBorderThickness");
            // The disabled thickness defaults to 0.
            this.SetDynamicResource(CancelButtonDisabledBorderThicknessProperty, "CalvaRoDisabledDialogCancelButtonBorderThickness");

            // Cancel Button Font Size
            this.SetDynamicResource(CancelButtonFontSizeProperty, "CalvaRoNormalDialogCancelButtonFontSize");

            // Cancel Button Corner Radius
            this.SetDynamicResource(CancelButtonCornerRadiusProperty, "CalvaRoNormalDialogCancelButtonCornerRadius");

            // Close Button Background Color
            this.SetDynamicResource(CloseButtonBackgroundColorProperty, "CalvaRoNormalDialogCloseButtonBackgroundColor");
            // The close button has no disabled-state entries, only normal, hover and pressed.
            // Hover and pressed use a grey RGB at alpha 20 (about 8%) and alpha 31 (about 12%).
            this.SetDynamicResource(CloseButtonHoverBackgroundColorProperty, "CalvaRoHoverDialogCloseButtonBackgroundColor");
            // Of the three close-button backgrounds, only normal starts out transparent.
            this.SetDynamicResource(CloseButtonPressedBackgroundColorProperty, "CalvaRoPressedDialogCloseButtonBackgroundColor");

            // Close Button Border Color
            this.SetDynamicResource(CloseButtonIconBorderColorProperty, "CalvaRoNormalDialogCloseButtonIconBorderColor");
            // This property is registered under a name string that is not built with nameof. The
            // dynamic resource is still bound through the field reference.
            this.SetDynamicResource(CloseButtonHoverIconBorderColorProperty, "CalvaRoHoverDialogCloseButtonIconBorderColor");
            // Close-button icon border colours start out transparent, and their thicknesses start
            // at 0.
            this.SetDynamicResource(CloseButtonPressedIconBorderColorProperty, "CalvaRoPressedDialogCloseButtonIconBorderColor");

            // Close Button Border Thickness
            this.SetDynamicResource(CloseButtonIconBorderThicknessProperty, "CalvaRoNormalDialogCloseButtonIconBorderThickness");
            // A thickness of 0 draws no border whatever colour the theme supplies for this state.
            this.SetDynamicResource(CloseButtonHoverIconBorderThicknessProperty, "CalvaRoHoverDialogCloseButtonIconBorderThickness");
            // The pressed icon border thickness defaults to 0.
            this.SetDynamicResource(CloseButtonPressedIconBorderThicknessProperty, "CalvaRoPressedDialogCloseButtonIconBorderThickness");

            // Close Button Font Size
            this.SetDynamicResource(CloseButtonFontSizeProperty, "CalvaRoNormalDialogCloseButtonFontSize");

            // Close Button Foreground Color
            this.SetDynamicResource(CloseButtonIconForegroundColorProperty, "CalvaRoNormalDialogCloseButtonIconForegroundColor");
            // All three icon foreground states default to the same hex colour, so the icon does
            // not change colour on hover or press unless a theme assigns different values.
            this.SetDynamicResource(CloseButtonHoverIconForegroundColorProperty, "CalvaRoHoverDialogCloseButtonIconForegroundColor");
            // Pressed feedback for the close button comes only from the background alpha change
            // unless a theme overrides this.
            this.SetDynamicResource(CloseButtonPressedIconForegroundColorProperty, "CalvaRoPressedDialogCloseButtonIconForegroundColor");

            // Dialog Title Properties
            this.SetDynamicResource(DialogTitleFontSizeProperty, "CalvaRoNormalDialogTitleFontSize");
            // The title defaults to size 18, larger than the 14 used for the description and the
            // buttons, which sets the dialog's text hierarchy.
            this.SetDynamicResource(DialogTitleTextColorProperty, "CalvaRoNormalDialogTitleTextColor");

            // Dialog Description Properties
            this.SetDynamicResource(DialogDescriptionFontSizeProperty, "CalvaRoNormalDialogDescriptionFontSize");
            // The description colour defaults to the same hex value as the close icon foreground.
            this.SetDynamicResource(DialogDescriptionTextColorProperty, "CalvaRoNormalDialogDescriptionTextColor");

            // Dialog Border & Background
            this.SetDynamicResource(DialogCornerRadiusProperty, "CalvaRoNormalDialogCornerRadius");
            // The dialog frame default corner radius is 28, larger than the buttons' 20, so the
            // buttons sit inside a rounder frame.
            this.SetDynamicResource(DialogBackgroundColorProperty, "CalvaRoNormalDialogBackgroundColor");
            // The border colour starts out transparent and the thickness starts at 0, so no frame
            // outline is drawn by default.
            this.SetDynamicResource(DialogBorderColorProperty, "CalvaRoNormalDialogBorderColor");
            // This is the last resource binding. Each property is bound once per theme change, so
            // the order of these calls does not affect the result.
            this.SetDynamicResource(DialogBorderThicknessProperty, "CalvaRoNormalDialogBorderThickness");
        }
    }
}
