using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.PdfViewer;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the style customization settings for the <see cref="RedactionApplyWarningDialog"/>.
    /// </summary>
    internal sealed class RedactionApplyWarningThemeSettings : RedactionApplyWarningDialog, IThemeElement
    {
        #region Bindable properties

        /// <summary>
        /// Identifies the open button text color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonTextColorProperty = BindableProperty.Create("OpenButtonTextColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button hover text color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonHoverTextColorProperty = BindableProperty.Create("OpenButtonHoverTextColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button pressed text color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonPressedTextColorProperty = BindableProperty.Create("OpenButtonPressedTextColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button disabled text color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonDisabledTextColorProperty = BindableProperty.Create("OpenButtonDisabledTextColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgba(28, 27, 31, 97), BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button border color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonBorderColorProperty = BindableProperty.Create("OpenButtonBorderColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button hover border color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonHoverBorderColorProperty = BindableProperty.Create("OpenButtonHoverBorderColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button pressed border color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonPressedBorderColorProperty = BindableProperty.Create("OpenButtonPressedBorderColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button disabled border color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonDisabledBorderColorProperty = BindableProperty.Create("OpenButtonDisabledBorderColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonBorderThicknessProperty = BindableProperty.Create("OpenButtonBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button hover border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonHoverBorderThicknessProperty = BindableProperty.Create("OpenButtonHoverBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button pressed border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonPressedBorderThicknessProperty = BindableProperty.Create("OpenButtonPressedBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button disabled border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonDisabledBorderThicknessProperty = BindableProperty.Create("OpenButtonDisabledBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button background color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonBackgroundColorProperty = BindableProperty.Create("OpenButtonBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button hover background color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonHoverBackgroundColorProperty = BindableProperty.Create("OpenButtonHoverBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgba(103, 80, 164, 20), BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button pressed background color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonPressedBackgroundColorProperty = BindableProperty.Create("OpenButtonPressedBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgba(103, 80, 164, 31), BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button disabled background color bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonDisabledBackgroundColorProperty = BindableProperty.Create("OpenButtonDisabledBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button font size bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonFontSizeProperty = BindableProperty.Create("OpenButtonFontSize", typeof(double), typeof(RedactionApplyWarningThemeSettings), 14d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the open button corner radius bindable property.
        /// </summary>
        private static readonly BindableProperty OpenButtonCornerRadiusProperty = BindableProperty.Create("OpenButtonCornerRadius", typeof(double), typeof(RedactionApplyWarningThemeSettings), 20d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button text color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonTextColorProperty = BindableProperty.Create("CancelButtonTextColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button hover text color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonHoverTextColorProperty = BindableProperty.Create("CancelButtonHoverTextColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button pressed text color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonPressedTextColorProperty = BindableProperty.Create("CancelButtonPressedTextColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button disabled text color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonDisabledTextColorProperty = BindableProperty.Create("CancelButtonDisabledTextColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgba(28, 27, 31, 97), BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button border color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonBorderColorProperty = BindableProperty.Create("CancelButtonBorderColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button hover border color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonHoverBorderColorProperty = BindableProperty.Create("CancelButtonHoverBorder", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button pressed border color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonPressedBorderColorProperty = BindableProperty.Create("CancelButtonPressedBorderColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button disabled border color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonDisabledBorderColorProperty = BindableProperty.Create("CancelButtonDisabledBorderColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonBorderThicknessProperty = BindableProperty.Create("CancelButtonBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button hover border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonHoverBorderThicknessProperty = BindableProperty.Create("CancelButtonHoverBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button pressed border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonPressedBorderThicknessProperty = BindableProperty.Create("CancelButtonPressedBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button disabled border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonDisabledBorderThicknessProperty = BindableProperty.Create("CancelButtonDisabledBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button background color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonBackgroundColorProperty = BindableProperty.Create("CancelButtonBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button hover background color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonHoverBackgroundColorProperty = BindableProperty.Create("CancelButtonHoverBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgba(103, 80, 164, 20), BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button pressed background color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonPressedBackgroundColorProperty = BindableProperty.Create("CancelButtonPressedBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgba(103, 80, 164, 31), BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button disabled background color bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonDisabledBackgroundColorProperty = BindableProperty.Create("CancelButtonDisabledBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button font size bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonFontSizeProperty = BindableProperty.Create("CancelButtonFontSize", typeof(double), typeof(RedactionApplyWarningThemeSettings), 14d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the cancel button corner radius bindable property.
        /// </summary>
        private static readonly BindableProperty CancelButtonCornerRadiusProperty = BindableProperty.Create("CancelButtonCornerRadius", typeof(double), typeof(RedactionApplyWarningThemeSettings), 20d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button icon border color bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonIconBorderColorProperty = BindableProperty.Create("CloseButtonIconBorderColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button hover icon border color bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonHoverIconBorderColorProperty = BindableProperty.Create("CloseButtonHoverIconBorder", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button pressed icon border color bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonPressedIconBorderColorProperty = BindableProperty.Create("CloseButtonPressedIconBorderColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button icon border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonIconBorderThicknessProperty = BindableProperty.Create("CloseButtonIconBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button hover icon border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonHoverIconBorderThicknessProperty = BindableProperty.Create("CloseButtonHoverIconBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button pressed icon border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonPressedIconBorderThicknessProperty = BindableProperty.Create("CloseButtonPressedIconBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button background color bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonBackgroundColorProperty = BindableProperty.Create("CloseButtonBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button hover background color bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonHoverBackgroundColorProperty = BindableProperty.Create("CloseButtonHoverBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgba(73, 69, 79, 20), BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button pressed background color bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonPressedBackgroundColorProperty = BindableProperty.Create("CloseButtonPressedBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromRgba(73, 69, 79, 31), BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button font size bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonFontSizeProperty = BindableProperty.Create("CloseButtonFontSize", typeof(double), typeof(RedactionApplyWarningThemeSettings), 24d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button icon foreground color bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonIconForegroundColorProperty = BindableProperty.Create("CloseButtonIconForegroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button hover icon foreground color bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonHoverIconForegroundColorProperty = BindableProperty.Create("CloseButtonHoverIconForegroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the close button pressed icon foreground color bindable property.
        /// </summary>
        private static readonly BindableProperty CloseButtonPressedIconForegroundColorProperty = BindableProperty.Create("CloseButtonPressedIconForegroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the dialog title font size bindable property.
        /// </summary>
        private static readonly BindableProperty DialogTitleFontSizeProperty = BindableProperty.Create("DialogTitleFontSize", typeof(double), typeof(RedactionApplyWarningThemeSettings), 18d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the dialog title text color bindable property.
        /// </summary>
        private static readonly BindableProperty DialogTitleTextColorProperty = BindableProperty.Create("DialogTitleTextColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the dialog description font size bindable property.
        /// </summary>
        private static readonly BindableProperty DialogDescriptionFontSizeProperty = BindableProperty.Create("DialogDescriptionFontSize", typeof(double), typeof(RedactionApplyWarningThemeSettings), 14d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the dialog description text color bindable property.
        /// </summary>
        private static readonly BindableProperty DialogDescriptionTextColorProperty = BindableProperty.Create("DialogDescriptionTextColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the dialog corner radius bindable property.
        /// </summary>
        private static readonly BindableProperty DialogCornerRadiusProperty = BindableProperty.Create("DialogCornerRadius", typeof(double), typeof(RedactionApplyWarningThemeSettings), 28d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the dialog background color bindable property.
        /// </summary>
        private static readonly BindableProperty DialogBackgroundColorProperty = BindableProperty.Create("DialogBackgroundColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Color.FromArgb("#F3EDF7"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the dialog border color bindable property.
        /// </summary>
        private static readonly BindableProperty DialogBorderColorProperty = BindableProperty.Create("DialogBorderColor", typeof(Color), typeof(RedactionApplyWarningThemeSettings), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the dialog border thickness bindable property.
        /// </summary>
        private static readonly BindableProperty DialogBorderThicknessProperty = BindableProperty.Create("DialogBorderThickness", typeof(double), typeof(RedactionApplyWarningThemeSettings), 0d, BindingMode.OneWay);

        #endregion

        /// <summary>
        /// Gets the open button text color.
        /// </summary>
        internal Color OpenButtonTextColor => (Color)GetValue(OpenButtonTextColorProperty);

        /// <summary>
        /// Gets the open button hover text color.
        /// </summary>
        internal Color OpenButtonHoverTextColor => (Color)GetValue(OpenButtonHoverTextColorProperty);

        /// <summary>
        /// Gets the open button pressed text color.
        /// </summary>
        internal Color OpenButtonPressedTextColor => (Color)GetValue(OpenButtonPressedTextColorProperty);

        /// <summary>
        /// Gets the open button disabled text color.
        /// </summary>
        internal Color OpenButtonDisabledTextColor => (Color)GetValue(OpenButtonDisabledTextColorProperty);

        /// <summary>
        /// Gets the open button border color.
        /// </summary>
        internal Color OpenButtonBorderColor => (Color)GetValue(OpenButtonBorderColorProperty);

        /// <summary>
        /// Gets the open button hover border color.
        /// </summary>
        internal Color OpenButtonHoverBorderColor => (Color)GetValue(OpenButtonHoverBorderColorProperty);

        /// <summary>
        /// Gets the open button pressed border color.
        /// </summary>
        internal Color OpenButtonPressedBorderColor => (Color)GetValue(OpenButtonPressedBorderColorProperty);

        /// <summary>
        /// Gets the open button disabled border color.
        /// </summary>
        internal Color OpenButtonDisabledBorderColor => (Color)GetValue(OpenButtonDisabledBorderColorProperty);

        /// <summary>
        /// Gets the open button border thickness.
        /// </summary>
        internal double OpenButtonBorderThickness => (double)GetValue(OpenButtonBorderThicknessProperty);

        /// <summary>
        /// Gets the open button hover border thickness.
        /// </summary>
        internal double OpenButtonHoverBorderThickness => (double)GetValue(OpenButtonHoverBorderThicknessProperty);

        /// <summary>
        /// Gets the open button pressed border thickness.
        /// </summary>
        internal double OpenButtonPressedBorderThickness => (double)GetValue(OpenButtonPressedBorderThicknessProperty);

        /// <summary>
        /// Gets the open button disabled border thickness.
        /// </summary>
        internal double OpenButtonDisabledBorderThickness => (double)GetValue(OpenButtonDisabledBorderThicknessProperty);

        /// <summary>
        /// Gets the open button background color.
        /// </summary>
        internal Color OpenButtonBackgroundColor => (Color)GetValue(OpenButtonBackgroundColorProperty);

        /// <summary>
        /// Gets the open button hover background color.
        /// </summary>
        internal Color OpenButtonHoverBackgroundColor => (Color)GetValue(OpenButtonHoverBackgroundColorProperty);

        /// <summary>
        /// Gets the open button pressed background color.
        /// </summary>
        internal Color OpenButtonPressedBackgroundColor => (Color)GetValue(OpenButtonPressedBackgroundColorProperty);

        /// <summary>
        /// Gets the open button disabled background color.
        /// </summary>
        internal Color OpenButtonDisabledBackgroundColor => (Color)GetValue(OpenButtonDisabledBackgroundColorProperty);

        /// <summary>
        /// Gets the open button font size.
        /// </summary>
        internal double OpenButtonFontSize => (double)GetValue(OpenButtonFontSizeProperty);

        /// <summary>
        /// Gets the open button corner radius.
        /// </summary>
        internal double OpenButtonCornerRadius => (double)GetValue(OpenButtonCornerRadiusProperty);

        /// <summary>
        /// Gets the cancel button text color.
        /// </summary>
        internal Color CancelButtonTextColor => (Color)GetValue(CancelButtonTextColorProperty);

        /// <summary>
        /// Gets the cancel button hover text color.
        /// </summary>
        internal Color CancelButtonHoverTextColor => (Color)GetValue(CancelButtonHoverTextColorProperty);

        /// <summary>
        /// Gets the cancel button pressed text color.
        /// </summary>
        internal Color CancelButtonPressedTextColor => (Color)GetValue(CancelButtonPressedTextColorProperty);

        /// <summary>
        /// Gets the cancel button disabled text color.
        /// </summary>
        internal Color CancelButtonDisabledTextColor => (Color)GetValue(CancelButtonDisabledTextColorProperty);

        /// <summary>
        /// Gets the cancel button border color.
        /// </summary>
        internal Color CancelButtonBorderColor => (Color)GetValue(CancelButtonBorderColorProperty);

        /// <summary>
        /// Gets the cancel button hover border color.
        /// </summary>
        internal Color CancelButtonHoverBorderColor => (Color)GetValue(CancelButtonHoverBorderColorProperty);

        /// <summary>
        /// Gets the cancel button pressed border color.
        /// </summary>
        internal Color CancelButtonPressedBorderColor => (Color)GetValue(CancelButtonPressedBorderColorProperty);

        /// <summary>
        /// Gets the cancel button disabled border color.
        /// </summary>
        internal Color CancelButtonDisabledBorderColor => (Color)GetValue(CancelButtonDisabledBorderColorProperty);

        /// <summary>
        /// Gets the cancel button border thickness.
        /// </summary>
        internal double CancelButtonBorderThickness => (double)GetValue(CancelButtonBorderThicknessProperty);

        /// <summary>
        /// Gets the cancel button hover border thickness.
        /// </summary>
        internal double CancelButtonHoverBorderThickness => (double)GetValue(CancelButtonHoverBorderThicknessProperty);

        /// <summary>
        /// Gets the cancel button pressed border thickness.
        /// </summary>
        internal double CancelButtonPressedBorderThickness => (double)GetValue(CancelButtonPressedBorderThicknessProperty);

        /// <summary>
        /// Gets the cancel button disabled border thickness.
        /// </summary>
        internal double CancelButtonDisabledBorderThickness => (double)GetValue(CancelButtonDisabledBorderThicknessProperty);

        /// <summary>
        /// Gets the cancel button background color.
        /// </summary>
        internal Color CancelButtonBackgroundColor => (Color)GetValue(CancelButtonBackgroundColorProperty);

        /// <summary>
        /// Gets the cancel button hover background color.
        /// </summary>
        internal Color CancelButtonHoverBackgroundColor => (Color)GetValue(CancelButtonHoverBackgroundColorProperty);

        /// <summary>
        /// Gets the cancel button pressed background color.
        /// </summary>
        internal Color CancelButtonPressedBackgroundColor => (Color)GetValue(CancelButtonPressedBackgroundColorProperty);

        /// <summary>
        /// Gets the cancel button disabled background color.
        /// </summary>
        internal Color CancelButtonDisabledBackgroundColor => (Color)GetValue(CancelButtonDisabledBackgroundColorProperty);

        /// <summary>
        /// Gets the cancel button font size.
        /// </summary>
        internal double CancelButtonFontSize => (double)GetValue(CancelButtonFontSizeProperty);

        /// <summary>
        /// Gets the cancel button corner radius.
        /// </summary>
        internal double CancelButtonCornerRadius => (double)GetValue(CancelButtonCornerRadiusProperty);

        /// <summary>
        /// Gets the close button icon border color.
        /// </summary>
        internal Color CloseButtonIconBorderColor => (Color)GetValue(CloseButtonIconBorderColorProperty);

        /// <summary>
        /// Gets the close button hover icon border color.
        /// </summary>
        internal Color CloseButtonHoverIconBorderColor => (Color)GetValue(CloseButtonHoverIconBorderColorProperty);

        /// <summary>
        /// Gets the close button pressed icon border color.
        /// </summary>
        internal Color CloseButtonPressedIconBorderColor => (Color)GetValue(CloseButtonPressedIconBorderColorProperty);

        /// <summary>
        /// Gets the close button icon border thickness.
        /// </summary>
        internal double CloseButtonIconBorderThickness => (double)GetValue(CloseButtonIconBorderThicknessProperty);

        /// <summary>
        /// Gets the close button hover icon border thickness.
        /// </summary>
        internal double CloseButtonHoverIconBorderThickness => (double)GetValue(CloseButtonHoverIconBorderThicknessProperty);

        /// <summary>
        /// Gets the close button pressed icon border thickness.
        /// </summary>
        internal double CloseButtonPressedIconBorderThickness => (double)GetValue(CloseButtonPressedIconBorderThicknessProperty);

        /// <summary>
        /// Gets the close button background color.
        /// </summary>
        internal Color CloseButtonBackgroundColor => (Color)GetValue(CloseButtonBackgroundColorProperty);

        /// <summary>
        /// Gets the close button hover background color.
        /// </summary>
        internal Color CloseButtonHoverBackgroundColor => (Color)GetValue(CloseButtonHoverBackgroundColorProperty);

        /// <summary>
        /// Gets the close button pressed background color.
        /// </summary>
        internal Color CloseButtonPressedBackgroundColor => (Color)GetValue(CloseButtonPressedBackgroundColorProperty);

        /// <summary>
        /// Gets the close button font size.
        /// </summary>
        internal double CloseButtonFontSize => (double)GetValue(CloseButtonFontSizeProperty);

        /// <summary>
        /// Gets the close button icon foreground color.
        /// </summary>
        internal Color CloseButtonIconForegroundColor => (Color)GetValue(CloseButtonIconForegroundColorProperty);

        /// <summary>
        /// Gets the close button hover icon foreground color.
        /// </summary>
        internal Color CloseButtonHoverIconForegroundColor => (Color)GetValue(CloseButtonHoverIconForegroundColorProperty);

        /// <summary>
        /// Gets the close button pressed icon foreground color.
        /// </summary>
        internal Color CloseButtonPressedIconForegroundColor => (Color)GetValue(CloseButtonPressedIconForegroundColorProperty);

        /// <summary>
        /// Gets the dialog title font size.
        /// </summary>
        internal double DialogTitleFontSize => (double)GetValue(DialogTitleFontSizeProperty);

        /// <summary>
        /// Gets the dialog title text color.
        /// </summary>
        internal Color DialogTitleTextColor => (Color)GetValue(DialogTitleTextColorProperty);

        /// <summary>
        /// Gets the dialog description font size.
        /// </summary>
        internal double DialogDescriptionFontSize => (double)GetValue(DialogDescriptionFontSizeProperty);

        /// <summary>
        /// Gets the dialog description text color.
        /// </summary>
        internal Color DialogDescriptionTextColor => (Color)GetValue(DialogDescriptionTextColorProperty);

        /// <summary>
        /// Gets the dialog corner radius.
        /// </summary>
        internal double DialogCornerRadius => (double)GetValue(DialogCornerRadiusProperty);

        /// <summary>
        /// Gets the dialog background color.
        /// </summary>
        internal Color DialogBackgroundColor => (Color)GetValue(DialogBackgroundColorProperty);

        /// <summary>
        /// Gets the dialog border color.
        /// </summary>
        internal Color DialogBorderColor => (Color)GetValue(DialogBorderColorProperty);

        /// <summary>
        /// Gets the dialog border thickness.
        /// </summary>
        internal double DialogBorderThickness => (double)GetValue(DialogBorderThicknessProperty);

        /// <summary>
        /// Initializes a new instance of the <see cref="RedactionApplyWarningThemeSettings"/> class.
        /// </summary>
        public RedactionApplyWarningThemeSettings()
        {
            // Registers this element with the theme system under the "CalvaRoTheme" key, which
            // is what leads to OnControlThemeChanged being called so the resource bindings below
            // get attached. Until those bindings resolve, every getter returns the default given
            // in its BindableProperty.Create call. For example, OpenButtonCornerRadius reads 20
            // and DialogCornerRadius reads 28.
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Method to get called when common theme changes.
        /// </summary>
        /// <param name="oldTheme">Old theme name.</param>
        /// <param name="newTheme">New theme name.</param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {

        }

        /// <summary>
        /// Method to get called when control theme changes.
        /// </summary>
        /// <param name="oldTheme">Old theme name.</param>
        /// <param name="newTheme">New theme name.</param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Each call links a private bindable property to a theme resource key as a dynamic
            // resource. When the theme swaps its resource dictionaries, the property follows the
            // new value without being set again. If a key is not found in any reachable
            // dictionary, the property keeps its declared default. A missing key therefore falls
            // back quietly rather than failing. The keys follow the pattern CalvaRo + state
            // (Normal, Hover, Pressed, Disabled) + Dialog + part + attribute. A renamed or
            // misspelt key gives no error; it just leaves that state on its default.
            SetDynamicResource(OpenButtonTextColorProperty, "CalvaRoNormalDialogOpenButtonTextColor");
            // Hover, pressed and disabled states each have their own key, so a theme can style
            // each state on its own. The declared defaults for the normal, hover and pressed text
            // colours are identical. Any visible difference between those states comes from the
            // theme resources, not from this class.
            SetDynamicResource(OpenButtonHoverTextColorProperty, "CalvaRoHoverDialogOpenButtonTextColor");
            SetDynamicResource(OpenButtonPressedTextColorProperty, "CalvaRoPressedDialogOpenButtonTextColor");
            // The disabled text colour default is built with FromRgba, so it carries its own alpha
            // and is partly transparent. A theme value placed under this key replaces both the
            // colour and its alpha together.
            SetDynamicResource(OpenButtonDisabledTextColorProperty, "CalvaRoDisabledDialogOpenButtonTextColor");
            // Background colours are bound to their keys here, before the border settings. The
            // order of these calls has no effect, because each call binds a different property.
            SetDynamicResource(OpenButtonBackgroundColorProperty, "CalvaRoNormalDialogOpenButtonBackgroundColor");
            // The hover and pressed background defaults use the same RGB with different alpha, 20
            // and 31 out of 255. With no theme value, they differ only in opacity. A theme that
            // supplies opaque colours replaces that overlay effect.
            SetDynamicResource(OpenButtonHoverBackgroundColorProperty, "CalvaRoHoverDialogOpenButtonBackgroundColor");
            SetDynamicResource(OpenButtonPressedBackgroundColorProperty, "CalvaRoPressedDialogOpenButtonBackgroundColor");
            SetDynamicResource(OpenButtonDisabledBackgroundColorProperty, "CalvaRoDisabledDialogOpenButtonBackgroundColor");
            // Border colours default to transparent and border thickness defaults to 0. A theme
            // must supply both a colour and a thickness above 0 before any border shows.
            SetDynamicResource(OpenButtonBorderColorProperty, "CalvaRoNormalDialogOpenButtonBorderColor");
            SetDynamicResource(OpenButtonHoverBorderColorProperty, "CalvaRoHoverDialogOpenButtonBorderColor");
            SetDynamicResource(OpenButtonPressedBorderColorProperty, "CalvaRoPressedDialogOpenButtonBorderColor");
            SetDynamicResource(OpenButtonDisabledBorderColorProperty, "CalvaRoDisabledDialogOpenButtonBorderColor");
            // The thickness properties are typed as double. A theme resource under these keys
            // needs to be a double, since the getter casts the stored value straight to double.
            SetDynamicResource(OpenButtonBorderThicknessProperty, "CalvaRoNormalDialogOpenButtonBorderThickness");
            SetDynamicResource(OpenButtonHoverBorderThicknessProperty, "CalvaRoHoverDialogOpenButtonBorderThickness");
            SetDynamicResource(OpenButtonPressedBorderThicknessProperty, "CalvaRoPressedDialogOpenButtonBorderThickness");
            SetDynamicResource(OpenButtonDisabledBorderThicknessProperty, "CalvaRoDisabledDialogOpenButtonBorderThickness");
            // Font size and corner radius have only a Normal key, and there is no Hover, Pressed
            // or Disabled variant. These two values stay the same in every state of the open
            // button.
            SetDynamicResource(OpenButtonFontSizeProperty, "CalvaRoNormalDialogOpenButtonFontSize");
            // A corner radius of 20 equals half of a 40-unit button height. Any taller button
            // looks less rounded with the same value.
            SetDynamicResource(OpenButtonCornerRadiusProperty, "CalvaRoNormalDialogOpenButtonCornerRadius");
            // The cancel button block mirrors the open button block key for key, with "Cancel" in
            // place of "Open". Both buttons share the same defaults, so they look alike unless the
            // theme sets them apart.
            SetDynamicResource(CancelButtonTextColorProperty, "CalvaRoNormalDialogCancelButtonTextColor");
            SetDynamicResource(CancelButtonHoverTextColorProperty, "CalvaRoHoverDialogCancelButtonTextColor");
            SetDynamicResource(CancelButtonPressedTextColorProperty, "CalvaRoPressedDialogCancelButtonTextColor");
            SetDynamicResource(CancelButtonDisabledTextColorProperty, "CalvaRoDisabledDialogCancelButtonTextColor");
            SetDynamicResource(CancelButtonBackgroundColorProperty, "CalvaRoNormalDialogCancelButtonBackgroundColor");
            SetDynamicResource(CancelButtonHoverBackgroundColorProperty, "CalvaRoHoverDialogCancelButtonBackgroundColor");
            SetDynamicResource(CancelButtonPressedBackgroundColorProperty, "CalvaRoPressedDialogCancelButtonBackgroundColor");
            SetDynamicResource(CancelButtonDisabledBackgroundColorProperty, "CalvaRoDisabledDialogCancelButtonBackgroundColor");
            SetDynamicResource(CancelButtonBorderColorProperty, "CalvaRoNormalDialogCancelButtonBorderColor");
            // This resource key and the getter both use the name CancelButtonHoverBorderColor. The
            // theme lookup is governed by this key string and the BindableProperty field, not by
            // the name string given in BindableProperty.Create.
            SetDynamicResource(CancelButtonHoverBorderColorProperty, "CalvaRoHoverDialogCancelButtonBorderColor");
            SetDynamicResource(CancelButtonPressedBorderColorProperty, "CalvaRoPressedDialogCancelButtonBorderColor");
            SetDynamicResource(CancelButtonDisabledBorderColorProperty, "CalvaRoDisabledDialogCancelButtonBorderColor");
            SetDynamicResource(CancelButtonBorderThicknessProperty, "CalvaRoNormalDialogCancelButtonBorderThickness");
            SetDynamicResource(CancelButtonHoverBorderThicknessProperty, "CalvaRoHoverDialogCancelButtonBorderThickness");
            SetDynamicResource(CancelButtonPressedBorderThicknessProperty, "CalvaRoPressedDialogCancelButtonBorderThickness");
            SetDynamicResource(CancelButtonDisabledBorderThicknessProperty, "CalvaRoDisabledDialogCancelButtonBorderThickness");
            // As for the open button, the cancel button's font size and corner radius come only
            // from Normal keys and do not vary by state.
            SetDynamicResource(CancelButtonFontSizeProperty, "CalvaRoNormalDialogCancelButtonFontSize");
            SetDynamicResource(CancelButtonCornerRadiusProperty, "CalvaRoNormalDialogCancelButtonCornerRadius");
            // The close button has Normal, Hover and Pressed keys but no Disabled key, and no
            // disabled property is declared for it. The close button's look has no disabled state
            // here.
            SetDynamicResource(CloseButtonBackgroundColorProperty, "CalvaRoNormalDialogCloseButtonBackgroundColor");
            // The close button's hover and pressed defaults again differ only in alpha, 20 and 31
            // out of 255, over a different base colour from the text buttons.
            SetDynamicResource(CloseButtonHoverBackgroundColorProperty, "CalvaRoHoverDialogCloseButtonBackgroundColor");
            SetDynamicResource(CloseButtonPressedBackgroundColorProperty, "CalvaRoPressedDialogCloseButtonBackgroundColor");
            // The close button's border settings are named "Icon" border. They are separate
            // properties from its background, so a theme can frame the icon without changing the
            // fill behind it.
            SetDynamicResource(CloseButtonIconBorderColorProperty, "CalvaRoNormalDialogCloseButtonIconBorderColor");
            // This key ends in IconBorderColor. The binding follows the key and the field, not the
            // name string passed to BindableProperty.Create for this property.
            SetDynamicResource(CloseButtonHoverIconBorderColorProperty, "CalvaRoHoverDialogCloseButtonIconBorderColor");
            SetDynamicResource(CloseButtonPressedIconBorderColorProperty, "CalvaRoPressedDialogCloseButtonIconBorderColor");
            // As with the other buttons, the icon border stays invisible unless the theme supplies
            // both a visible colour and a thickness above 0. Both default to transparent and 0.
            SetDynamicResource(CloseButtonIconBorderThicknessProperty, "CalvaRoNormalDialogCloseButtonIconBorderThickness");
            SetDynamicResource(CloseButtonHoverIconBorderThicknessProperty, "CalvaRoHoverDialogCloseButtonIconBorderThickness");
            SetDynamicResource(CloseButtonPressedIconBorderThicknessProperty, "CalvaRoPressedDialogCloseButtonIconBorderThickness");
            // The close button font size defaults to 24, larger than the 14 used by the text
            // buttons. This value sizes the close icon, which is drawn from a font, and there is
            // only one key for all states.
            SetDynamicResource(CloseButtonFontSizeProperty, "CalvaRoNormalDialogCloseButtonFontSize");
            // The normal, hover and pressed icon foreground defaults share one colour. State
            // feedback on the close button then comes from the background overlay unless the theme
            // sets different icon colours.
            SetDynamicResource(CloseButtonIconForegroundColorProperty, "CalvaRoNormalDialogCloseButtonIconForegroundColor");
            SetDynamicResource(CloseButtonHoverIconForegroundColorProperty, "CalvaRoHoverDialogCloseButtonIconForegroundColor");
            SetDynamicResource(CloseButtonPressedIconForegroundColorProperty, "CalvaRoPressedDialogCloseButtonIconForegroundColor");
            // The dialog-level properties below have only Normal keys, because the dialog itself
            // has no hover, pressed or disabled state in this class.
            SetDynamicResource(DialogTitleFontSizeProperty, "CalvaRoNormalDialogTitleFontSize");
            // The title and description text colours are separate properties. A theme can recolour
            // one without the other; by default the description shares the close icon's colour.
            SetDynamicResource(DialogTitleTextColorProperty, "CalvaRoNormalDialogTitleTextColor");
            SetDynamicResource(DialogDescriptionFontSizeProperty, "CalvaRoNormalDialogDescriptionFontSize");
            SetDynamicResource(DialogDescriptionTextColorProperty, "CalvaRoNormalDialogDescriptionTextColor");
            // The dialog corner radius defaults to 28, larger than the 20 used by the buttons. If
            // this value is lowered below the buttons' radius, the dialog looks squarer than the
            // buttons inside it.
            SetDynamicResource(DialogCornerRadiusProperty, "CalvaRoNormalDialogCornerRadius");
            // The dialog background default is an opaque colour. The button backgrounds default to
            // transparent, so the normal-state buttons show this colour through them.
            SetDynamicResource(DialogBackgroundColorProperty, "CalvaRoNormalDialogBackgroundColor");
            // The dialog border, like the button borders, stays hidden by default with a
            // transparent colour and a thickness of 0. Both keys need theme values for a border to
            // appear.
            SetDynamicResource(DialogBorderColorProperty, "CalvaRoNormalDialogBorderColor");
            SetDynamicResource(DialogBorderThicknessProperty, "CalvaRoNormalDialogBorderThickness");
        }
    }
}
