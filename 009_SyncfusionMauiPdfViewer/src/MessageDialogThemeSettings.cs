/*
 * Holds the look of the PDF viewer's message dialog as private bindable properties with built-in
 * defaults: colors, border widths, font sizes and corner radii for the OK, cancel and close
 * buttons and for the dialog body. The constructor registers the object with the theme system.
 * When the control theme changes, OnControlThemeChanged ties each property to a named dynamic
 * resource, so the active theme dictionary supplies its value. Read-only internal getters expose
 * the current values, and nothing in this class writes them directly. Button settings come in
 * normal, hover, pressed and, for OK and cancel, disabled variants, each read through its own
 * getter.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the message dialog theme settings.
    /// </summary>
    internal sealed class MessageDialogThemeSettings : MessageDialog, Themes.IThemeElement
    {
        #region Bindable Properties

        #region OK Button Properties

        /// <summary>
        /// Default OK text color in the normal state, given as red 103, green 80, blue 164 at full
        /// opacity; FromRgb takes 0–255 channel values. The field is private, so only this class
        /// reads it through OkButtonTextColor or binds it in OnControlThemeChanged. TwoWay is the
        /// property's default binding mode, used when it is the target of a binding.
        /// </summary>
        private static readonly BindableProperty OkButtonTextColorProperty = BindableProperty.Create(nameof(OkButtonTextColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.TwoWay);

        /// <summary>
        /// Hover and pressed text colors start equal to the normal one, so until a theme resource
        /// supplies a value the OK text does not change color between these states.
        /// </summary>
        private static readonly BindableProperty OkButtonHoverTextColorProperty = BindableProperty.Create(nameof(OkButtonHoverTextColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.TwoWay);

        /// <summary>
        /// Pressed text color also starts as the normal color; by default the pressed state differs
        /// from normal only by its background tint.
        /// </summary>
        private static readonly BindableProperty OkButtonPressedTextColorProperty = BindableProperty.Create(nameof(OkButtonPressedTextColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.TwoWay);

        /// <summary>
        /// Disabled text is a dark gray with alpha 97 on the 0–255 scale, about 97/255 ≈ 0.38
        /// opacity, so it blends with whatever lies behind the button instead of being drawn solid.
        /// </summary>
        private static readonly BindableProperty OkButtonDisabledTextColorProperty = BindableProperty.Create(nameof(OkButtonDisabledTextColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgba(28, 27, 31, 97), BindingMode.TwoWay);

        /// <summary>
        /// Border colors in every state default to fully transparent, and the thickness defaults
        /// below are 0.0. By default the OK button has no visible border. A theme must supply both
        /// a color and a nonzero thickness before one appears.
        /// </summary>
        private static readonly BindableProperty OkButtonBorderColorProperty = BindableProperty.Create(nameof(OkButtonBorderColor), typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        private static readonly BindableProperty OkButtonHoverBorderColorProperty = BindableProperty.Create(nameof(OkButtonHoverBorderColor), typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        private static readonly BindableProperty OkButtonPressedBorderColorProperty = BindableProperty.Create(nameof(OkButtonPressedBorderColor), typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        private static readonly BindableProperty OkButtonDisabledBorderColorProperty = BindableProperty.Create(nameof(OkButtonDisabledBorderColor), typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// The default is written 0.0 so that the boxed value is a double; the getter unboxes with
        /// a (double) cast, which would throw on a boxed int.
        /// </summary>
        private static readonly BindableProperty OkButtonBorderThicknessProperty = BindableProperty.Create(nameof(OkButtonBorderThickness), typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        /// <summary>
        /// Hover, pressed and disabled thicknesses also start at 0.0, so no state change alters the
        /// border width by default.
        /// </summary>
        private static readonly BindableProperty OkButtonHoverBorderThicknessProperty = BindableProperty.Create(nameof(OkButtonHoverBorderThickness), typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        private static readonly BindableProperty OkButtonPressedBorderThicknessProperty = BindableProperty.Create(nameof(OkButtonPressedBorderThickness), typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        private static readonly BindableProperty OkButtonDisabledBorderThicknessProperty = BindableProperty.Create(nameof(OkButtonDisabledBorderThickness), typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        /// <summary>
        /// The normal background is transparent, so at rest the OK button shows only its text color
        /// unless a theme sets a fill.
        /// </summary>
        private static readonly BindableProperty OkButtonBackgroundColorProperty = BindableProperty.Create(nameof(OkButtonBackgroundColor), typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// The hover background reuses the text color's channels at alpha 20, about 20/255 ≈ 0.08
        /// opacity, giving a light tint of the text color behind the label.
        /// </summary>
        private static readonly BindableProperty OkButtonHoverBackgroundColorProperty = BindableProperty.Create(nameof(OkButtonHoverBackgroundColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgba(103, 80, 164, 20), BindingMode.TwoWay);

        /// <summary>
        /// The pressed background uses the same channels at alpha 31, about 31/255 ≈ 0.12 opacity,
        /// a stronger tint than hover's 20.
        /// </summary>
        private static readonly BindableProperty OkButtonPressedBackgroundColorProperty = BindableProperty.Create(nameof(OkButtonPressedBackgroundColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgba(103, 80, 164, 31), BindingMode.TwoWay);

        /// <summary>
        /// The disabled background stays transparent, so by default only the alpha-97 text color
        /// sets the disabled OK button apart.
        /// </summary>
        private static readonly BindableProperty OkButtonDisabledBackgroundColorProperty = BindableProperty.Create(nameof(OkButtonDisabledBackgroundColor), typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// Label font size as a double, 14.0, the same as the cancel and close defaults below.
        /// </summary>
        private static readonly BindableProperty OkButtonFontSizeProperty = BindableProperty.Create(nameof(OkButtonFontSize), typeof(double), typeof(MessageDialogThemeSettings), 14.0, BindingMode.TwoWay);

        /// <summary>
        /// A corner radius of 20.0 with a single value rather than per-state variants, so no state
        /// change alters the button's shape.
        /// </summary>
        private static readonly BindableProperty OkButtonCornerRadiusProperty = BindableProperty.Create(nameof(OkButtonCornerRadius), typeof(double), typeof(MessageDialogThemeSettings), 20.0, BindingMode.TwoWay);

        #endregion

        #region Cancel Button Properties

        /// <summary>
        /// The cancel block repeats the OK button's defaults entry for entry, so both buttons look
        /// alike until a theme sets them apart. These properties are registered with string
        /// literals instead of nameof, and that string is the name the binding system knows each
        /// property by.
        /// </summary>
        private static readonly BindableProperty CancelButtonTextColorProperty = BindableProperty.Create("CancelButtonTextColor", typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonHoverTextColorProperty = BindableProperty.Create("CancelButtonHoverTextColor", typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonPressedTextColorProperty = BindableProperty.Create("CancelButtonPressedTextColor", typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgb(103, 80, 164), BindingMode.TwoWay);

        /// <summary>
        /// Same disabled text default as the OK button: alpha 97, about 0.38 opacity.
        /// </summary>
        private static readonly BindableProperty CancelButtonDisabledTextColorProperty = BindableProperty.Create("CancelButtonDisabledTextColor", typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgba(28, 27, 31, 97), BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonBorderColorProperty = BindableProperty.Create("CancelButtonBorderColor", typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonHoverBorderColorProperty = BindableProperty.Create("CancelButtonHoverBorder", typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonPressedBorderColorProperty = BindableProperty.Create("CancelButtonPressedBorderColor", typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonDisabledBorderColorProperty = BindableProperty.Create("CancelButtonDisabledBorderColor", typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonBorderThicknessProperty = BindableProperty.Create("CancelButtonBorderThickness", typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonHoverBorderThicknessProperty = BindableProperty.Create("CancelButtonHoverBorderThickness", typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonPressedBorderThicknessProperty = BindableProperty.Create("CancelButtonPressedBorderThickness", typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonDisabledBorderThicknessProperty = BindableProperty.Create("CancelButtonDisabledBorderThickness", typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonBackgroundColorProperty = BindableProperty.Create("CancelButtonBackgroundColor", typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// Hover and pressed cancel backgrounds use alpha 20 and 31 like the OK button, so both
        /// buttons tint by the same amount.
        /// </summary>
        private static readonly BindableProperty CancelButtonHoverBackgroundColorProperty = BindableProperty.Create("CancelButtonHoverBackgroundColor", typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgba(103, 80, 164, 20), BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonPressedBackgroundColorProperty = BindableProperty.Create("CancelButtonPressedBackgroundColor", typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgba(103, 80, 164, 31), BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonDisabledBackgroundColorProperty = BindableProperty.Create("CancelButtonDisabledBackgroundColor", typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// Size and shape defaults also match the OK button: 14.0 font size here and 20.0 corner
        /// radius next.
        /// </summary>
        private static readonly BindableProperty CancelButtonFontSizeProperty = BindableProperty.Create("CancelButtonFontSize", typeof(double), typeof(MessageDialogThemeSettings), 14.0, BindingMode.TwoWay);

        private static readonly BindableProperty CancelButtonCornerRadiusProperty = BindableProperty.Create("CancelButtonCornerRadius", typeof(double), typeof(MessageDialogThemeSettings), 20.0, BindingMode.TwoWay);

        #endregion

        #region Close Button Properties

        /// <summary>
        /// Close button settings cover normal, hover and pressed states only. There is no disabled
        /// variant and no corner radius, and the border properties are named for the icon rather
        /// than the button.
        /// </summary>
        private static readonly BindableProperty CloseButtonIconBorderColorProperty = BindableProperty.Create(nameof(CloseButtonIconBorderColor), typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        private static readonly BindableProperty CloseButtonHoverIconBorderColorProperty = BindableProperty.Create("CloseButtonHoverIconBorder", typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        private static readonly BindableProperty CloseButtonPressedIconBorderColorProperty = BindableProperty.Create(nameof(CloseButtonPressedIconBorderColor), typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// Icon border thickness is 0.0 in all three states, so the transparent border colors above
        /// have no visible effect by default.
        /// </summary>
        private static readonly BindableProperty CloseButtonIconBorderThicknessProperty = BindableProperty.Create(nameof(CloseButtonIconBorderThickness), typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        private static readonly BindableProperty CloseButtonHoverIconBorderThicknessProperty = BindableProperty.Create(nameof(CloseButtonHoverIconBorderThickness), typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        private static readonly BindableProperty CloseButtonPressedIconBorderThicknessProperty = BindableProperty.Create(nameof(CloseButtonPressedIconBorderThickness), typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        /// <summary>
        /// The background follows the same scheme as the text buttons: transparent at rest, then a
        /// tint at alpha 20 on hover and 31 when pressed.
        /// </summary>
        private static readonly BindableProperty CloseButtonBackgroundColorProperty = BindableProperty.Create(nameof(CloseButtonBackgroundColor), typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        private static readonly BindableProperty CloseButtonHoverBackgroundColorProperty = BindableProperty.Create(nameof(CloseButtonHoverBackgroundColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgba(103, 80, 164, 20), BindingMode.TwoWay);

        private static readonly BindableProperty CloseButtonPressedBackgroundColorProperty = BindableProperty.Create(nameof(CloseButtonPressedBackgroundColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromRgba(103, 80, 164, 31), BindingMode.TwoWay);

        /// <summary>
        /// Matches the 14.0 default of the OK and cancel labels.
        /// </summary>
        private static readonly BindableProperty CloseButtonFontSizeProperty = BindableProperty.Create(nameof(CloseButtonFontSize), typeof(double), typeof(MessageDialogThemeSettings), 14.0, BindingMode.TwoWay);

        /// <summary>
        /// The icon color is given as a hex string. "#6750A4" splits into 0x67, 0x50 and 0xA4,
        /// which are 103, 80 and 164, the same color the OK and cancel text use, so all three
        /// buttons share one accent by default. Six hex digits with FromArgb give full opacity.
        /// </summary>
        private static readonly BindableProperty CloseButtonIconForegroundColorProperty = BindableProperty.Create(nameof(CloseButtonIconForegroundColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Hover and pressed icon colors equal the normal one, so by default only the background
        /// tint changes when the close button is used.
        /// </summary>
        private static readonly BindableProperty CloseButtonHoverIconForegroundColorProperty = BindableProperty.Create(nameof(CloseButtonHoverIconForegroundColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        private static readonly BindableProperty CloseButtonPressedIconForegroundColorProperty = BindableProperty.Create(nameof(CloseButtonPressedIconForegroundColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        #endregion

        #region Dialog Properties

        /// <summary>
        /// The title is larger than the body text: 18.0 against the description's 14.0.
        /// </summary>
        private static readonly BindableProperty DialogTitleFontSizeProperty = BindableProperty.Create(nameof(DialogTitleFontSize), typeof(double), typeof(MessageDialogThemeSettings), 18.0, BindingMode.TwoWay);

        /// <summary>
        /// Title and description colors are separate opaque hex defaults, so a theme can set the
        /// two tones independently.
        /// </summary>
        private static readonly BindableProperty DialogTitleTextColorProperty = BindableProperty.Create(nameof(DialogTitleTextColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        private static readonly BindableProperty DialogDescriptionFontSizeProperty = BindableProperty.Create(nameof(DialogDescriptionFontSize), typeof(double), typeof(MessageDialogThemeSettings), 14.0, BindingMode.TwoWay);

        private static readonly BindableProperty DialogDescriptionTextColorProperty = BindableProperty.Create(nameof(DialogDescriptionTextColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        /// <summary>
        /// The dialog's corner radius of 28.0 is larger than the buttons' 20.0.
        /// </summary>
        private static readonly BindableProperty DialogCornerRadiusProperty = BindableProperty.Create(nameof(DialogCornerRadius), typeof(double), typeof(MessageDialogThemeSettings), 28.0, BindingMode.TwoWay);

        /// <summary>
        /// The dialog surface has an opaque fill by default, unlike the transparent button
        /// backgrounds in their normal state.
        /// </summary>
        private static readonly BindableProperty DialogBackgroundColorProperty = BindableProperty.Create(nameof(DialogBackgroundColor), typeof(Color), typeof(MessageDialogThemeSettings), Color.FromArgb("#F3EDF7"), BindingMode.TwoWay);

        private static readonly BindableProperty DialogBorderColorProperty = BindableProperty.Create(nameof(DialogBorderColor), typeof(Color), typeof(MessageDialogThemeSettings), Colors.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// With thickness 0.0 and a transparent border color, the dialog has no outline unless a
        /// theme supplies both.
        /// </summary>
        private static readonly BindableProperty DialogBorderThicknessProperty = BindableProperty.Create(nameof(DialogBorderThickness), typeof(double), typeof(MessageDialogThemeSettings), 0.0, BindingMode.TwoWay);

        #endregion

        #endregion

        #region Properties

        #region OK Button Theme

        /// <summary>
        /// Gets the color of the OK button text.
        /// </summary>
        internal Color OkButtonTextColor
        {
            // Reads from the bindable property store. The value is the Create default until a
            // dynamic resource under the key set in OnControlThemeChanged supplies one. There is
            // no setter, so outside code changes this value only through the theme resources.
            get { return (Color)GetValue(OkButtonTextColorProperty); }
        }

        /// <summary>
        /// Gets the color of the OK button text on hover.
        /// </summary>
        internal Color OkButtonHoverTextColor
        {
            // By default this returns the same color as OkButtonTextColor; the two differ only
            // when a theme supplies different values for the two keys.
            get { return (Color)GetValue(OkButtonHoverTextColorProperty); }
        }

        /// <summary>
        /// Gets the color of the OK button text on pressed.
        /// </summary>
        internal Color OkButtonPressedTextColor
        {
            get { return (Color)GetValue(OkButtonPressedTextColorProperty); }
        }

        /// <summary>
        /// Gets the color of the OK button text when disabled.
        /// </summary>
        internal Color OkButtonDisabledTextColor
        {
            // By default this returns the alpha-97 gray, the only OK-button default that differs
            // between the disabled and normal states.
            get { return (Color)GetValue(OkButtonDisabledTextColorProperty); }
        }

        /// <summary>
        /// Gets the border color of the OK button.
        /// </summary>
        internal Color OkButtonBorderColor
        {
            get { return (Color)GetValue(OkButtonBorderColorProperty); }
        }

        /// <summary>
        /// Gets the border color of the OK button on hover.
        /// </summary>
        internal Color OkButtonHoverBorderColor
        {
            get { return (Color)GetValue(OkButtonHoverBorderColorProperty); }
        }

        /// <summary>
        /// Gets the border color of the OK button on pressed.
        /// </summary>
        internal Color OkButtonPressedBorderColor
        {
            get { return (Color)GetValue(OkButtonPressedBorderColorProperty); }
        }

        /// <summary>
        /// Gets the border color of the OK button when disabled.
        /// </summary>
        internal Color OkButtonDisabledBorderColor
        {
            get { return (Color)GetValue(OkButtonDisabledBorderColorProperty); }
        }

        /// <summary>
        /// Gets the border thickness of the OK button.
        /// </summary>
        internal double OkButtonBorderThickness
        {
            // Unboxes the stored double, which is 0.0 by default, so the OK border has zero width
            // unless a theme supplies another value.
            get { return (double)GetValue(OkButtonBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the border thickness of the OK button on hover.
        /// </summary>
        internal double OkButtonHoverBorderThickness
        {
            get { return (double)GetValue(OkButtonHoverBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the border thickness of the OK button on pressed.
        /// </summary>
        internal double OkButtonPressedBorderThickness
        {
            get { return (double)GetValue(OkButtonPressedBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the border thickness of the OK button when disabled.
        /// </summary>
        internal double OkButtonDisabledBorderThickness
        {
            // Disabled thickness defaults to 0.0 like every other state, so by default disabling
            // the button leaves the border width unchanged.
            get { return (double)GetValue(OkButtonDisabledBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the background color of the OK button.
        /// </summary>
        internal Color OkButtonBackgroundColor
        {
            get { return (Color)GetValue(OkButtonBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the background color of the OK button on hover.
        /// </summary>
        internal Color OkButtonHoverBackgroundColor
        {
            // By default this returns the alpha-20 tint. OkButtonBackgroundColor is transparent,
            // so hover is the first state with a visible fill.
            get { return (Color)GetValue(OkButtonHoverBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the background color of the OK button on pressed.
        /// </summary>
        internal Color OkButtonPressedBackgroundColor
        {
            get { return (Color)GetValue(OkButtonPressedBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the background color of the OK button when disabled.
        /// </summary>
        internal Color OkButtonDisabledBackgroundColor
        {
            get { return (Color)GetValue(OkButtonDisabledBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the font size of the OK button.
        /// </summary>
        internal double OkButtonFontSize
        {
            get { return (double)GetValue(OkButtonFontSizeProperty); }
        }

        /// <summary>
        /// Gets the corner radius of the OK button.
        /// </summary>
        internal double OkButtonCornerRadius
        {
            get { return (double)GetValue(OkButtonCornerRadiusProperty); }
        }

        #endregion

        #region Close Button Theme

        /// <summary>
        /// Gets the border color of the close button.
        /// </summary>
        internal Color CloseButtonIconBorderColor
        {
            // Like the other close button getters, this reads a property that
            // OnControlThemeChanged binds to a key for the normal, hover or pressed state.
            get { return (Color)GetValue(CloseButtonIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets the border color of the close button icon on hover.
        /// </summary>
        internal Color CloseButtonHoverIconBorderColor
        {
            get { return (Color)GetValue(CloseButtonHoverIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets the border color of the close button icon on pressed.
        /// </summary>
        internal Color CloseButtonPressedIconBorderColor
        {
            get { return (Color)GetValue(CloseButtonPressedIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets the border thickness of the close button icon.
        /// </summary>
        internal double CloseButtonIconBorderThickness
        {
            get { return (double)GetValue(CloseButtonIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the border thickness of the close button icon on hover.
        /// </summary>
        internal double CloseButtonHoverIconBorderThickness
        {
            get { return (double)GetValue(CloseButtonHoverIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the border thickness of the close button icon on pressed.
        /// </summary>
        internal double CloseButtonPressedIconBorderThickness
        {
            get { return (double)GetValue(CloseButtonPressedIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets the background color of the close button.
        /// </summary>
        internal Color CloseButtonBackgroundColor
        {
            // Transparent by default, so the close button has no fill at rest.
            get { return (Color)GetValue(CloseButtonBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the background color of the close button on hover.
        /// </summary>
        internal Color CloseButtonHoverBackgroundColor
        {
            get { return (Color)GetValue(CloseButtonHoverBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the background color of the close button on pressed.
        /// </summary>
        internal Color CloseButtonPressedBackgroundColor
        {
            get { return (Color)GetValue(CloseButtonPressedBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the font size of the close button.
        /// </summary>
        internal double CloseButtonFontSize
        {
            get { return (double)GetValue(CloseButtonFontSizeProperty); }
        }

        /// <summary>
        /// Gets the foreground color of the close button icon.
        /// </summary>
        internal Color CloseButtonIconForegroundColor
        {
            // Defaults to the same color as OkButtonTextColor, built from a hex string instead of
            // channel values.
            get { return (Color)GetValue(CloseButtonIconForegroundColorProperty); }
        }

        /// <summary>
        /// Gets the foreground color of the close button icon on hover.
        /// </summary>
        internal Color CloseButtonHoverIconForegroundColor
        {
            get { return (Color)GetValue(CloseButtonHoverIconForegroundColorProperty); }
        }

        /// <summary>
        /// Gets the foreground color of the close button icon on press.
        /// </summary>
        internal Color CloseButtonPressedIconForegroundColor
        {
            get { return (Color)GetValue(CloseButtonPressedIconForegroundColorProperty); }
        }

        #endregion

        #region Dialog Theme

        /// <summary>
        /// Gets the font size of the dialog title.
        /// </summary>
        internal double DialogTitleFontSize
        {
            // 18.0 by default. Title and description sizes are independent properties, so changing
            // one leaves the other as it was.
            get { return (double)GetValue(DialogTitleFontSizeProperty); }
        }

        /// <summary>
        /// Gets the text color of the dialog title.
        /// </summary>
        internal Color DialogTitleTextColor
        {
            get { return (Color)GetValue(DialogTitleTextColorProperty); }
        }

        /// <summary>
        /// Gets the font size of the dialog description.
        /// </summary>
        internal double DialogDescriptionFontSize
        {
            // 14.0 by default, 4.0 smaller than DialogTitleFontSize.
            get { return (double)GetValue(DialogDescriptionFontSizeProperty); }
        }

        /// <summary>
        /// Gets the text color of the dialog description.
        /// </summary>
        internal Color DialogDescriptionTextColor
        {
            get { return (Color)GetValue(DialogDescriptionTextColorProperty); }
        }

        /// <summary>
        /// Gets the corner radius of the dialog.
        /// </summary>
        internal double DialogCornerRadius
        {
            get { return (double)GetValue(DialogCornerRadiusProperty); }
        }

        /// <summary>
        /// Gets the background color of the dialog.
        /// </summary>
        internal Color DialogBackgroundColor
        {
            get { return (Color)GetValue(DialogBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets the border color of the dialog.
        /// </summary>
        internal Color DialogBorderColor
        {
            // Pairs with DialogBorderThickness, which is 0.0 by default, so this color has no
            // visible width by default.
            get { return (Color)GetValue(DialogBorderColorProperty); }
        }

        /// <summary>
        /// Gets the border thickness of the dialog.
        /// </summary>
        internal double DialogBorderThickness
        {
            // Unboxes a double, 0.0 by default.
            get { return (double)GetValue(DialogBorderThicknessProperty); }
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDialogThemeSettings"/> class.
        /// </summary>
        public MessageDialogThemeSettings()
        {
            // Loads the viewer's theme under the "CalvaRoTheme" key. Theme changes then reach
            // this object through the IThemeElement callbacks below.
            Syncfusion.Maui.Themes.ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <inheritdoc/>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Ties each bindable property to a named resource key, so its value is looked up in
            // the resource dictionaries and updated whenever that key's entry changes. The keys
            // are fixed strings that do not depend on oldTheme or newTheme; what they resolve to
            // depends on the theme dictionary loaded at the time. Keys follow the pattern prefix,
            // state (Normal, Hover, Pressed, Disabled), element, attribute. A new state needs a
            // bindable property, a getter and one call here with the matching key.
            SetDynamicResource(OkButtonTextColorProperty, "CalvaRoNormalDialogOkButtonTextColor");
            SetDynamicResource(OkButtonHoverTextColorProperty, "CalvaRoHoverDialogOkButtonTextColor");
            SetDynamicResource(OkButtonPressedTextColorProperty, "CalvaRoPressedDialogOkButtonTextColor");
            SetDynamicResource(OkButtonDisabledTextColorProperty, "CalvaRoDisabledDialogOkButtonTextColor");
            // Background colors for the four states follow. Each key differs from its property
            // name only by the state word placed after the prefix, for example the Hover key for
            // OkButtonHoverBackgroundColorProperty.
            SetDynamicResource(OkButtonBackgroundColorProperty, "CalvaRoNormalDialogOkButtonBackgroundColor");
            SetDynamicResource(OkButtonHoverBackgroundColorProperty, "CalvaRoHoverDialogOkButtonBackgroundColor");
            SetDynamicResource(OkButtonPressedBackgroundColorProperty, "CalvaRoPressedDialogOkButtonBackgroundColor");
            SetDynamicResource(OkButtonDisabledBackgroundColorProperty, "CalvaRoDisabledDialogOkButtonBackgroundColor");
            SetDynamicResource(OkButtonBorderColorProperty, "CalvaRoNormalDialogOkButtonBorderColor");
            SetDynamicResource(OkButtonHoverBorderColorProperty, "CalvaRoHoverDialogOkButtonBorderColor");
            SetDynamicResource(OkButtonPressedBorderColorProperty, "CalvaRoPressedDialogOkButtonBorderColor");
            SetDynamicResource(OkButtonDisabledBorderColorProperty, "CalvaRoDisabledDialogOkButtonBorderColor");
            // Thickness keys must resolve to doubles, because the getters unbox with a (double)
            // cast.
            SetDynamicResource(OkButtonBorderThicknessProperty, "CalvaRoNormalDialogOkButtonBorderThickness");
            SetDynamicResource(OkButtonHoverBorderThicknessProperty, "CalvaRoHoverDialogOkButtonBorderThickness");
            SetDynamicResource(OkButtonPressedBorderThicknessProperty, "CalvaRoPressedDialogOkButtonBorderThickness");
            SetDynamicResource(OkButtonDisabledBorderThicknessProperty, "CalvaRoDisabledDialogOkButtonBorderThickness");
            // Font size and corner radius have only Normal keys, to match their single properties.
            SetDynamicResource(OkButtonFontSizeProperty, "CalvaRoNormalDialogOkButtonFontSize");
            SetDynamicResource(OkButtonCornerRadiusProperty, "CalvaRoNormalDialogOkButtonCornerRadius");

            // The cancel bindings repeat the OK sequence with Cancel in place of Ok, so a change
            // to one block usually needs the same change in the other.
            SetDynamicResource(CancelButtonTextColorProperty, "CalvaRoNormalDialogCancelButtonTextColor");
            SetDynamicResource(CancelButtonHoverTextColorProperty, "CalvaRoHoverDialogCancelButtonTextColor");
            SetDynamicResource(CancelButtonPressedTextColorProperty, "CalvaRoPressedDialogCancelButtonTextColor");
            SetDynamicResource(CancelButtonDisabledTextColorProperty, "CalvaRoDisabledDialogCancelButtonTextColor");
            SetDynamicResource(CancelButtonBackgroundColorProperty, "CalvaRoNormalDialogCancelButtonBackgroundColor");
            SetDynamicResource(CancelButtonHoverBackgroundColorProperty, "CalvaRoHoverDialogCancelButtonBackgroundColor");
            SetDynamicResource(CancelButtonPressedBackgroundColorProperty, "CalvaRoPressedDialogCancelButtonBackgroundColor");
            SetDynamicResource(CancelButtonDisabledBackgroundColorProperty, "CalvaRoDisabledDialogCancelButtonBackgroundColor");
            SetDynamicResource(CancelButtonBorderColorProperty, "CalvaRoNormalDialogCancelButtonBorderColor");
            SetDynamicResource(CancelButtonHoverBorderColorProperty, "CalvaRoHoverDialogCancelButtonBorderColor");
            SetDynamicResource(CancelButtonPressedBorderColorProperty, "CalvaRoPressedDialogCancelButtonBorderColor");
            SetDynamicResource(CancelButtonDisabledBorderColorProperty, "CalvaRoDisabledDialogCancelButtonBorderColor");
            // Like the OK thickness keys, these must resolve to doubles, because the cancel
            // properties are declared as double.
            SetDynamicResource(CancelButtonBorderThicknessProperty, "CalvaRoNormalDialogCancelButtonBorderThickness");
            SetDynamicResource(CancelButtonHoverBorderThicknessProperty, "CalvaRoHoverDialogCancelButtonBorderThickness");
            SetDynamicResource(CancelButtonPressedBorderThicknessProperty, "CalvaRoPressedDialogCancelButtonBorderThickness");
            SetDynamicResource(CancelButtonDisabledBorderThicknessProperty, "CalvaRoDisabledDialogCancelButtonBorderThickness");
            SetDynamicResource(CancelButtonFontSizeProperty, "CalvaRoNormalDialogCancelButtonFontSize");
            SetDynamicResource(CancelButtonCornerRadiusProperty, "CalvaRoNormalDialogCancelButtonCornerRadius");

            // Close button bindings use Normal, Hover and Pressed keys only, matching its
            // properties; there is no disabled key and no corner radius key.
            SetDynamicResource(CloseButtonBackgroundColorProperty, "CalvaRoNormalDialogCloseButtonBackgroundColor");
            SetDynamicResource(CloseButtonHoverBackgroundColorProperty, "CalvaRoHoverDialogCloseButtonBackgroundColor");
            SetDynamicResource(CloseButtonPressedBackgroundColorProperty, "CalvaRoPressedDialogCloseButtonBackgroundColor");
            SetDynamicResource(CloseButtonIconBorderColorProperty, "CalvaRoNormalDialogCloseButtonIconBorderColor");
            SetDynamicResource(CloseButtonHoverIconBorderColorProperty, "CalvaRoHoverDialogCloseButtonIconBorderColor");
            SetDynamicResource(CloseButtonPressedIconBorderColorProperty, "CalvaRoPressedDialogCloseButtonIconBorderColor");
            SetDynamicResource(CloseButtonIconBorderThicknessProperty, "CalvaRoNormalDialogCloseButtonIconBorderThickness");
            SetDynamicResource(CloseButtonHoverIconBorderThicknessProperty, "CalvaRoHoverDialogCloseButtonIconBorderThickness");
            SetDynamicResource(CloseButtonPressedIconBorderThicknessProperty, "CalvaRoPressedDialogCloseButtonIconBorderThickness");
            // The close button's font size has a single Normal key.
            SetDynamicResource(CloseButtonFontSizeProperty, "CalvaRoNormalDialogCloseButtonFontSize");
            // The icon foreground's three states bind last among the close button entries. Each
            // call binds a different property, so the order of these calls does not affect the
            // result.
            SetDynamicResource(CloseButtonIconForegroundColorProperty, "CalvaRoNormalDialogCloseButtonIconForegroundColor");
            SetDynamicResource(CloseButtonHoverIconForegroundColorProperty, "CalvaRoHoverDialogCloseButtonIconForegroundColor");
            SetDynamicResource(CloseButtonPressedIconForegroundColorProperty, "CalvaRoPressedDialogCloseButtonIconForegroundColor");

            // Dialog body settings each have one Normal key, since the dialog has no hover or
            // pressed variants here.
            SetDynamicResource(DialogTitleFontSizeProperty, "CalvaRoNormalDialogTitleFontSize");
            SetDynamicResource(DialogTitleTextColorProperty, "CalvaRoNormalDialogTitleTextColor");
            SetDynamicResource(DialogDescriptionFontSizeProperty, "CalvaRoNormalDialogDescriptionFontSize");
            SetDynamicResource(DialogDescriptionTextColorProperty, "CalvaRoNormalDialogDescriptionTextColor");
            SetDynamicResource(DialogCornerRadiusProperty, "CalvaRoNormalDialogCornerRadius");
            // The background key supplies the dialog's fill, which shows through the buttons'
            // transparent normal backgrounds.
            SetDynamicResource(DialogBackgroundColorProperty, "CalvaRoNormalDialogBackgroundColor");
            SetDynamicResource(DialogBorderColorProperty, "CalvaRoNormalDialogBorderColor");
            // Last binding. After it, every property whose key exists in the loaded dictionary
            // reflects the current theme, and the others keep their Create defaults.
            SetDynamicResource(DialogBorderThicknessProperty, "CalvaRoNormalDialogBorderThickness");
        }

        #endregion
    }
}
