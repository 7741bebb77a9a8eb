/*
 * Displays a message in a dialog with a title, a word-wrapped description and one localized Close
 * button in the footer. The constructor builds these once, and SetContent refills them for each
 * message. Two styling paths write the same controls: ApplyStyleForButtons copies colors, borders
 * and font sizes from MessageDialogSettings, while ApplyLiquidGlassStyle uses
 * LiquidGlassConstants, transparent backgrounds and a hidden CloseButton.
 * OnLiquidGlassEffectChanged picks one of them whenever the Dialog's liquid glass flag changes,
 * and SetLiquidGlassEffect sets that flag. Releasing the footer button resets its style and closes
 * the dialog, and OnClose empties the title and description so a reused instance keeps no old
 * text.
 */
using Microsoft.Maui.Controls.Shapes;
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The MessageDialog class extends the DialogBase class.
    /// It can be used to display extra information.
    /// </summary>
    internal class MessageDialog : DialogBase
    {
        /// <summary>
        /// Gets a label for Display the description.
        /// </summary>
        private Label DescriptionLabel;

        /// <summary>
        /// Gets or sets a button that can be used to close the <see cref="MessageDialog"/>.
        /// </summary>
        private MaterialButton? closeButton;

        #region Internal Properties

        /// <summary>
        /// Starts as null. While it is null, both ApplyStyleForButtons and ApplyLiquidGlassStyle
        /// return without touching any control, so the dialog keeps the look the constructor gave
        /// it.
        /// </summary>
        internal MessageDialogThemeSettings? MessageDialogSettings { get; set; } = null;

        #endregion

        /// <summary>
        /// Called when styles needs to apply after opening
        /// </summary>
        internal void ApplyStyleForButtons()
        {
            if (MessageDialogSettings != null)
            {
                // CloseButton is the dialog's own close control and is separate from the footer
                // button held in closeButton. Both receive the same close-button colors, borders,
                // text colors and font size from the settings.
                var iconButton = CloseButton;
                if (iconButton != null)
                {
                    iconButton.NormalBackgroundColor = MessageDialogSettings.CloseButtonBackgroundColor;
                    iconButton.HoverBackgroundColor = MessageDialogSettings.CloseButtonHoverBackgroundColor;
                    iconButton.PressedBackgroundColor = MessageDialogSettings.CloseButtonPressedBackgroundColor;
                    iconButton.NormalBorderColor = MessageDialogSettings.CloseButtonIconBorderColor;
                    iconButton.HoverBorderColor = MessageDialogSettings.CloseButtonHoverIconBorderColor;
                    iconButton.PressedBorderColor = MessageDialogSettings.CloseButtonPressedIconBorderColor;
                    iconButton.NormalBorderThickness = MessageDialogSettings.CloseButtonIconBorderThickness;
                    iconButton.HoverBorderThickness = MessageDialogSettings.CloseButtonHoverIconBorderThickness;
                    iconButton.PressedBorderThickness = MessageDialogSettings.CloseButtonPressedIconBorderThickness;
                    iconButton.NormalTextColor = MessageDialogSettings.CloseButtonIconForegroundColor;
                    iconButton.HoverTextColor = MessageDialogSettings.CloseButtonHoverIconForegroundColor;
                    iconButton.PressedTextColor = MessageDialogSettings.CloseButtonPressedIconForegroundColor;
                    iconButton.NormalFontSize = MessageDialogSettings.CloseButtonFontSize;
                }

                // The pattern match skips a null field and anything that is not a
                // MaterialTextButton. The ripple is switched off here and switched back on in
                // ApplyLiquidGlassStyle, so changing themes toggles it.
                if (closeButton is MaterialTextButton materialTextButton)
                {
                    materialTextButton.NormalBackgroundColor = MessageDialogSettings.CloseButtonBackgroundColor;
                    materialTextButton.HoverBackgroundColor = MessageDialogSettings.CloseButtonHoverBackgroundColor;
                    materialTextButton.PressedBackgroundColor = MessageDialogSettings.CloseButtonPressedBackgroundColor;
                    materialTextButton.NormalBorderColor = MessageDialogSettings.CloseButtonIconBorderColor;
                    materialTextButton.HoverBorderColor = MessageDialogSettings.CloseButtonHoverIconBorderColor;
                    materialTextButton.PressedBorderColor = MessageDialogSettings.CloseButtonPressedIconBorderColor;
                    materialTextButton.NormalBorderThickness = MessageDialogSettings.CloseButtonIconBorderThickness;
                    materialTextButton.HoverBorderThickness = MessageDialogSettings.CloseButtonHoverIconBorderThickness;
                    materialTextButton.PressedBorderThickness = MessageDialogSettings.CloseButtonPressedIconBorderThickness;
                    materialTextButton.NormalTextColor = MessageDialogSettings.CloseButtonIconForegroundColor;
                    materialTextButton.HoverTextColor = MessageDialogSettings.CloseButtonHoverIconForegroundColor;
                    materialTextButton.PressedTextColor = MessageDialogSettings.CloseButtonPressedIconForegroundColor;
                    materialTextButton.NormalFontSize = MessageDialogSettings.CloseButtonFontSize;
                    materialTextButton.IsEnableRippleEffect = false;
                }

                if (this.TitleLabel != null)
                {
                    this.TitleLabel.FontSize = MessageDialogSettings.DialogTitleFontSize;
                    this.TitleLabel.TextColor = MessageDialogSettings.DialogTitleTextColor;
                }

                if (this.DescriptionLabel != null)
                {
                    this.DescriptionLabel.FontSize = MessageDialogSettings.DialogDescriptionFontSize;
                    this.DescriptionLabel.TextColor = MessageDialogSettings.DialogDescriptionTextColor;
                }

                if (this.Dialog != null)
                {
                    this.Dialog.BackgroundColor = MessageDialogSettings.DialogBackgroundColor;
                }

                // Only a RoundRectangle stroke shape gets the corner radius. With any other
                // StrokeShape the corners stay as they are, but the fill color and stroke
                // thickness below are still applied.
                if (this.BackgroundContent.StrokeShape is RoundRectangle round)
                {
                    round.CornerRadius = (Microsoft.Maui.CornerRadius)MessageDialogSettings.DialogCornerRadius;
                }
                // The outer BackgroundContent is filled with DialogBorderColor, while the inner
                // Dialog uses DialogBackgroundColor.
                this.BackgroundContent.BackgroundColor = MessageDialogSettings.DialogBorderColor;
                this.BackgroundContent.StrokeThickness = MessageDialogSettings.DialogBorderThickness;
            }
        }

        /// <summary>
        /// Applies the Liquid Glass effect styles
        /// </summary>
        internal void ApplyLiquidGlassStyle()
        {
            // Nothing inside this block reads MessageDialogSettings, yet the whole method is
            // skipped while it is null. The liquid glass look therefore appears only after
            // settings have been assigned.
            if (MessageDialogSettings != null)
            {
                if (this.closeButton is MaterialTextButton materialTextButton)
                {
                    materialTextButton.NormalBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonBackgroundColor;
                    materialTextButton.HoverBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonHoverColor;
                    materialTextButton.PressedBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonBackgroundColor;
                    materialTextButton.NormalBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                    materialTextButton.HoverBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                    materialTextButton.PressedBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                    materialTextButton.NormalBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                    materialTextButton.HoverBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                    materialTextButton.PressedBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                    materialTextButton.NormalTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;
                    materialTextButton.HoverTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;
                    materialTextButton.PressedTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;
                    materialTextButton.NormalFontSize = LiquidGlassConstants.ButtonFontSize;
                    // The footer button gets a fixed width of 98 in this look.
                    // ApplyStyleForButtons does not assign WidthRequest.
                    materialTextButton.WidthRequest = 98;
                    materialTextButton.IsEnableRippleEffect = true;
                    materialTextButton.ButtonRippleBackground = LiquidGlassConstants.SecondaryFlatButtonPressedColor;
                }

                // Make dialog background transparent for blur effect
                if (this.Dialog != null)
                {
                    this.Dialog.BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent;
                }

                // Apply border radius for rounded corners
                if (this.BackgroundContent.StrokeShape is RoundRectangle round)
                {
                    // Converting 34 gives a radius of 34 on all four corners, which replaces
                    // DialogCornerRadius from the settings.
                    round.CornerRadius = (Microsoft.Maui.CornerRadius)34;
                }

                // Apply typography - title with emphasis font for prominence
                if (this.TitleLabel != null)
                {
                    this.TitleLabel.FontSize = 16;
                }

                if (this.CloseButton != null)
                {
                    // CloseButton is hidden in this look, so the footer button is left as the way
                    // to close. OnLiquidGlassEffectChanged shows it again when the effect is
                    // turned off, because ApplyStyleForButtons does not change IsVisible.
                    this.CloseButton.IsVisible = false;
                }

                // No backdrop tint to preserve blur + Vibrancy
                this.BackgroundContent.BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDialog"/> class.
        /// </summary>
        internal MessageDialog()
        {
            // The order of these steps matters. CreateDescription must run before AddBody, or a
            // null label would be passed. CreateOptions assigns closeButton as a side effect, and
            // both styling methods read that field later.
            this.Title = "";
            this.CreateDescription();
            this.AddBody(this.DescriptionLabel);
            this.AddFooterOptions(this.CreateOptions(), new Microsoft.Maui.Thickness());

            // Subscribe to IsLiquidGlassEffectEnabled property changes
            if (this.Dialog != null)
            {
                // The handler is attached only when Dialog exists. Without a Dialog, the liquid
                // glass flag never restyles this instance.
                this.Dialog.IsLiquidGlassEffectEnabledChanged += this.OnLiquidGlassEffectChanged;
            }
        }

        /// <summary>
        /// Called when the IsLiquidGlassEffectEnabled property changes
        /// </summary>
        private void OnLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (this.Dialog == null)
                return;

            // True selects the constant-based glass look. False reapplies the settings look, which
            // does nothing while MessageDialogSettings is null.
            if (enabled)
            {
                ApplyLiquidGlassStyle();
            }
            else
            {
                ApplyStyleForButtons();
                if (this.CloseButton != null)
                {
                    this.CloseButton.IsVisible = true;
                }
            }
        }

        #region Internal Methods

        /// <summary>
        /// Method to SetContent for the dialog box. 
        /// </summary>
        internal void SetContent(string title, string description)
        {
            // Title and description can be replaced before each showing. The null check guards
            // only the label, which CreateDescription always assigns in the constructor.
            this.Title = title;
            if (this.DescriptionLabel != null)
            {
                DescriptionLabel.Text = description;
                DescriptionLabel.SetAccessibility("", "");
            }
        }

        #endregion Internal Methods

        /// <summary>
        /// Method used to Create the description.
        /// </summary>
        private void CreateDescription()
        {
            // A maximum width of 312 with WordWrap makes long messages grow taller instead of
            // wider. LineHeight is a 1.25 multiplier. With auto scaling off, the font size set by
            // ApplyStyleForButtons is not scaled by the system font setting.
            DescriptionLabel = new Label
            {
                MaximumWidthRequest = 312,
                LineHeight = 1.25,
                FontAutoScalingEnabled = false,
                LineBreakMode = LineBreakMode.WordWrap
            };
        }

        /// <summary>
        /// Called when close button released
        /// </summary>
        private void CloseButton_Clicked(object? sender, EventArgs e)
        {
            // The sender is the footer button that raised Released. Its style is reset before the
            // dialog is closed.
            this.ResetButtonStyleOnClose(sender);
            this.Close();
        }

        /// <summary>
        /// Method used to create Options
        /// </summary>
        /// <returns>The <see cref="List<MaterialButton>"/>.</returns>
        private List<MaterialButton> CreateOptions()
        {
            // The text comes from the localized resource key "Close". The null-forgiving operator
            // only silences the nullable warning and passes a null lookup result on unchanged.
            closeButton = CreateTextButton(CalvaRoResources.GetLocalizedString("Close")!);
            closeButton.FontAutoScalingEnabled = false;
            // Spaces are stripped after joining the two strings. For example, a Name of "Message
            // Box" gives the AutomationId "MessageBoxCloseButton".
            var AtuomationId = (this.Name + "CloseButton").Replace(" ", "");
            closeButton.AutomationId = AtuomationId;
            // Closing is wired to Released here, whereas PageNavigationErrorDialog wires its
            // footer button to Clicked.
            closeButton.Released += CloseButton_Clicked;

            // Create List of Options
            List<MaterialButton> Options = new List<MaterialButton>
            {
                closeButton
            };
            return Options;
        }

        /// <summary>
        /// Method used to clear the Dialog contents.
        /// </summary>
        protected sealed override void OnClose()
        {
            // Clearing on close means a reused dialog shows no previous title or message until
            // SetContent runs again. Because the override is sealed, derived classes cannot
            // replace this cleanup.
            this.Title = "";
            if (this.DescriptionLabel != null)
            {
                this.DescriptionLabel.Text = "";
            }
            base.OnClose();
        }

        /// <summary>
        /// Sets the liquid glass effect enabled state on the dialog
        /// </summary>
        /// <param name="isEnabled">Whether liquid glass effect is enabled.</param>
        internal void SetLiquidGlassEffect(bool isEnabled)
        {
            // This method only sets the flag, and it does nothing when Dialog is null. Restyling
            // is left to OnLiquidGlassEffectChanged through the constructor's subscription to the
            // change event.
            if (this.Dialog != null)
            {
                this.Dialog.IsLiquidGlassEffectEnabled = isEnabled;
            }
        }
    }
}
