/*
 * Shows a confirmation dialog that warns the user before redactions are applied, built on
 * DialogBase. The constructor builds the description label and puts it in the body, adds Cancel
 * and OK footer buttons, and listens for liquid glass changes on Dialog. Two styling paths exist:
 * ApplyStyleForButtons takes its values from WarningSettings, and ApplyLiquidGlassStyle mostly
 * takes its values from LiquidGlassConstants. OnLiquidGlassEffectChanged switches between the two
 * paths, and both do nothing while WarningSettings is null. SetContent fills in the localized
 * text. OK raises RedactRequested and then closes the dialog, while Cancel closes it without
 * raising anything.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A modal warning with one body label and two footer buttons, whose only outward signal is the
    /// RedactRequested event.
    /// </summary>
    internal class RedactionApplyWarningDialog : DialogBase
    {
        #region Fields

        /// <summary>
        /// Created by CreateDescription in the constructor, so it is non-null from then on, but it
        /// has no text until SetContent runs.
        /// </summary>
        private Label? DescriptionLabel;
        /// <summary>
        /// Set by CreateOptions. The styling methods change it only when it is actually a
        /// MaterialTextButton; any other button type is left unstyled.
        /// </summary>
        private MaterialButton? okButton;
        private MaterialButton? cancelButton;
        #endregion

        #region Properties

        /// <summary>
        /// Gates all styling: while this is null, neither ApplyStyleForButtons nor
        /// ApplyLiquidGlassStyle changes anything, so it must be assigned before either method is
        /// called.
        /// </summary>
        internal RedactionApplyWarningThemeSettings? WarningSettings { get; set; }
        #endregion

        #region Events

        /// <summary>
        /// Raised only from the OK handler, before the dialog closes, so subscribers run while the
        /// dialog is still open. Cancel never raises it.
        /// </summary>
        internal event EventHandler? RedactRequested;
        #endregion

        #region Constructor

        /// <summary>
        /// CreateDescription must run before AddBody, because AddBody receives DescriptionLabel
        /// with the null-forgiving operator and would get null otherwise.
        /// </summary>
        internal RedactionApplyWarningDialog()
        {
            CreateDescription();
            AddBody(DescriptionLabel!);
            AddFooterOptions(CreateOptions());

            // The handler is attached only if Dialog already exists at this point; if Dialog is
            // null here, later liquid glass toggles will not restyle this dialog.
            if (Dialog != null)
                Dialog.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// This method applies the style for buttons in the redaction apply warning dialog.
        /// </summary>
        internal void ApplyStyleForButtons()
        {
            // A null WarningSettings makes the whole method a no-op, including the layout and
            // close-button changes below.
            if (WarningSettings != null)
            {
                // The OK button takes the settings' Open-button values for every state (normal,
                // hover, pressed, disabled).
                if (okButton is MaterialTextButton materialOkButton)
                {
                    materialOkButton.NormalTextColor = WarningSettings!.OpenButtonTextColor;
                    materialOkButton.HoverTextColor = WarningSettings.OpenButtonHoverTextColor;
                    materialOkButton.PressedTextColor = WarningSettings.OpenButtonPressedTextColor;
                    materialOkButton.DisabledTextColor = WarningSettings.OpenButtonDisabledTextColor;
                    materialOkButton.NormalBackgroundColor = WarningSettings.OpenButtonBackgroundColor;
                    materialOkButton.HoverBackgroundColor = WarningSettings.OpenButtonHoverBackgroundColor;
                    materialOkButton.PressedBackgroundColor = WarningSettings.OpenButtonPressedBackgroundColor;
                    materialOkButton.DisabledBackgroundColor = WarningSettings.OpenButtonDisabledBackgroundColor;
                    materialOkButton.NormalBorderColor = WarningSettings.OpenButtonBorderColor;
                    materialOkButton.HoverBorderColor = WarningSettings.OpenButtonHoverBorderColor;
                    materialOkButton.PressedBorderColor = WarningSettings.OpenButtonPressedBorderColor;
                    materialOkButton.DisabledBorderColor = WarningSettings.OpenButtonDisabledBorderColor;
                    materialOkButton.NormalBorderThickness = WarningSettings.OpenButtonBorderThickness;
                    materialOkButton.HoverBorderThickness = WarningSettings.OpenButtonHoverBorderThickness;
                    materialOkButton.PressedBorderThickness = WarningSettings.OpenButtonPressedBorderThickness;
                    materialOkButton.DisabledBorderThickness = WarningSettings.OpenButtonDisabledBorderThickness;
                    materialOkButton.NormalFontSize = WarningSettings.OpenButtonFontSize;
                    materialOkButton.NormalCornerRadius = WarningSettings.OpenButtonCornerRadius;
                    // The fixed width of 91 and the disabled ripple reverse the 125 width and the
                    // enabled ripple that ApplyLiquidGlassStyle sets, so switching back out of
                    // liquid glass restores them.
                    materialOkButton.WidthRequest = 91;
                    materialOkButton.IsEnableRippleEffect = false;
                }

                // The Cancel button gets the same set of properties as OK, taken from the
                // Cancel-button values.
                if (cancelButton is MaterialTextButton materialCancelButton)
                {
                    materialCancelButton.NormalTextColor = WarningSettings!.CancelButtonTextColor;
                    materialCancelButton.HoverTextColor = WarningSettings.CancelButtonHoverTextColor;
                    materialCancelButton.PressedTextColor = WarningSettings.CancelButtonPressedTextColor;
                    materialCancelButton.DisabledTextColor = WarningSettings.CancelButtonDisabledTextColor;
                    materialCancelButton.NormalBackgroundColor = WarningSettings.CancelButtonBackgroundColor;
                    materialCancelButton.HoverBackgroundColor = WarningSettings.CancelButtonHoverBackgroundColor;
                    materialCancelButton.PressedBackgroundColor = WarningSettings.CancelButtonPressedBackgroundColor;
                    materialCancelButton.DisabledBackgroundColor = WarningSettings.CancelButtonDisabledBackgroundColor;
                    materialCancelButton.NormalBorderColor = WarningSettings.CancelButtonBorderColor;
                    materialCancelButton.HoverBorderColor = WarningSettings.CancelButtonHoverBorderColor;
                    materialCancelButton.PressedBorderColor = WarningSettings.CancelButtonPressedBorderColor;
                    materialCancelButton.DisabledBorderColor = WarningSettings.CancelButtonDisabledBorderColor;
                    materialCancelButton.NormalBorderThickness = WarningSettings.CancelButtonBorderThickness;
                    materialCancelButton.HoverBorderThickness = WarningSettings.CancelButtonHoverBorderThickness;
                    materialCancelButton.PressedBorderThickness = WarningSettings.CancelButtonPressedBorderThickness;
                    materialCancelButton.DisabledBorderThickness = WarningSettings.CancelButtonDisabledBorderThickness;
                    materialCancelButton.NormalFontSize = WarningSettings.CancelButtonFontSize;
                    materialCancelButton.NormalCornerRadius = WarningSettings.CancelButtonCornerRadius;
                    materialCancelButton.WidthRequest = 91;
                    materialCancelButton.IsEnableRippleEffect = false;
                }

                // Besides restyling it, this block sets the close button visible again, which
                // undoes the hiding done in ApplyLiquidGlassStyle.
                if (CloseButton != null)
                {
                    CloseButton!.NormalBackgroundColor = WarningSettings!.CloseButtonBackgroundColor;
                    CloseButton.HoverBackgroundColor = WarningSettings.CloseButtonHoverBackgroundColor;
                    CloseButton.PressedBackgroundColor = WarningSettings.CloseButtonPressedBackgroundColor;

                    CloseButton.NormalBorderColor = WarningSettings.CloseButtonIconBorderColor;
                    CloseButton.HoverBorderColor = WarningSettings.CloseButtonHoverIconBorderColor;
                    CloseButton.PressedBorderColor = WarningSettings.CloseButtonPressedIconBorderColor;

                    CloseButton.NormalBorderThickness = WarningSettings.CloseButtonIconBorderThickness;
                    CloseButton.HoverBorderThickness = WarningSettings.CloseButtonHoverIconBorderThickness;
                    CloseButton.PressedBorderThickness = WarningSettings.CloseButtonPressedIconBorderThickness;

                    CloseButton.NormalTextColor = WarningSettings.CloseButtonIconForegroundColor;
                    CloseButton.HoverTextColor = WarningSettings.CloseButtonHoverIconForegroundColor;
                    CloseButton.PressedTextColor = WarningSettings.CloseButtonPressedIconForegroundColor;

                    CloseButton.NormalFontSize = WarningSettings.CloseButtonFontSize;
                    CloseButton.IsVisible = true;
                }

                if (CloseButton != null)
                {
                    // The accessible name is set only while WarningSettings is non-null, because
                    // this check sits inside the outer guard.
                    CloseButton.SetAccessibility("Close warning dialog");
                }

                if (TitleLabel != null)
                {
                    TitleLabel.FontSize = WarningSettings!.DialogTitleFontSize;
                    TitleLabel.TextColor = WarningSettings.DialogTitleTextColor;
                    // The title is given a fixed width of 200 whatever its text length.
                    TitleLabel.WidthRequest = 200;
                }

                if (DescriptionLabel != null)
                {
                    DescriptionLabel.FontSize = WarningSettings!.DialogDescriptionFontSize;
                    DescriptionLabel.TextColor = WarningSettings.DialogDescriptionTextColor;
                    // Called with no argument here, unlike the buttons, which pass an explicit
                    // accessible name.
                    DescriptionLabel.SetAccessibility();
                }

                // stackLayout comes from the base class and holds the footer buttons; the standard
                // look uses spacing 8 and aligns right, while liquid glass uses 16 and centers.
                if (stackLayout != null)
                {
                    stackLayout.Spacing = 8;
                    stackLayout.HorizontalOptions = LayoutOptions.End;
                }

                if (Dialog != null)
                {
                    Dialog.BackgroundColor = WarningSettings!.DialogBackgroundColor;
                }

                // The corner radius changes only when the stroke shape is a RoundRectangle; any
                // other shape keeps its own geometry.
                if (BackgroundContent.StrokeShape is RoundRectangle backgroundContentStrokeShape)
                {
                    backgroundContentStrokeShape.CornerRadius = WarningSettings!.DialogCornerRadius;
                }

                // BackgroundContent is used without a null check, so it must exist whenever
                // WarningSettings is set. Its fill takes the border color, with the inner Dialog
                // painted over it.
                BackgroundContent.BackgroundColor = WarningSettings!.DialogBorderColor;
                BackgroundContent.StrokeThickness = WarningSettings.DialogBorderThickness;
            }
        }

        /// <summary>
        /// This method applies the style for liquid glass effect in the redaction apply warning dialog.
        /// </summary>
        internal void ApplyLiquidGlassStyle()
        {
            // Apply button styles for liquid glass flat button template
            if (WarningSettings != null)
            {
                // The text color is the same in every state. Pressed keeps the normal background,
                // and the press is shown instead by the ripple, which is enabled below with
                // PrimaryButtonPressedColor.
                if (okButton is MaterialTextButton materialTextOkButton)
                {
                    materialTextOkButton.NormalTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                    materialTextOkButton.HoverTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                    materialTextOkButton.PressedTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                    materialTextOkButton.DisabledTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                    materialTextOkButton.NormalBackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                    materialTextOkButton.HoverBackgroundColor = LiquidGlassConstants.PrimaryButtonHoverColor;
                    materialTextOkButton.PressedBackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                    materialTextOkButton.DisabledBackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                    materialTextOkButton.NormalBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                    materialTextOkButton.HoverBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                    materialTextOkButton.PressedBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                    materialTextOkButton.DisabledBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                    materialTextOkButton.NormalBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                    materialTextOkButton.HoverBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                    materialTextOkButton.PressedBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                    materialTextOkButton.DisabledBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                    // The fixed corner radius 20 with a height of 40 (half of it) gives a pill
                    // shape; the widths here replace the standard 91.
                    materialTextOkButton.NormalCornerRadius = 20;
                    materialTextOkButton.NormalFontSize = LiquidGlassConstants.ButtonFontSize;
                    materialTextOkButton.WidthRequest = 125;
                    materialTextOkButton.HeightRequest = 40;
                    materialTextOkButton.IsEnableRippleEffect = true;
                    materialTextOkButton.ButtonRippleBackground = LiquidGlassConstants.PrimaryButtonPressedColor;
                }

                if (stackLayout != null)
                {
                    // Wider spacing and centered alignment match the larger liquid glass buttons.
                    stackLayout.Spacing = 16;
                    stackLayout.HorizontalOptions = LayoutOptions.Center;
                }

                // The Cancel button uses the secondary flat template, which, unlike the primary
                // one, has its own disabled background color.
                if (cancelButton is MaterialTextButton materialTextCancelButton)
                {
                    materialTextCancelButton.NormalCornerRadius = WarningSettings!.CancelButtonCornerRadius;
                    // Apply button styles for liquid glass secondary flat button template
                    materialTextCancelButton.NormalTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;
                    materialTextCancelButton.HoverTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;
                    materialTextCancelButton.PressedTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;
                    materialTextCancelButton.DisabledTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;
                    materialTextCancelButton.NormalBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonBackgroundColor;
                    materialTextCancelButton.HoverBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonHoverColor;
                    materialTextCancelButton.PressedBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonBackgroundColor;
                    materialTextCancelButton.DisabledBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonDisabledColor;
                    materialTextCancelButton.NormalBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                    materialTextCancelButton.HoverBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                    materialTextCancelButton.PressedBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                    materialTextCancelButton.DisabledBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                    materialTextCancelButton.NormalBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                    materialTextCancelButton.HoverBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                    materialTextCancelButton.PressedBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                    materialTextCancelButton.DisabledBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                    materialTextCancelButton.NormalFontSize = LiquidGlassConstants.ButtonFontSize;
                    materialTextCancelButton.NormalCornerRadius = 20;
                    // A width of 124.5, against 125 for OK, sets the exact footer width for the
                    // two buttons.
                    materialTextCancelButton.WidthRequest = 124.5;
                    materialTextCancelButton.HeightRequest = 40;
                    materialTextCancelButton.IsEnableRippleEffect = true;
                    materialTextCancelButton.ButtonRippleBackground = LiquidGlassConstants.SecondaryFlatButtonPressedColor;
                }

                // Hide the close button for liquid glass effect
                if (CloseButton != null)
                {
                    // Hidden in liquid glass mode, so the user can dismiss the dialog only with
                    // Cancel or OK; ApplyStyleForButtons makes it visible again.
                    CloseButton!.IsVisible = false;
                }

                if (Dialog != null)
                {
                    // Both the Dialog and BackgroundContent become transparent so that the glass
                    // effect shows through.
                    Dialog!.BackgroundColor = Colors.Transparent;
                }

                if (BackgroundContent.StrokeShape is RoundRectangle backgroundContentStrokeShape)
                {
                    backgroundContentStrokeShape.CornerRadius = LiquidGlassConstants.DialogCornerRadius;
                }

                // StrokeThickness is not touched here, so it keeps the last value
                // ApplyStyleForButtons set.
                BackgroundContent.BackgroundColor = Colors.Transparent;
            }
        }

        /// <summary>
        /// Maps the boolean from Dialog's change event to a styling path: true gives the liquid
        /// glass look, and false gives the look from WarningSettings.
        /// </summary>
        private void OnLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (enabled)
                ApplyLiquidGlassStyle();
            else
                ApplyStyleForButtons();
        }

        /// <summary>
        /// This method sets the content for the redaction apply warning dialog.
        /// </summary>
        internal void SetContent()
        {
            // GetLocalizedString can return null, so an English fallback keeps the title from
            // being empty.
            Title = CalvaRoResources.GetLocalizedString("Warning") ?? "Warning";
            // The constructor sets no text; this method must be called, after construction, before
            // the dialog shows its message.
            if (DescriptionLabel != null)
            {
                // The fallback text has two paragraphs joined by a blank line; the label's
                // WordWrap and its width limits handle line breaks within them.
                DescriptionLabel.Text = CalvaRoResources.GetLocalizedString("ApplyRedactionsConfirmation") ?? "You are about to permanently remove all content that has been marked for redaction. Once the document is saved, this operation cannot be undone.\n\nAre you sure you want to continue?";
            }
        }

        /// <summary>
        /// This method creates the description for the redaction apply warning dialog.
        /// </summary>
        private void CreateDescription()
        {
            // The label stays between 240 and 312 wide and wraps by word. Its 14-point size and
            // gray color are the defaults until ApplyStyleForButtons overrides them from
            // WarningSettings, and auto scaling stays off so the layout is the same whatever the
            // system font size.
            DescriptionLabel = new Label()
            {
                MinimumWidthRequest = 240,
                MaximumWidthRequest = 312,
                LineHeight = 1.25,
                FontSize = 14,
                FontAutoScalingEnabled = false,
                TextColor = Color.FromRgba("#49454F"),
                LineBreakMode = LineBreakMode.WordWrap,
            };
        }

        /// <summary>
        /// This method creates the footer options for the redaction apply warning dialog.
        /// </summary>
        /// <returns> The created options for redaction apply warning dialog.</returns>
        private List<MaterialButton> CreateOptions()
        {
            // Cancel is created and added first, so the returned list holds Cancel then OK.
            cancelButton = CreateTextButton(CalvaRoResources.GetLocalizedString("Cancel") ?? "Cancel");
            cancelButton.SetAccessibility("Cancel");
            cancelButton.LineBreakMode = LineBreakMode.TailTruncation;
            cancelButton.FontAutoScalingEnabled = false;
            // For example, if Name were "Warning Dialog", this would give
            // "WarningDialogCancelButton".
            var cancelLayoutId = CreateAutomationId("CancelButton");
            cancelButton.AutomationId = cancelLayoutId;
            // Both handlers are attached to Released rather than a click event, so they fire when
            // the press ends.
            cancelButton.Released += CancelButton_Clicked;

            // The localization key "Ok" falls back to "OK", and the accessible name "Apply
            // redactions" tells screen-reader users what confirming does.
            okButton = CreateTextButton(CalvaRoResources.GetLocalizedString("Ok") ?? "OK");
            okButton.SetAccessibility("Apply redactions");
            okButton.LineBreakMode = LineBreakMode.TailTruncation;
            okButton.FontAutoScalingEnabled = false;
            var okLayoutId = CreateAutomationId("OKButton");
            okButton.AutomationId = okLayoutId;
            okButton.Released += OkButton_Clicked;

            var accept = new List<MaterialButton>();
            accept.Add(cancelButton);
            accept.Add(okButton);
            return accept;
        }

        /// <summary>
        /// This method will be triggered when the user clicks OK in the redaction apply warning dialog.
        /// </summary>
        private void OkButton_Clicked(object? sender, EventArgs e)
        {
            // The event fires first so that listeners can mark redactions for applying before any
            // announcement or close. The announcement says the changes take effect after save.
            RedactRequested?.Invoke(this, EventArgs.Empty);
            SemanticScreenReader.Announce("Redactions will be applied after save.");
            // The clicked button (sender) goes to the base class so that its visual state can be
            // reset before the dialog closes.
            ResetButtonStyleOnClose(sender);
            this.Close();
        }

        /// <summary>
        /// This method closes the redaction apply warning dialog when the user cancels.
        /// </summary>
        private void CancelButton_Clicked(object? sender, EventArgs e)
        {
            // Cancel only announces and closes; RedactRequested is not raised, so nothing is
            // applied.
            SemanticScreenReader.Announce("Cancelled. No changes were applied.");
            ResetButtonStyleOnClose(sender);
            this.Close();
        }

        /// <summary>
        /// This method creates the automation ID for the redaction apply warning dialog.
        /// </summary>
        /// <param name="buttonName">Name of the button.</param>
        /// <returns>The automation ID for the redaction apply warning dialog. </returns>
        private string CreateAutomationId(string buttonName)
        {
            // Only space characters are removed. For example, Name "Redact Warning" plus
            // "OKButton" gives "RedactWarningOKButton".
            return (Name + buttonName).Replace(" ", "");
        }

        /// <summary>
        /// Closing needs no extra work here; the override is empty, and sealed so no subclass can
        /// add close-time behavior.
        /// </summary>
        protected sealed override void OnClose()
        {
            // This method is sealed to prevent further overrides
        }

        /// <summary>
        /// Enables or disables the liquid glass effect on the warning dialog.
        /// </summary>
        /// <param name="enable">A value indicating whether the liquid glass effect should be enabled.</param>
        internal void SetLiquidGlassEffect(bool enable)
        {
            // Only sets the flag on Dialog, and does nothing when Dialog is null; restyling
            // depends on Dialog reporting the change to the handler attached in the constructor.
            if (Dialog != null)
            {
                Dialog.IsLiquidGlassEffectEnabled = enable;
            }
        }
        #endregion
    }
}
