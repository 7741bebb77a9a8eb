/*
 * Builds a two-button confirmation dialog and opens a link only after the user agrees. The
 * constructor creates the wrapping description label, adds Cancel and Open to the footer and
 * subscribes to the glass-effect flag. Callers set Uri, call SetContent, assign HyperlinkSettings
 * and then call ApplyStyleForButtons, since theming does nothing while the settings are null.
 * Turning the glass effect on makes the backgrounds transparent and hides the close button.
 * Turning it off runs ApplyStyleForButtons again, which restores the colours and shows the close
 * button. OnClose clears the title and the description, so a reused dialog starts blank.
 */
using Microsoft.Maui.Controls.Shapes;
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Asks before a tapped link is opened: the title says what will happen, the description shows the
    /// address. Open launches the address in the browser and closes the dialog; Cancel only closes it.
    /// </summary>
    internal class HyperlinkDialog : DialogBase
    {
        /// <summary>
        /// Created in the constructor, so it is never null afterwards; SetContent fills it and
        /// OnClose empties it.
        /// </summary>
        private Label DescriptionLabel;

        /// <summary>
        /// Assigned by CreateOptions during construction; ApplyStyleForButtons still checks it for
        /// null.
        /// </summary>
        private MaterialButton? openButton;

        private MaterialButton? cancelButton;

        /// <summary>
        /// The address that Open launches.
        /// </summary>
        internal string? Uri { get; set; }

        /// <summary>
        /// While this is null, ApplyStyleForButtons does nothing.
        /// </summary>
        internal HyperlinkThemeSettings? HyperlinkSettings { get; set; } = null;

        internal HyperlinkDialog()
        {
            // Starts empty and stays empty until SetContent supplies the message.
            this.Title = "";
            // The 312 width cap together with WordWrap makes a long address wrap onto more lines
            // instead of widening the dialog.
            this.DescriptionLabel = new Label
            {
                MaximumWidthRequest = 312,
                LineHeight = 1.25,
                FontAutoScalingEnabled = false,
                LineBreakMode = LineBreakMode.WordWrap
            };
            this.AddBody(this.DescriptionLabel);
            // CreateOptions returns Cancel first and Open second, and the footer receives them in
            // that order with a zero-thickness margin.
            this.AddFooterOptions(this.CreateOptions(), new Microsoft.Maui.Thickness());
            if (this.Dialog != null)
            {
                // The subscription is made only when Dialog exists; without it, changing the glass
                // effect never restyles the dialog.
                this.Dialog.IsLiquidGlassEffectEnabledChanged += this.OnLiquidGlassEffectChanged;
            }
        }

        /// <summary>
        /// Applies the theme colours of <see cref="HyperlinkSettings"/> to the buttons, title, description and frame.
        /// </summary>
        internal void ApplyStyleForButtons()
        {
            var settings = this.HyperlinkSettings;
            // Without settings the buttons, title and frame keep whatever styling they already
            // have.
            if (settings == null)
            {
                return;
            }

            if (this.openButton != null)
            {
                this.openButton.NormalTextColor = settings.OpenButtonTextColor;
                this.openButton.HoverTextColor = settings.OpenButtonHoverTextColor;
                this.openButton.PressedTextColor = settings.OpenButtonPressedTextColor;
                this.openButton.DisabledTextColor = settings.OpenButtonDisabledTextColor;
                this.openButton.NormalBorderColor = settings.OpenButtonBorderColor;
                this.openButton.HoverBorderColor = settings.OpenButtonHoverBorderColor;
                this.openButton.PressedBorderColor = settings.OpenButtonPressedBorderColor;
                this.openButton.NormalBorderThickness = settings.OpenButtonBorderThickness;
                this.openButton.HoverBorderThickness = settings.OpenButtonHoverBorderThickness;
                this.openButton.PressedBorderThickness = settings.OpenButtonPressedBorderThickness;
                this.openButton.NormalBackgroundColor = settings.OpenButtonBackgroundColor;
                this.openButton.HoverBackgroundColor = settings.OpenButtonHoverBackgroundColor;
                this.openButton.PressedBackgroundColor = settings.OpenButtonPressedBackgroundColor;
                this.openButton.NormalFontSize = settings.OpenButtonFontSize;
                this.openButton.NormalCornerRadius = settings.OpenButtonCornerRadius;
                this.openButton.IsEnableRippleEffect = false;
            }

            if (this.cancelButton != null)
            {
                this.cancelButton.NormalTextColor = settings.CancelButtonTextColor;
                this.cancelButton.HoverTextColor = settings.CancelButtonHoverTextColor;
                this.cancelButton.PressedTextColor = settings.CancelButtonPressedTextColor;
                this.cancelButton.DisabledTextColor = settings.CancelButtonDisabledTextColor;
                this.cancelButton.NormalBorderColor = settings.CancelButtonBorderColor;
                this.cancelButton.HoverBorderColor = settings.CancelButtonHoverBorderColor;
                this.cancelButton.PressedBorderColor = settings.CancelButtonPressedBorderColor;
                this.cancelButton.NormalBorderThickness = settings.CancelButtonBorderThickness;
                this.cancelButton.HoverBorderThickness = settings.CancelButtonHoverBorderThickness;
                this.cancelButton.PressedBorderThickness = settings.CancelButtonPressedBorderThickness;
                this.cancelButton.NormalBackgroundColor = settings.CancelButtonBackgroundColor;
                this.cancelButton.HoverBackgroundColor = settings.CancelButtonHoverBackgroundColor;
                this.cancelButton.PressedBackgroundColor = settings.CancelButtonPressedBackgroundColor;
                this.cancelButton.NormalFontSize = settings.CancelButtonFontSize;
                this.cancelButton.NormalCornerRadius = settings.CancelButtonCornerRadius;
                this.cancelButton.IsEnableRippleEffect = false;
            }

            if (this.CloseButton != null)
            {
                this.CloseButton.NormalBackgroundColor = settings.CloseButtonBackgroundColor;
                this.CloseButton.HoverBackgroundColor = settings.CloseButtonHoverBackgroundColor;
                this.CloseButton.PressedBackgroundColor = settings.CloseButtonPressedBackgroundColor;
                this.CloseButton.NormalTextColor = settings.CloseButtonIconForegroundColor;
                this.CloseButton.HoverTextColor = settings.CloseButtonHoverIconForegroundColor;
                this.CloseButton.PressedTextColor = settings.CloseButtonPressedIconForegroundColor;
                this.CloseButton.NormalFontSize = settings.CloseButtonFontSize;
                // Shows the close button again, undoing the hiding done when the glass effect was
                // turned on.
                this.CloseButton.IsVisible = true;
            }

            if (this.TitleLabel != null)
            {
                this.TitleLabel.FontSize = settings.DialogTitleFontSize;
                this.TitleLabel.TextColor = settings.DialogTitleTextColor;
            }

            this.DescriptionLabel.FontSize = settings.DialogDescriptionFontSize;
            this.DescriptionLabel.TextColor = settings.DialogDescriptionTextColor;
            if (this.Dialog != null)
            {
                this.Dialog.BackgroundColor = settings.DialogBackgroundColor;
            }

            // The corner radius is applied only when the stroke shape is a RoundRectangle; any
            // other shape keeps its corners.
            if (this.BackgroundContent.StrokeShape is RoundRectangle round)
            {
                round.CornerRadius = (Microsoft.Maui.CornerRadius)settings.DialogCornerRadius;
            }

            // The outer content takes the border colour, while the inner Dialog takes
            // DialogBackgroundColor set above.
            this.BackgroundContent.BackgroundColor = settings.DialogBorderColor;
            this.BackgroundContent.StrokeThickness = settings.DialogBorderThickness;
        }

        /// <summary>
        /// Shows the message as the title and the address as the description.
        /// </summary>
        internal void SetContent(string title, string description)
        {
            this.Title = title;
            this.DescriptionLabel.Text = description;
            this.DescriptionLabel.SetAccessibility("", "");
        }

        /// <summary>
        /// Sets the liquid glass effect on the dialog; the dialog restyles when the flag changes.
        /// </summary>
        internal void SetLiquidGlassEffect(bool isEnabled)
        {
            if (this.Dialog != null)
            {
                this.Dialog.IsLiquidGlassEffectEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Clearing the title and description before the base close keeps the previous address from
        /// showing when the dialog is opened again.
        /// </summary>
        protected override void OnClose()
        {
            this.Title = "";
            this.DescriptionLabel.Text = "";
            base.OnClose();
        }

        private void OnLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            // Glass on: the dialog and its outer content become transparent and the close button
            // is hidden.
            if (enabled)
            {
                if (this.Dialog != null)
                {
                    this.Dialog.BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent;
                }

                if (this.CloseButton != null)
                {
                    this.CloseButton.IsVisible = false;
                }

                this.BackgroundContent.BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent;
            }
            else
            {
                // Glass off: theming is restored only if HyperlinkSettings is set; otherwise the
                // transparent backgrounds and the hidden close button remain.
                this.ApplyStyleForButtons();
            }
        }

        private List<MaterialButton> CreateOptions()
        {
            this.cancelButton = this.CreateTextButton(CalvaRoResources.GetLocalizedString("Cancel")!);
            this.cancelButton.FontAutoScalingEnabled = false;
            // The id joins Name with a suffix and strips spaces, so a Name of "Link Dialog" gives
            // "LinkDialogCancelButton".
            this.cancelButton.AutomationId = (this.Name + "CancelButton").Replace(" ", "");
            // The handler is attached to Released, so the action runs when the press ends.
            this.cancelButton.Released += this.CancelButton_Clicked;
            this.openButton = this.CreateTextButton(CalvaRoResources.GetLocalizedString("Open")!);
            this.openButton.FontAutoScalingEnabled = false;
            this.openButton.AutomationId = (this.Name + "OpenButton").Replace(" ", "");
            this.openButton.Released += this.OpenButton_Clicked;
            return new List<MaterialButton> { this.cancelButton, this.openButton };
        }

        private void CancelButton_Clicked(object? sender, EventArgs e)
        {
            // The button's pressed or hover look is reset before the dialog closes, so it does not
            // reappear on the next showing.
            this.ResetButtonStyleOnClose(sender!);
            this.Close();
        }

        private async void OpenButton_Clicked(object? sender, EventArgs e)
        {
            this.ResetButtonStyleOnClose(sender!);
            // The address is copied before Close, so the launch below uses the value that was set
            // when Open was pressed.
            string? address = this.Uri;
            this.Close();
            // Only a non-empty absolute address is launched; a relative value such as "page2"
            // fails TryCreate, and the dialog simply closes.
            if (!string.IsNullOrEmpty(address) && System.Uri.TryCreate(address, UriKind.Absolute, out var uri))
            {
                try
                {
                    // SystemPreferred lets the platform choose between an in-app browser and the
                    // system browser; any exception is swallowed below.
                    await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
                }
                catch (Exception)
                {
                    // No browser on this device: the link stays unopened.
                }
            }
        }
    }
}
