/*
 * Holds the theme values for a password dialog. The values cover the OK, Cancel and close buttons,
 * the password entry, and the dialog's title, description and frame. Each value is a private
 * static BindableProperty with a built-in default, and each is read through an internal get-only
 * wrapper that calls GetValue and casts the result. OnControlThemeChanged links every one of these
 * properties to a resource key with SetDynamicResource. After that, a property shows whatever the
 * resource system supplies under its key, and keeps its default while no such resource resolves.
 * The constructor only registers the instance with the theme system.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Themes;
using Color = Microsoft.Maui.Graphics.Color;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Derives from PasswordDialog, so the bindable store behind GetValue and SetDynamicResource is
    /// the dialog's own. The theme values therefore live on the same object that displays them.
    /// IThemeElement supplies the two theme-change callbacks defined below.
    /// </summary>
    internal sealed class PasswordDialogThemeSettings : PasswordDialog, IThemeElement
    {
        #region Properties 
        /// <summary>
        /// Every wrapper here is get-only, and the backing fields are private. Within this class,
        /// the only writes are the SetDynamicResource links, so a value is either its default or
        /// the current resource under its key. The cast is a plain reference cast for Color and
        /// Brush, and an unboxing cast for double.
        /// </summary>
        internal Color OkButtonTextColor => (Color)GetValue(OkButtonTextColorProperty);
        internal Color OkButtonHoverTextColor => (Color)GetValue(OkButtonHoverTextColorProperty);
        internal Color OkButtonPressedTextColor => (Color)GetValue(OkButtonPressedTextColorProperty);
        internal Color OkButtonDisabledTextColor => (Color)GetValue(OkButtonDisabledTextColorProperty);
        /// <summary>
        /// This is the only wrapper typed as Brush rather than Color. A resource supplied under its
        /// key must be a Brush, not a bare Color, for the cast here to hold.
        /// </summary>
        internal Brush PasswordEntryContainerBackground => (Brush)GetValue(PasswordEntryContainerBackgroundProperty);
        /// <summary>
        /// Like every double wrapper here, this unboxes the stored object directly. The matching
        /// default is written as a double literal (12d), so the boxed value is a double and the
        /// unboxing succeeds.
        /// </summary>
        internal double PasswordEntryErrorTextFontSize => (double)GetValue(PasswordEntryErrorTextFontSizeProperty);
        internal Color PasswordEntryErrorTextColor => (Color)GetValue(PasswordEntryErrorTextColorProperty);
        /// <summary>
        /// Separate thicknesses for focused and unfocused states let the entry outline change
        /// weight with focus. The defaults are 2 and 1 units.
        /// </summary>
        internal double PasswordEntryFocusedStrokeThickness => (double)GetValue(PasswordEntryFocusedStrokeThicknessProperty);
        internal double PasswordEntryUnFocusedStrokeThickness => (double)GetValue(PasswordEntryUnFocusedStrokeThicknessProperty);
        internal double PasswordEntryOutlineCornerRadius => (double)GetValue(PasswordEntryOutlineCornerRadiusProperty);
        /// <summary>
        /// The entry's outline colour is a single Color with no per-state variants. The focus
        /// change is carried only by the two thickness values above.
        /// </summary>
        internal Color PasswordEntryStroke => (Color)GetValue(PasswordEntryStrokeProperty);
        internal Color PasswordEntryTextColor => (Color)GetValue(PasswordEntryTextColorProperty);

        #endregion

        #region Properties
        /// <summary>
        /// The OK button border has four colour variants, and four thickness variants follow. Each
        /// variant is linked to its own resource key, so each one can be themed on its own.
        /// </summary>
        internal Color OkButtonBorderColor => (Color)GetValue(OkButtonBorderColorProperty);
        internal Color OkButtonHoverBorderColor => (Color)GetValue(OkButtonHoverBorderColorProperty);
        internal Color OkButtonPressedBorderColor => (Color)GetValue(OkButtonPressedBorderColorProperty);
        internal Color OkButtonDisabledBorderColor => (Color)GetValue(OkButtonDisabledBorderColorProperty);
        /// <summary>
        /// Every border thickness variant defaults to 0. Combined with transparent border colours,
        /// the OK and Cancel buttons start with no visible border until a resource supplies one.
        /// </summary>
        internal double OkButtonBorderThickness => (double)GetValue(OkButtonBorderThicknessProperty);
        internal double OkButtonHoverBorderThickness => (double)GetValue(OkButtonHoverBorderThicknessProperty);
        internal double OkButtonPressedBorderThickness => (double)GetValue(OkButtonPressedBorderThicknessProperty);
        internal double OkButtonDisabledBorderThickness => (double)GetValue(OkButtonDisabledBorderThicknessProperty);
        /// <summary>
        /// The background colours follow the same four-variant pattern. The Normal and Disabled
        /// defaults are transparent, while Hover and Pressed default to tinted colours with low
        /// alpha.
        /// </summary>
        internal Color OkButtonBackgroundColor => (Color)GetValue(OkButtonBackgroundColorProperty);
        internal Color OkButtonHoverBackgroundColor => (Color)GetValue(OkButtonHoverBackgroundColorProperty);
        internal Color OkButtonPressedBackgroundColor => (Color)GetValue(OkButtonPressedBackgroundColorProperty);
        internal Color OkButtonDisabledBackgroundColor => (Color)GetValue(OkButtonDisabledBackgroundColorProperty);
        /// <summary>
        /// Font size and corner radius exist only in a single form for the OK button. Their
        /// resource keys use only the Normal state prefix.
        /// </summary>
        internal double OkButtonFontSize => (double)GetValue(OkButtonFontSizeProperty);
        internal double OkButtonCornerRadius => (double)GetValue(OkButtonCornerRadiusProperty);
        /// <summary>
        /// The Cancel button group mirrors the OK button group property for property. Its defaults
        /// are also identical, so the two buttons look the same until the theme resources differ.
        /// </summary>
        internal Color CancelButtonTextColor => (Color)GetValue(CancelButtonTextColorProperty);
        internal Color CancelButtonHoverTextColor => (Color)GetValue(CancelButtonHoverTextColorProperty);
        internal Color CancelButtonPressedTextColor => (Color)GetValue(CancelButtonPressedTextColorProperty);
        internal Color CancelButtonDisabledTextColor => (Color)GetValue(CancelButtonDisabledTextColorProperty);
        internal Color CancelButtonBorderColor => (Color)GetValue(CancelButtonBorderColorProperty);
        internal Color CancelButtonHoverBorderColor => (Color)GetValue(CancelButtonHoverBorderColorProperty);
        internal Color CancelButtonPressedBorderColor => (Color)GetValue(CancelButtonPressedBorderColorProperty);
        internal Color CancelButtonDisabledBorderColor => (Color)GetValue(CancelButtonDisabledBorderColorProperty);
        internal double CancelButtonBorderThickness => (double)GetValue(CancelButtonBorderThicknessProperty);
        internal double CancelButtonHoverBorderThickness => (double)GetValue(CancelButtonHoverBorderThicknessProperty);
        internal double CancelButtonPressedBorderThickness => (double)GetValue(CancelButtonPressedBorderThicknessProperty);
        internal double CancelButtonDisabledBorderThickness => (double)GetValue(CancelButtonDisabledBorderThicknessProperty);
        internal Color CancelButtonBackgroundColor => (Color)GetValue(CancelButtonBackgroundColorProperty);
        internal Color CancelButtonHoverBackgroundColor => (Color)GetValue(CancelButtonHoverBackgroundColorProperty);
        internal Color CancelButtonPressedBackgroundColor => (Color)GetValue(CancelButtonPressedBackgroundColorProperty);
        internal Color CancelButtonDisabledBackgroundColor => (Color)GetValue(CancelButtonDisabledBackgroundColorProperty);
        internal double CancelButtonFontSize => (double)GetValue(CancelButtonFontSizeProperty);
        internal double CancelButtonCornerRadius => (double)GetValue(CancelButtonCornerRadiusProperty);
        /// <summary>
        /// The close button has Hover and Pressed variants but no Disabled variant for its icon
        /// border, thickness, background and foreground. Its set is therefore three per group
        /// rather than four.
        /// </summary>
        internal Color CloseButtonIconBorderColor => (Color)GetValue(CloseButtonIconBorderColorProperty);
        internal Color CloseButtonHoverIconBorderColor => (Color)GetValue(CloseButtonHoverIconBorderColorProperty);
        internal Color CloseButtonPressedIconBorderColor => (Color)GetValue(CloseButtonPressedIconBorderColorProperty);
        /// <summary>
        /// The close button icon border thickness variants all default to 0.
        /// </summary>
        internal double CloseButtonIconBorderThickness => (double)GetValue(CloseButtonIconBorderThicknessProperty);
        internal double CloseButtonHoverIconBorderThickness => (double)GetValue(CloseButtonHoverIconBorderThicknessProperty);
        internal double CloseButtonPressedIconBorderThickness => (double)GetValue(CloseButtonPressedIconBorderThicknessProperty);
        internal Color CloseButtonBackgroundColor => (Color)GetValue(CloseButtonBackgroundColorProperty);
        internal Color CloseButtonHoverBackgroundColor => (Color)GetValue(CloseButtonHoverBackgroundColorProperty);
        internal Color CloseButtonPressedBackgroundColor => (Color)GetValue(CloseButtonPressedBackgroundColorProperty);
        /// <summary>
        /// This wrapper is named as a font size, but the close button's default of 24 is larger
        /// than the 14 used by the text buttons.
        /// </summary>
        internal double CloseButtonFontSize => (double)GetValue(CloseButtonFontSizeProperty);
        /// <summary>
        /// These icon foreground colours default to the same hex value for all three states. A
        /// visible state change on the icon has to come from the theme resources.
        /// </summary>
        internal Color CloseButtonIconForegroundColor => (Color)GetValue(CloseButtonIconForegroundColorProperty);
        internal Color CloseButtonHoverIconForegroundColor => (Color)GetValue(CloseButtonHoverIconForegroundColorProperty);
        internal Color CloseButtonPressedIconForegroundColor => (Color)GetValue(CloseButtonPressedIconForegroundColorProperty);
        /// <summary>
        /// The title and description each pair a font size with a text colour. The defaults are 18
        /// and 14, so the title starts larger than the description.
        /// </summary>
        internal double DialogTitleFontSize => (double)GetValue(DialogTitleFontSizeProperty);
        internal Color DialogTitleTextColor => (Color)GetValue(DialogTitleTextColorProperty);
        internal double DialogDescriptionFontSize => (double)GetValue(DialogDescriptionFontSizeProperty);
        internal Color DialogDescriptionTextColor => (Color)GetValue(DialogDescriptionTextColorProperty);
        /// <summary>
        /// The dialog frame's corner radius, background, border colour and border thickness are all
        /// single values with no state variants.
        /// </summary>
        internal double DialogCornerRadius => (double)GetValue(DialogCornerRadiusProperty);
        internal Color DialogBackgroundColor => (Color)GetValue(DialogBackgroundColorProperty);
        internal Color DialogBorderColor => (Color)GetValue(DialogBorderColorProperty);
        /// <summary>
        /// The frame's border thickness defaults to 0 and its border colour to transparent, so no
        /// frame border is drawn from the defaults alone.
        /// </summary>
        internal double DialogBorderThickness => (double)GetValue(DialogBorderThicknessProperty);
        #endregion

        #region Constructor 
        /// <summary>
        /// Registers this object with the theme system under the "CalvaRoTheme" key. Until a
        /// resource with a matching key is found, each property below keeps the default given in
        /// its BindableProperty.Create call.
        /// </summary>
        public PasswordDialogThemeSettings()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// Neither argument is read. Each key is a fixed string, so a later theme switch changes
        /// these properties only through new values stored under the same keys. Every bindable
        /// property declared in this class is linked here exactly once. Calling the method again
        /// re-links the same keys, and each SetDynamicResource call replaces the earlier link on
        /// its property. No step depends on another, so the order of these calls has no effect.
        /// </summary>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Key names are built as the prefix, then the state word (Normal, Hover, Pressed or
            // Disabled), then the part and the property. For example, the pressed OK text colour
            // reads from CalvaRoPressedDialogOkButtonTextColor. A renamed key in the theme
            // resources leaves the matching property at its default without an error.
            SetDynamicResource(OkButtonTextColorProperty, "CalvaRoNormalDialogOkButtonTextColor");
            SetDynamicResource(OkButtonHoverTextColorProperty, "CalvaRoHoverDialogOkButtonTextColor");
            SetDynamicResource(OkButtonPressedTextColorProperty, "CalvaRoPressedDialogOkButtonTextColor");
            SetDynamicResource(OkButtonDisabledTextColorProperty, "CalvaRoDisabledDialogOkButtonTextColor");

            // These four background links pair with the defaults further down. A missing resource
            // leaves Hover at alpha 20 and Pressed at alpha 31 of 255.
            SetDynamicResource(OkButtonBackgroundColorProperty, "CalvaRoNormalDialogOkButtonBackgroundColor");
            SetDynamicResource(OkButtonHoverBackgroundColorProperty, "CalvaRoHoverDialogOkButtonBackgroundColor");
            SetDynamicResource(OkButtonPressedBackgroundColorProperty, "CalvaRoPressedDialogOkButtonBackgroundColor");
            SetDynamicResource(OkButtonDisabledBackgroundColorProperty, "CalvaRoDisabledDialogOkButtonBackgroundColor");

            // Border colour links for the OK button in each of the four states.
            SetDynamicResource(OkButtonBorderColorProperty, "CalvaRoNormalDialogOkButtonBorderColor");
            SetDynamicResource(OkButtonHoverBorderColorProperty, "CalvaRoHoverDialogOkButtonBorderColor");
            SetDynamicResource(OkButtonPressedBorderColorProperty, "CalvaRoPressedDialogOkButtonBorderColor");
            SetDynamicResource(OkButtonDisabledBorderColorProperty, "CalvaRoDisabledDialogOkButtonBorderColor");

            // Border thickness links for the OK button. If these resources are missing, the
            // thickness stays 0 in every state, whatever the border colour resources supply.
            SetDynamicResource(OkButtonBorderThicknessProperty, "CalvaRoNormalDialogOkButtonBorderThickness");
            SetDynamicResource(OkButtonHoverBorderThicknessProperty, "CalvaRoHoverDialogOkButtonBorderThickness");
            SetDynamicResource(OkButtonPressedBorderThicknessProperty, "CalvaRoPressedDialogOkButtonBorderThickness");
            SetDynamicResource(OkButtonDisabledBorderThicknessProperty, "CalvaRoDisabledDialogOkButtonBorderThickness");

            // Only a Normal key is linked for font size. No per-state font size exists to link.
            SetDynamicResource(OkButtonFontSizeProperty, "CalvaRoNormalDialogOkButtonFontSize");

            // The corner radius is linked once and applies to the OK button in all states.
            SetDynamicResource(OkButtonCornerRadiusProperty, "CalvaRoNormalDialogOkButtonCornerRadius");


            // The Cancel links repeat the OK block with Cancel in the key, in the same order:
            // text, background, border colour, border thickness, font size, corner radius.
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

            SetDynamicResource(CancelButtonBorderThicknessProperty, "CalvaRoNormalDialogCancelButtonBorderThickness");
            SetDynamicResource(CancelButtonHoverBorderThicknessProperty, "CalvaRoHoverDialogCancelButtonBorderThickness");
            SetDynamicResource(CancelButtonPressedBorderThicknessProperty, "CalvaRoPressedDialogCancelButtonBorderThickness");
            SetDynamicResource(CancelButtonDisabledBorderThicknessProperty, "CalvaRoDisabledDialogCancelButtonBorderThickness");

            SetDynamicResource(CancelButtonFontSizeProperty, "CalvaRoNormalDialogCancelButtonFontSize");

            SetDynamicResource(CancelButtonCornerRadiusProperty, "CalvaRoNormalDialogCancelButtonCornerRadius");

            // The close button block links three states per group. No Disabled key is linked
            // because no Disabled close button property exists.
            SetDynamicResource(CloseButtonBackgroundColorProperty, "CalvaRoNormalDialogCloseButtonBackgroundColor");
            SetDynamicResource(CloseButtonHoverBackgroundColorProperty, "CalvaRoHoverDialogCloseButtonBackgroundColor");
            SetDynamicResource(CloseButtonPressedBackgroundColorProperty, "CalvaRoPressedDialogCloseButtonBackgroundColor");

            // The icon border colour keys differ from the button background keys by the word Icon
            // in the name.
            SetDynamicResource(CloseButtonIconBorderColorProperty, "CalvaRoNormalDialogCloseButtonIconBorderColor");
            SetDynamicResource(CloseButtonHoverIconBorderColorProperty, "CalvaRoHoverDialogCloseButtonIconBorderColor");
            SetDynamicResource(CloseButtonPressedIconBorderColorProperty, "CalvaRoPressedDialogCloseButtonIconBorderColor");

            // Icon border thickness links for the close button in its three states.
            SetDynamicResource(CloseButtonIconBorderThicknessProperty, "CalvaRoNormalDialogCloseButtonIconBorderThickness");
            SetDynamicResource(CloseButtonHoverIconBorderThicknessProperty, "CalvaRoHoverDialogCloseButtonIconBorderThickness");
            SetDynamicResource(CloseButtonPressedIconBorderThicknessProperty, "CalvaRoPressedDialogCloseButtonIconBorderThickness");

            // The close button font size has a single Normal key, like the other font sizes.
            SetDynamicResource(CloseButtonFontSizeProperty, "CalvaRoNormalDialogCloseButtonFontSize");

            // The icon foreground links are the only way the close icon colour can differ between
            // states, since all three defaults match.
            SetDynamicResource(CloseButtonIconForegroundColorProperty, "CalvaRoNormalDialogCloseButtonIconForegroundColor");
            SetDynamicResource(CloseButtonHoverIconForegroundColorProperty, "CalvaRoHoverDialogCloseButtonIconForegroundColor");
            SetDynamicResource(CloseButtonPressedIconForegroundColorProperty, "CalvaRoPressedDialogCloseButtonIconForegroundColor");
            
            // The password entry and dialog frame keys below all use the Normal prefix. None of
            // these properties has state variants.
            SetDynamicResource(PasswordEntryOutlineCornerRadiusProperty, "CalvaRoNormalPasswordEntryOutlineCornerRadius");
            SetDynamicResource(PasswordEntryStrokeProperty, "CalvaRoNormalPasswordEntryStroke");
            SetDynamicResource(PasswordEntryFocusedStrokeThicknessProperty, "CalvaRoNormalPasswordEntryFocusedStrokeThickness");
            SetDynamicResource(PasswordEntryUnFocusedStrokeThicknessProperty, "CalvaRoNormalPasswordEntryUnFocusedStrokeThickness");
            SetDynamicResource(PasswordEntryErrorTextColorProperty, "CalvaRoNormalPasswordEntryErrorTextColor");
            SetDynamicResource(PasswordEntryErrorTextFontSizeProperty, "CalvaRoNormalPasswordEntryErrorTextFontSize");
            // The resource under this key must be a Brush to match the property's declared type
            // and the Brush cast in its wrapper.
            SetDynamicResource(PasswordEntryContainerBackgroundProperty, "CalvaRoNormalPasswordEntryContainerBackground");
            // Title and description links, followed by the frame's corner radius, background,
            // border colour and border thickness.
            SetDynamicResource(DialogTitleFontSizeProperty, "CalvaRoNormalDialogTitleFontSize");
            SetDynamicResource(DialogTitleTextColorProperty, "CalvaRoNormalDialogTitleTextColor");
            SetDynamicResource(DialogDescriptionFontSizeProperty, "CalvaRoNormalDialogDescriptionFontSize");
            SetDynamicResource(DialogDescriptionTextColorProperty, "CalvaRoNormalDialogDescriptionTextColor");
            SetDynamicResource(DialogCornerRadiusProperty, "CalvaRoNormalDialogCornerRadius");
            SetDynamicResource(DialogBackgroundColorProperty, "CalvaRoNormalDialogBackgroundColor");
            SetDynamicResource(DialogBorderColorProperty, "CalvaRoNormalDialogBorderColor");
            SetDynamicResource(DialogBorderThicknessProperty, "CalvaRoNormalDialogBorderThickness");
            // This is the last link, for the entry text colour. It completes the count of links,
            // which equals the number of bindable properties declared below.
            SetDynamicResource(PasswordEntryTextColorProperty, "CalvaRoNormalPasswordEntryTextColor");

        }
        #endregion

        #region Bindable Properties

        /// <summary>
        /// Each definition passes the wrapper's name through nameof, the value type, the declaring
        /// type, a default, and BindingMode.OneWay. Because defaultValue sits in its own position,
        /// the later mode can follow it positionally. OneWay is also the mode used when none is
        /// given. Color.FromRgb with integer arguments takes channels from 0 to 255 and gives full
        /// opacity.
        /// </summary>
        static readonly BindableProperty OkButtonTextColorProperty =
            BindableProperty.Create(nameof(OkButtonTextColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        static readonly BindableProperty OkButtonHoverTextColorProperty =
             BindableProperty.Create(nameof(OkButtonHoverTextColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        static readonly BindableProperty OkButtonPressedTextColorProperty =
            BindableProperty.Create(nameof(OkButtonPressedTextColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        /// <summary>
        /// Color.FromRgba with integer arguments reads alpha on the same 0 to 255 scale. An alpha
        /// of 97 gives about 97 / 255 ≈ 0.38 opacity for the disabled text.
        /// </summary>
        static readonly BindableProperty OkButtonDisabledTextColorProperty =
            BindableProperty.Create(nameof(OkButtonDisabledTextColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgba(28, 27, 31, 97), BindingMode.OneWay);

        /// <summary>
        /// Colors.Transparent is a shared static Color from the graphics library. Using it as a
        /// default does not create a new object per dialog.
        /// </summary>
        static readonly BindableProperty OkButtonBorderColorProperty =
            BindableProperty.Create(nameof(OkButtonBorderColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        static readonly BindableProperty OkButtonHoverBorderColorProperty =
            BindableProperty.Create(nameof(OkButtonHoverBorderColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        static readonly BindableProperty OkButtonPressedBorderColorProperty =
            BindableProperty.Create(nameof(OkButtonPressedBorderColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        static readonly BindableProperty OkButtonDisabledBorderColorProperty =
            BindableProperty.Create(nameof(OkButtonDisabledBorderColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// The d suffix makes the default a double. That matches typeof(double) here and the
        /// unboxing cast in the wrapper, which would throw if the boxed value were an int.
        /// </summary>
        static readonly BindableProperty OkButtonBorderThicknessProperty =
            BindableProperty.Create(nameof(OkButtonBorderThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 0d, BindingMode.OneWay);

        static readonly BindableProperty OkButtonHoverBorderThicknessProperty =
            BindableProperty.Create(nameof(OkButtonHoverBorderThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 0d, BindingMode.OneWay);

        static readonly BindableProperty OkButtonPressedBorderThicknessProperty =
            BindableProperty.Create(nameof(OkButtonPressedBorderThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 0d, BindingMode.OneWay);

        static readonly BindableProperty OkButtonDisabledBorderThicknessProperty =
            BindableProperty.Create(nameof(OkButtonDisabledBorderThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 0d, BindingMode.OneWay);

        static readonly BindableProperty OkButtonBackgroundColorProperty =
            BindableProperty.Create(nameof(OkButtonBackgroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// With integer channels, alpha 20 gives 20 / 255 ≈ 0.078 opacity. The hover background
        /// therefore shows only a faint tint of the given RGB over whatever lies beneath.
        /// </summary>
        static readonly BindableProperty OkButtonHoverBackgroundColorProperty =
            BindableProperty.Create(nameof(OkButtonHoverBackgroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgba(103, 80, 164, 20), BindingMode.OneWay);

        /// <summary>
        /// Alpha 31 gives 31 / 255 ≈ 0.12 opacity, so the pressed default is slightly stronger than
        /// the hover default of about 0.078.
        /// </summary>
        static readonly BindableProperty OkButtonPressedBackgroundColorProperty =
            BindableProperty.Create(nameof(OkButtonPressedBackgroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgba(103, 80, 164, 31), BindingMode.OneWay);

        static readonly BindableProperty OkButtonDisabledBackgroundColorProperty =
            BindableProperty.Create(nameof(OkButtonDisabledBackgroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// The default font size of 14 is shared with the Cancel button and the dialog description.
        /// </summary>
        static readonly BindableProperty OkButtonFontSizeProperty =
            BindableProperty.Create(nameof(OkButtonFontSize), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 14d, BindingMode.OneWay);

        /// <summary>
        /// The default corner radius of 20 applies to the OK button. The Cancel button uses the
        /// same default below.
        /// </summary>
        static readonly BindableProperty OkButtonCornerRadiusProperty =
            BindableProperty.Create(nameof(OkButtonCornerRadius), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 20d, BindingMode.OneWay);

        /// <summary>
        /// The Cancel defaults that follow repeat the OK defaults value for value, including the 0
        /// to 255 alpha levels on the hover, pressed and disabled colours.
        /// </summary>
        static readonly BindableProperty CancelButtonTextColorProperty =
            BindableProperty.Create(nameof(CancelButtonTextColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        static readonly BindableProperty CancelButtonHoverTextColorProperty =
             BindableProperty.Create(nameof(CancelButtonHoverTextColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        static readonly BindableProperty CancelButtonPressedTextColorProperty =
            BindableProperty.Create(nameof(CancelButtonPressedTextColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgb(103, 80, 164), BindingMode.OneWay);

        static readonly BindableProperty CancelButtonDisabledTextColorProperty =
            BindableProperty.Create(nameof(CancelButtonDisabledTextColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgba(28, 27, 31, 97), BindingMode.OneWay);

        static readonly BindableProperty CancelButtonBorderColorProperty =
            BindableProperty.Create(nameof(CancelButtonBorderColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        static readonly BindableProperty CancelButtonHoverBorderColorProperty =
            BindableProperty.Create("CancelButtonHoverBorder", typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        static readonly BindableProperty CancelButtonPressedBorderColorProperty =
            BindableProperty.Create(nameof(CancelButtonPressedBorderColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        static readonly BindableProperty CancelButtonDisabledBorderColorProperty =
            BindableProperty.Create(nameof(CancelButtonDisabledBorderColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        static readonly BindableProperty CancelButtonBorderThicknessProperty =
            BindableProperty.Create(nameof(CancelButtonBorderThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 0d, BindingMode.OneWay);

        static readonly BindableProperty CancelButtonHoverBorderThicknessProperty =
            BindableProperty.Create(nameof(CancelButtonHoverBorderThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 0d, BindingMode.OneWay);

        static readonly BindableProperty CancelButtonPressedBorderThicknessProperty =
            BindableProperty.Create(nameof(CancelButtonPressedBorderThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 0d, BindingMode.OneWay);

        static readonly BindableProperty CancelButtonDisabledBorderThicknessProperty =
            BindableProperty.Create(nameof(CancelButtonDisabledBorderThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 0d, BindingMode.OneWay);

        static readonly BindableProperty CancelButtonBackgroundColorProperty =
            BindableProperty.Create(nameof(CancelButtonBackgroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Hover and pressed Cancel backgrounds use alphas 20 and 31, about 0.078 and 0.12 opacity,
        /// the same as the OK button.
        /// </summary>
        static readonly BindableProperty CancelButtonHoverBackgroundColorProperty =
            BindableProperty.Create(nameof(CancelButtonHoverBackgroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgba(103, 80, 164, 20), BindingMode.OneWay);

        static readonly BindableProperty CancelButtonPressedBackgroundColorProperty =
            BindableProperty.Create(nameof(CancelButtonPressedBackgroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgba(103, 80, 164, 31), BindingMode.OneWay);

        static readonly BindableProperty CancelButtonDisabledBackgroundColorProperty =
            BindableProperty.Create(nameof(CancelButtonDisabledBackgroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        static readonly BindableProperty CancelButtonFontSizeProperty =
            BindableProperty.Create(nameof(CancelButtonFontSize), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 14d, BindingMode.OneWay);

        static readonly BindableProperty CancelButtonCornerRadiusProperty =
            BindableProperty.Create(nameof(CancelButtonCornerRadius), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 20d, BindingMode.OneWay);

        /// <summary>
        /// The close button icon border colour defaults to transparent in every state.
        /// </summary>
        static readonly BindableProperty CloseButtonIconBorderColorProperty =
            BindableProperty.Create(nameof(CloseButtonIconBorderColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        static readonly BindableProperty CloseButtonHoverIconBorderColorProperty =
            BindableProperty.Create("CloseButtonHoverIconBorder", typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        static readonly BindableProperty CloseButtonPressedIconBorderColorProperty =
            BindableProperty.Create(nameof(CloseButtonPressedIconBorderColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        static readonly BindableProperty CloseButtonIconBorderThicknessProperty =
            BindableProperty.Create(nameof(CloseButtonIconBorderThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 0d, BindingMode.OneWay);

        static readonly BindableProperty CloseButtonHoverIconBorderThicknessProperty =
            BindableProperty.Create(nameof(CloseButtonHoverIconBorderThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 0d, BindingMode.OneWay);

        static readonly BindableProperty CloseButtonPressedIconBorderThicknessProperty =
            BindableProperty.Create(nameof(CloseButtonPressedIconBorderThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 0d, BindingMode.OneWay);

        static readonly BindableProperty CloseButtonBackgroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonBackgroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// The close button's hover and pressed backgrounds use the same alphas, 20 and 31, as the
        /// text buttons, but over a different RGB base.
        /// </summary>
        static readonly BindableProperty CloseButtonHoverBackgroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonHoverBackgroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgba(73, 69, 79, 20), BindingMode.OneWay);

        static readonly BindableProperty CloseButtonPressedBackgroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonPressedBackgroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromRgba(73, 69, 79, 31), BindingMode.OneWay);

        /// <summary>
        /// The default of 24 is the largest font size default in this class.
        /// </summary>
        static readonly BindableProperty CloseButtonFontSizeProperty =
            BindableProperty.Create(nameof(CloseButtonFontSize), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 24d, BindingMode.OneWay);

        /// <summary>
        /// Color.FromArgb with a six-digit hex string reads RRGGBB and sets full opacity. The same
        /// value is reused for the hover and pressed icon defaults and for the description and
        /// entry text.
        /// </summary>
        static readonly BindableProperty CloseButtonIconForegroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonIconForegroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromArgb("#49454F"), BindingMode.OneWay);

        static readonly BindableProperty CloseButtonHoverIconForegroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonHoverIconForegroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromArgb("#49454F"), BindingMode.OneWay);

        static readonly BindableProperty CloseButtonPressedIconForegroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonPressedIconForegroundColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// The title font size defaults to 18, compared with 14 for the description.
        /// </summary>
        static readonly BindableProperty DialogTitleFontSizeProperty =
            BindableProperty.Create(nameof(DialogTitleFontSize), typeof(double), typeof(HyperlinkThemeSettings), defaultValue: 18d, BindingMode.OneWay);

        static readonly BindableProperty DialogTitleTextColorProperty =
            BindableProperty.Create(nameof(DialogTitleTextColor), typeof(Color), typeof(HyperlinkThemeSettings), defaultValue: Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        static readonly BindableProperty DialogDescriptionFontSizeProperty =
            BindableProperty.Create(nameof(DialogDescriptionFontSize), typeof(double), typeof(HyperlinkThemeSettings), defaultValue: 14d, BindingMode.OneWay);

        static readonly BindableProperty DialogDescriptionTextColorProperty =
            BindableProperty.Create(nameof(DialogDescriptionTextColor), typeof(Color), typeof(HyperlinkThemeSettings), defaultValue: Color.FromArgb("#49454F"), BindingMode.OneWay);

        static readonly BindableProperty DialogCornerRadiusProperty =
            BindableProperty.Create(nameof(DialogCornerRadius), typeof(double), typeof(HyperlinkThemeSettings), defaultValue: 28d, BindingMode.OneWay);

        /// <summary>
        /// The dialog background default is an opaque colour from a six-digit hex string.
        /// </summary>
        static readonly BindableProperty DialogBackgroundColorProperty =
            BindableProperty.Create(nameof(DialogBackgroundColor), typeof(Color), typeof(HyperlinkThemeSettings), defaultValue: Color.FromArgb("#F3EDF7"), BindingMode.OneWay);

        static readonly BindableProperty DialogBorderColorProperty =
            BindableProperty.Create(nameof(DialogBorderColor), typeof(Color), typeof(HyperlinkThemeSettings), defaultValue: Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// The frame's border thickness defaults to 0, matching its transparent default border
        /// colour.
        /// </summary>
        static readonly BindableProperty DialogBorderThicknessProperty =
            BindableProperty.Create(nameof(DialogBorderThickness), typeof(double), typeof(HyperlinkThemeSettings), defaultValue: 0d, BindingMode.OneWay);
        /// <summary>
        /// The default is a single SolidColorBrush object created when the field is initialised.
        /// That same brush instance is the default for every dialog of this type. Color.FromRgba
        /// with a six-digit hex string has no alpha digits, so the colour is opaque.
        /// </summary>
        static readonly BindableProperty PasswordEntryContainerBackgroundProperty =
            BindableProperty.Create(nameof(PasswordEntryContainerBackground), typeof(Brush), typeof(PasswordDialogThemeSettings), defaultValue: new SolidColorBrush(Color.FromRgba("#EEE8F4")), BindingMode.OneWay);
        /// <summary>
        /// The error text defaults to 12, smaller than the 14 used for the description.
        /// </summary>
        static readonly BindableProperty PasswordEntryErrorTextFontSizeProperty =
            BindableProperty.Create(nameof(PasswordEntryErrorTextFontSize), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 12d, BindingMode.OneWay);
        /// <summary>
        /// The error text colour default is an opaque hex colour, linked to its own Normal key.
        /// </summary>
        static readonly BindableProperty PasswordEntryErrorTextColorProperty =
            BindableProperty.Create(nameof(PasswordEntryErrorTextColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromArgb("#B3261E"), BindingMode.OneWay);
        /// <summary>
        /// The outline default is 2 when focused against 1 when unfocused. Theme resources can
        /// replace both values separately.
        /// </summary>
        static readonly BindableProperty PasswordEntryFocusedStrokeThicknessProperty =
            BindableProperty.Create(nameof(PasswordEntryFocusedStrokeThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 2d, BindingMode.OneWay);
        static readonly BindableProperty PasswordEntryUnFocusedStrokeThicknessProperty =
            BindableProperty.Create(nameof(PasswordEntryUnFocusedStrokeThickness), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 1d, BindingMode.OneWay);
        static readonly BindableProperty PasswordEntryOutlineCornerRadiusProperty =
            BindableProperty.Create(nameof(PasswordEntryOutlineCornerRadius), typeof(double), typeof(PasswordDialogThemeSettings), defaultValue: 4d, BindingMode.OneWay);
        /// <summary>
        /// The stroke default is written as a hex string, while several button colours use integer
        /// channels. Both forms produce an opaque Color here because no alpha is given.
        /// </summary>
        static readonly BindableProperty PasswordEntryStrokeProperty =
            BindableProperty.Create(nameof(PasswordEntryStroke), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromArgb("#6750A4"), BindingMode.OneWay);
        /// <summary>
        /// The entry text colour default reuses the same hex value as the close icon and
        /// description defaults.
        /// </summary>
        static readonly BindableProperty PasswordEntryTextColorProperty =
            BindableProperty.Create(nameof(PasswordEntryTextColor), typeof(Color), typeof(PasswordDialogThemeSettings), defaultValue: Color.FromArgb("#49454F"), BindingMode.OneWay);

        #endregion

    }
}
