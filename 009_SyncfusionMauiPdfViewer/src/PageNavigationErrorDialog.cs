/*
 * Reports a page navigation error in a dialog with a title, a word-wrapped description and a
 * single localized Ok button that closes it. The constructor fixes the Dialog width at 312,
 * subscribes to the liquid glass flag, and then builds the body and footer.
 * OnLiquidGlassEffectChanged switches between ApplyStyleForButtons, which copies colors, borders,
 * sizes and corner radii from MessageDialogSettings, and ApplyLiquidGlassStyle, which uses
 * LiquidGlassConstants and literal values. Each path resets the first row height, the CloseButton
 * visibility and the stroke thickness that the other path changes. Once settings are assigned,
 * toggling the flag back and forth therefore restores each look in turn.
 */
using Microsoft.Maui.Controls.Shapes;
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The PageNavigationErrorDialog class extends the DialogBase class.
    /// It can be used to display extra information.
    /// </summary>
    internal sealed class PageNavigationErrorDialog : DialogBase
    {
        /// <summary>
        /// Gets a label for Display the description.
        /// </summary>
        private Label DescriptionLabel;

        /// <summary>
        /// Gets a button that can be used to close the <see cref="PageNavigationErrorDialog"/>.
        /// </summary>
        private MaterialButton? okButton;

        #region Internal Properties

        /// <summary>
        /// The glass path styles the dialog whether or not this is set, but ApplyStyleForButtons
        /// does nothing while it is null. Turning the effect off before settings are assigned
        /// therefore leaves the glass styling in place.
        /// </summary>
        internal MessageDialogThemeSettings? MessageDialogSettings { get; set; }

        #endregion

        /// <summary>
        /// Applies the style for dialog ok and close button.
        /// </summary>
        internal void ApplyStyleForButtons()
        {
            if (MessageDialogSettings != null)
            {
                if (this.Dialog != null)
                {
                    this.Dialog.BackgroundColor = MessageDialogSettings.DialogBackgroundColor;
                    // RowDefinitions must contain at least one entry. Auto lets the first row size
                    // to its content, replacing the fixed height of 32 that ApplyLiquidGlassStyle
                    // sets.
                    this.Dialog.RowDefinitions[0].Height = GridLength.Auto;
                }

                // CloseButton is the dialog's own close control and is distinct from okButton. It
                // receives the close-button settings and is made visible again, because
                // ApplyLiquidGlassStyle hides it.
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
                    iconButton.IsVisible = true;
                }

                // okButton gets the full Ok-button palette, including disabled colors, a corner
                // radius and a fixed width of 86. The ripple is turned off here and turned back on
                // in the glass path.
                if (okButton is MaterialTextButton materialTextButton)
                {
                    materialTextButton.NormalTextColor = MessageDialogSettings.OkButtonTextColor;
                    materialTextButton.HoverTextColor = MessageDialogSettings.OkButtonHoverTextColor;
                    materialTextButton.PressedTextColor = MessageDialogSettings.OkButtonPressedTextColor;
                    materialTextButton.DisabledTextColor = MessageDialogSettings.OkButtonDisabledTextColor;
                    materialTextButton.NormalBackgroundColor = MessageDialogSettings.OkButtonBackgroundColor;
                    materialTextButton.HoverBackgroundColor = MessageDialogSettings.OkButtonHoverBackgroundColor;
                    materialTextButton.PressedBackgroundColor = MessageDialogSettings.OkButtonPressedBackgroundColor;
                    materialTextButton.DisabledBackgroundColor = MessageDialogSettings.OkButtonDisabledBackgroundColor;
                    materialTextButton.NormalBorderColor = MessageDialogSettings.OkButtonBorderColor;
                    materialTextButton.HoverBorderColor = MessageDialogSettings.OkButtonHoverBorderColor;
                    materialTextButton.PressedBorderColor = MessageDialogSettings.OkButtonPressedBorderColor;
                    materialTextButton.DisabledBorderColor = MessageDialogSettings.OkButtonDisabledBorderColor;
                    materialTextButton.NormalBorderThickness = MessageDialogSettings.OkButtonBorderThickness;
                    materialTextButton.HoverBorderThickness = MessageDialogSettings.OkButtonHoverBorderThickness;
                    materialTextButton.PressedBorderThickness = MessageDialogSettings.OkButtonPressedBorderThickness;
                    materialTextButton.DisabledBorderThickness = MessageDialogSettings.OkButtonDisabledBorderThickness;
                    materialTextButton.NormalFontSize = MessageDialogSettings.OkButtonFontSize;
                    materialTextButton.NormalCornerRadius = MessageDialogSettings.OkButtonCornerRadius;
                    materialTextButton.WidthRequest = 86;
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

                // Only a RoundRectangle stroke shape receives DialogCornerRadius. The glass path
                // overwrites this radius with 34.
                if (this.BackgroundContent.StrokeShape is RoundRectangle round)
                {
                    round.CornerRadius = (Microsoft.Maui.CornerRadius)MessageDialogSettings.DialogCornerRadius;
                }
                // The outer fill uses DialogBorderColor, and the thickness restores the border
                // that the glass path sets to zero.
                this.BackgroundContent.BackgroundColor = MessageDialogSettings.DialogBorderColor;
                this.BackgroundContent.StrokeThickness = MessageDialogSettings.DialogBorderThickness;
            }
        }

        /// <summary>
        /// Applies the Liquid Glass effect styles
        /// </summary>
        internal void ApplyLiquidGlassStyle()
        {
            // There is no MessageDialogSettings check here, because every value comes from
            // LiquidGlassConstants or a literal.
            if (this.okButton is MaterialTextButton materialTextButton)
            {
                materialTextButton.NormalTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                materialTextButton.HoverTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                materialTextButton.PressedTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                materialTextButton.DisabledTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                materialTextButton.NormalBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonBackgroundColor;
                materialTextButton.HoverBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonHoverColor;
                materialTextButton.PressedBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonBackgroundColor;
                materialTextButton.DisabledBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonBackgroundColor;
                materialTextButton.NormalBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                materialTextButton.HoverBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                materialTextButton.PressedBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                materialTextButton.DisabledBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                materialTextButton.NormalBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                materialTextButton.HoverBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                materialTextButton.PressedBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                materialTextButton.DisabledBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                materialTextButton.NormalFontSize = LiquidGlassConstants.ButtonFontSize;
                materialTextButton.NormalCornerRadius = 24;
                // This second NormalFontSize assignment replaces ButtonFontSize from the line
                // above, so the glass Ok button text ends up at size 16.
                materialTextButton.NormalFontSize = 16;
                materialTextButton.IsEnableRippleEffect = true;
                materialTextButton.ButtonRippleBackground = LiquidGlassConstants.PrimaryFlatButtonPressedColor;
            }

            // Make dialog background transparent for blur effect
            if (this.Dialog != null)
            {
                this.Dialog.BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent;
                // A fixed height of 32 replaces the Auto height that ApplyStyleForButtons sets. At
                // least one row definition must exist.
                this.Dialog.RowDefinitions[0].Height = 32;
            }

            // Apply typography - title with emphasis font for prominence
            if (this.TitleLabel != null)
            {
                this.TitleLabel.FontSize = 16;
            }

            // Apply border radius for rounded corners
            if (this.BackgroundContent.StrokeShape is RoundRectangle round)
            {
                round.CornerRadius = (Microsoft.Maui.CornerRadius)34;
            }

            this.BackgroundContent.BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent;
            // A zero stroke removes the visible border in this look. ApplyStyleForButtons restores
            // DialogBorderThickness.
            this.BackgroundContent.StrokeThickness = 0;

            if (this.CloseButton != null)
            {
                // The Ok button is left as the way to close. The settings path makes CloseButton
                // visible again.
                this.CloseButton.IsVisible = false;
            }

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageNavigationErrorDialog"/> class.
        /// </summary>
        internal PageNavigationErrorDialog()
        {
            this.Title = "";

            if (this.Dialog != null)
            {
                // A width of 312 lines up with the description label's MaximumWidthRequest.
                this.Dialog.WidthRequest = 312;

                // Subscribe to IsLiquidGlassEffectEnabled property changes
                this.Dialog.IsLiquidGlassEffectEnabledChanged += this.OnLiquidGlassEffectChanged;
            }
            // CreateDescription must run before AddBody so a non-null label is passed.
            // CreateOptions assigns okButton, which both styling methods pattern-match on.
            this.CreateDescription();
            this.AddBody(this.DescriptionLabel);

            this.AddFooterOptions(this.CreateOptions(), new Microsoft.Maui.Thickness());
        }

        /// <summary>
        /// Called when the IsLiquidGlassEffectEnabled property changes
        /// </summary>
        private void OnLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (this.Dialog == null)
                return;

            // True applies the glass look. False restores the settings look, which also shows
            // CloseButton and sets the row height back to Auto.
            if (enabled)
            {
                ApplyLiquidGlassStyle();
            }
            else
            {
                ApplyStyleForButtons();
            }
        }

        #region Internal Methods

        /// <summary>
        /// Method to SetContent for the dialog box. 
        /// </summary>
        internal void SetContent(string title, string description)
        {
            // Title and description are replaced before each showing. The label guard is for
            // safety only, because the constructor always creates the label.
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
            // A maximum width of 312 with WordWrap lets long error text wrap onto more lines. With
            // auto scaling off, the font size from the settings is kept as assigned.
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
            // Despite its name, this handler is raised by okButton's Clicked event. The sender's
            // style is reset before the dialog closes.
            this.ResetButtonStyleOnClose(sender);
            this.Close();
        }

        /// <summary>
        /// Method used to create Options
        /// </summary>
        /// <returns>The <see cref="List<MaterialButton>"/>.</returns>
        private List<MaterialButton> CreateOptions()
        {
            // The text comes from the localized key "Ok". The null-forgiving operator only
            // silences the nullable warning.
            okButton = CreateTextButton(CalvaRoResources.GetLocalizedString("Ok")!);
            okButton.FontAutoScalingEnabled = false;
            // Spaces are stripped after joining the two strings. For example, a Name of "Page
            // Error" gives "PageErrorOkButton".
            var AtuomationId = (this.Name + "OkButton").Replace(" ", "");
            okButton.AutomationId = AtuomationId;
            // This handler is attached to Clicked, unlike MessageDialog, which closes on Released.
            okButton.Clicked += CloseButton_Clicked;

            // Create List of Options
            List<MaterialButton> Options = new List<MaterialButton>
            {
                okButton
            };
            return Options;
        }

        /// <summary>
        /// Method used to clear the Dialog contents.
        /// </summary>
        protected override sealed void OnClose()
        {
            // Clearing the title and description before the base close leaves a reused dialog
            // blank until SetContent runs again.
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
            // This method only sets the flag and does nothing when Dialog is null. The
            // constructor's subscription routes the change to OnLiquidGlassEffectChanged, which
            // does the restyling.
            if (this.Dialog != null)
            {
                this.Dialog.IsLiquidGlassEffectEnabled = isEnabled;
            }
        }
    }
}
