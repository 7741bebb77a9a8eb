/*
 * Shows a password prompt for the PDF viewer on top of DialogBase. The constructor builds a body,
 * made of a description label and a password input with its own visual states, and a footer with
 * Cancel and OK. It then records the button heights and footer alignment so the themed style can
 * restore them later. Each keystroke copies the text into Password, clears any error, and
 * re-checks OKCommand, which is enabled only for non-empty text. OK or the entry's Completed event
 * raises PasswordSubmitted, and NotifyInvalidPassword reports a rejected password. Styling
 * switches between settings-driven and Liquid Glass looks whenever the inner dialog's Liquid Glass
 * flag changes.
 */
using Microsoft.Maui;
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Password dialog built from DialogBase; it does not check the password itself and only
    /// reports submission through PasswordSubmitted.
    /// </summary>
    internal class PasswordDialog : DialogBase
    {
        #region Fields

        /// <summary>
        /// Defines the label for the descrption of the dialog.
        /// </summary>
        private Label description;

        /// <summary>
        /// Defines the password that used to perform the action.
        /// </summary>
        private string m_password;

        /// <summary>
        /// Defines the button to display the OK option.
        /// </summary>
        private MaterialButton okButton;

        /// <summary>
        /// Defines the button to display the cancel option.
        /// </summary>
        private MaterialButton cancelButton;

        /// <summary>
        /// Defines the text to display the password error.
        /// </summary>
        private string passwordErrorText;

        /// <summary>
        /// Defines the PasswordBox for the dialog.
        /// </summary>
        private CustomizedEntry PasswordEntry;

        /// <summary>
        /// Defines the TextInput for password entry.
        /// </summary>
        private SfTextInputLayout PasswordBox;

        /// <summary>
        /// Defines the command that executes when the OK button is clicked, handling PasswordSubmit operation.
        /// </summary>
        internal Microsoft.Maui.Controls.Command OKCommand;

        /// <summary>
        /// Holds the layout values the buttons and footer had when the dialog was built.
        /// </summary>
        private double okButtonHeight;

        /// <summary>
        /// Captured in the constructor after CreateOptions. ApplyStyleForButtons writes these
        /// heights back after ApplyLiquidGlassStyle has forced both buttons to 40.
        /// </summary>
        private double cancelButtonHeight;

        /// <summary>
        /// The footer alignment as first built; ApplyStyleForButtons restores it after
        /// ApplyLiquidGlassStyle set it to Center.
        /// </summary>
        private LayoutOptions stackLayoutHorizontalOptions;

        #endregion

        #region Events

        /// <summary>
        /// Event is raised when the password has been submitted
        /// </summary>
        internal event EventHandler<EventArgs>? PasswordSubmitted;

        #endregion

        #region Properties
        /// <summary>
        /// Gets the value to set the value of password that used to perform the action
        /// </summary>
        internal string Password
        {
            // Mirrors the last text reported by the entry's TextChanged handler; it is empty after
            // construction and after Reset.
            get { return m_password; }
        }

        /// <summary>
        /// Gets or sets the password dialog settings.
        /// </summary>
        internal PasswordDialogThemeSettings? PasswordDialogSettings
        {
            // While this is null, ApplyStyleForButtons changes nothing, so the dialog keeps
            // whatever look it last had.
            get;
            set;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// This method is called whenever the password is wrong
        /// </summary>
        internal async void NotifyInvalidPassword()
        {
            // When a screen reader is on, the error text is announced and the method waits one
            // second before marking the error and moving focus; otherwise both happen at once.
            // Being async void, callers cannot await it and exceptions are not returned to them.
            if (SystemServicesHelper.IsScreenReaderOn() && passwordErrorText != null)
            {
                SemanticScreenReader.Default?.Announce(passwordErrorText);
                await Task.Delay(1000);
            }
            // Dispatched so the control updates run through the dispatcher after the await.
            // HasError stays set until the next text change clears it in
            // PasswordEntry_TextChanged.
            DispatcherUtils.Dispatch(this, () =>
            {
                if (this.PasswordBox != null)
                {
                    this.PasswordBox.HasError = true;
                }
                PasswordEntry?.Focus();
            });
        }

        /// <summary>
        /// Method to apply style for the buttons in the password dialog
        /// </summary>
        internal void ApplyStyleForButtons()
        {
            // Every style value below comes from PasswordDialogSettings. Each of them also undoes
            // a specific change made by ApplyLiquidGlassStyle, so switching the effect off
            // restores this look.
            if (PasswordDialogSettings != null)
            {
                if (okButton is MaterialTextButton button)
                {
                    button.NormalTextColor = PasswordDialogSettings.OkButtonTextColor;
                    button.HoverTextColor = PasswordDialogSettings.OkButtonHoverTextColor;
                    button.PressedTextColor = PasswordDialogSettings.OkButtonPressedTextColor;
                    button.DisabledTextColor = PasswordDialogSettings.OkButtonDisabledTextColor;
                    button.NormalBackgroundColor = PasswordDialogSettings.OkButtonBackgroundColor;
                    button.HoverBackgroundColor = PasswordDialogSettings.OkButtonHoverBackgroundColor;
                    button.PressedBackgroundColor = PasswordDialogSettings.OkButtonPressedBackgroundColor;
                    button.DisabledBackgroundColor = PasswordDialogSettings.OkButtonDisabledBackgroundColor;
                    button.NormalBorderColor = PasswordDialogSettings.OkButtonBorderColor;
                    button.HoverBorderColor = PasswordDialogSettings.OkButtonHoverBorderColor;
                    button.PressedBorderColor = PasswordDialogSettings.OkButtonPressedBorderColor;
                    button.DisabledBorderColor = PasswordDialogSettings.OkButtonDisabledBorderColor;
                    button.NormalBorderThickness = PasswordDialogSettings.OkButtonBorderThickness;
                    button.HoverBorderThickness = PasswordDialogSettings.OkButtonHoverBorderThickness;
                    button.PressedBorderThickness = PasswordDialogSettings.OkButtonPressedBorderThickness;
                    button.DisabledBorderThickness = PasswordDialogSettings.OkButtonDisabledBorderThickness;
                    button.NormalFontSize = PasswordDialogSettings.OkButtonFontSize;
                    button.NormalCornerRadius = PasswordDialogSettings.OkButtonCornerRadius;
                    // Width matches the 106 given in CreateOptions; height is the one captured at
                    // construction rather than a fixed number.
                    button.WidthRequest = 106;
                    button.HeightRequest = okButtonHeight;
                    // ApplyLiquidGlassStyle turns the ripple on, so it must be turned off again
                    // here.
                    button.IsEnableRippleEffect = false;
                }

                if (cancelButton is MaterialTextButton cancelTextButton)
                {
                    cancelTextButton.NormalTextColor = PasswordDialogSettings.CancelButtonTextColor;
                    cancelTextButton.HoverTextColor = PasswordDialogSettings.CancelButtonHoverTextColor;
                    cancelTextButton.PressedTextColor = PasswordDialogSettings.CancelButtonPressedTextColor;
                    cancelTextButton.DisabledTextColor = PasswordDialogSettings.CancelButtonDisabledTextColor;
                    cancelTextButton.NormalBackgroundColor = PasswordDialogSettings.CancelButtonBackgroundColor;
                    cancelTextButton.HoverBackgroundColor = PasswordDialogSettings.CancelButtonHoverBackgroundColor;
                    cancelTextButton.PressedBackgroundColor = PasswordDialogSettings.CancelButtonPressedBackgroundColor;
                    cancelTextButton.DisabledBackgroundColor = PasswordDialogSettings.CancelButtonDisabledBackgroundColor;
                    cancelTextButton.NormalBorderColor = PasswordDialogSettings.CancelButtonBorderColor;
                    cancelTextButton.HoverBorderColor = PasswordDialogSettings.CancelButtonHoverBorderColor;
                    cancelTextButton.PressedBorderColor = PasswordDialogSettings.CancelButtonPressedBorderColor;
                    cancelTextButton.DisabledBorderColor = PasswordDialogSettings.CancelButtonDisabledBorderColor;
                    cancelTextButton.NormalBorderThickness = PasswordDialogSettings.CancelButtonBorderThickness;
                    cancelTextButton.HoverBorderThickness = PasswordDialogSettings.CancelButtonHoverBorderThickness;
                    cancelTextButton.PressedBorderThickness = PasswordDialogSettings.CancelButtonPressedBorderThickness;
                    cancelTextButton.DisabledBorderThickness = PasswordDialogSettings.CancelButtonDisabledBorderThickness;
                    cancelTextButton.NormalFontSize = PasswordDialogSettings.CancelButtonFontSize;
                    cancelTextButton.NormalCornerRadius = PasswordDialogSettings.CancelButtonCornerRadius;
                    // Width matches the 114 given in CreateOptions for the Cancel button.
                    cancelTextButton.WidthRequest = 114;
                    cancelTextButton.HeightRequest = cancelButtonHeight;
                    cancelTextButton.IsEnableRippleEffect = false;
                }

                var closeButton = this.CloseButton;
                if (closeButton != null)
                {
                    closeButton.NormalBackgroundColor = PasswordDialogSettings.CloseButtonBackgroundColor;
                    closeButton.HoverBackgroundColor = PasswordDialogSettings.CloseButtonHoverBackgroundColor;
                    closeButton.PressedBackgroundColor = PasswordDialogSettings.CloseButtonPressedBackgroundColor;
                    closeButton.NormalBorderColor = PasswordDialogSettings.CloseButtonIconBorderColor;
                    closeButton.HoverBorderColor = PasswordDialogSettings.CloseButtonHoverIconBorderColor;
                    closeButton.PressedBorderColor = PasswordDialogSettings.CloseButtonPressedIconBorderColor;
                    closeButton.NormalBorderThickness = PasswordDialogSettings.CloseButtonIconBorderThickness;
                    closeButton.HoverBorderThickness = PasswordDialogSettings.CloseButtonHoverIconBorderThickness;
                    closeButton.PressedBorderThickness = PasswordDialogSettings.CloseButtonPressedIconBorderThickness;
                    closeButton.NormalTextColor = PasswordDialogSettings.CloseButtonIconForegroundColor;
                    closeButton.HoverTextColor = PasswordDialogSettings.CloseButtonHoverIconForegroundColor;
                    closeButton.PressedTextColor = PasswordDialogSettings.CloseButtonPressedIconForegroundColor;
                    closeButton.NormalFontSize = PasswordDialogSettings.CloseButtonFontSize;
                    // Made visible explicitly because ApplyLiquidGlassStyle hides the close
                    // button.
                    closeButton.IsVisible = true;
                }

                if (this.PasswordBox != null)
                {
                    this.PasswordBox.OutlineCornerRadius = PasswordDialogSettings.PasswordEntryOutlineCornerRadius;
                    this.PasswordBox.ContainerBackground = PasswordDialogSettings.PasswordEntryContainerBackground;
                    this.PasswordBox.Stroke = PasswordDialogSettings.PasswordEntryStroke;
                    this.PasswordBox.UnfocusedStrokeThickness = PasswordDialogSettings.PasswordEntryUnFocusedStrokeThickness;
                    this.PasswordBox.FocusedStrokeThickness = PasswordDialogSettings.PasswordEntryFocusedStrokeThickness;
                    // A new LabelStyle is created on each call, so earlier error label settings
                    // are replaced, not merged.
                    this.PasswordBox.ErrorLabelStyle = new LabelStyle { TextColor = PasswordDialogSettings.PasswordEntryErrorTextColor, FontSize = PasswordDialogSettings.PasswordEntryErrorTextFontSize };
                }
                if (this.PasswordEntry != null)
                {
                    this.PasswordEntry.TextColor = PasswordDialogSettings.PasswordEntryTextColor;
                }

                if (this.TitleLabel != null)
                {
                    this.TitleLabel.FontSize = PasswordDialogSettings.DialogTitleFontSize;
                    this.TitleLabel.TextColor = PasswordDialogSettings.DialogTitleTextColor;
                    // The title gets a fixed width here; the Liquid Glass path never sets the
                    // title, so it keeps this width after switching.
                    this.TitleLabel.WidthRequest = 272;
                }

                if (this.description != null)
                {
                    this.description.FontSize = PasswordDialogSettings.DialogDescriptionFontSize;
                    this.description.TextColor = PasswordDialogSettings.DialogDescriptionTextColor;
                }

                if (this.Dialog != null)
                {
                    this.Dialog.BackgroundColor = PasswordDialogSettings.DialogBackgroundColor;
                    // Auto sizing replaces the fixed 32 set by ApplyLiquidGlassStyle for this row.
                    this.Dialog.RowDefinitions[0].Height = GridLength.Auto;
                }

                // Corner radius is applied only when the border shape is a RoundRectangle; any
                // other shape keeps its corners.
                if (this.BackgroundContent.StrokeShape is RoundRectangle rect)
                {
                    rect.CornerRadius = PasswordDialogSettings.DialogCornerRadius;
                }
                this.BackgroundContent.BackgroundColor = PasswordDialogSettings.DialogBorderColor;
                this.BackgroundContent.StrokeThickness = PasswordDialogSettings.DialogBorderThickness;

                // Spacing 8 restores the gap that ApplyLiquidGlassStyle raises to 16, and the
                // alignment comes from the value captured in the constructor.
                if (this.stackLayout != null)
                {
                    this.stackLayout.Spacing = 8;
                    this.stackLayout.HorizontalOptions = stackLayoutHorizontalOptions;
                }
            }
        }

        /// <summary>
        /// Applies Liquid Glass styling to match PDF Viewer password dialog
        /// </summary>
        internal void ApplyLiquidGlassStyle()
        {
            // Primary button (OK)
            if (okButton is MaterialTextButton button)
            {
                // Unlike ApplyStyleForButtons, this path ignores PasswordDialogSettings. Text
                // color is the same in every button state, so disabled OK looks only different
                // through its background, which also stays the normal one.
                button.NormalTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                button.HoverTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                button.PressedTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                button.DisabledTextColor = LiquidGlassConstants.PrimaryButtonTextColor;

                button.NormalBackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                button.HoverBackgroundColor = LiquidGlassConstants.PrimaryButtonHoverColor;
                button.PressedBackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                button.DisabledBackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;

                button.NormalBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                button.HoverBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                button.PressedBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                button.DisabledBorderColor = LiquidGlassConstants.ButtonStrokeColor;

                button.NormalBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                button.HoverBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                button.PressedBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                button.DisabledBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;

                button.NormalFontSize = LiquidGlassConstants.ButtonFontSize;
                // With a height of 40, a radius of 20 gives the button fully rounded ends.
                button.NormalCornerRadius = 20;
                // OK and Cancel both get 127.5 here, unlike the 106 and 114 used otherwise, so the
                // two buttons are equal in width.
                button.WidthRequest = 127.5;
                button.HeightRequest = 40;
                button.IsEnableRippleEffect = true;
                // The pressed look comes from the ripple color, because PressedBackgroundColor is
                // left equal to the normal background.
                button.ButtonRippleBackground = LiquidGlassConstants.PrimaryButtonPressedColor;
            }

            // Secondary button (Cancel)
            if (cancelButton is MaterialTextButton flatButton)
            {
                flatButton.NormalTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;
                flatButton.HoverTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;
                flatButton.PressedTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;
                flatButton.DisabledTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;

                flatButton.NormalBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonBackgroundColor;
                flatButton.HoverBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonHoverColor;
                flatButton.PressedBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonBackgroundColor;
                // Unlike the OK button, Cancel gets its own disabled background color.
                flatButton.DisabledBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonDisabledColor;

                flatButton.NormalBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                flatButton.HoverBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                flatButton.PressedBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                flatButton.DisabledBorderColor = LiquidGlassConstants.ButtonStrokeColor;

                flatButton.NormalBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                flatButton.HoverBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                flatButton.PressedBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;
                flatButton.DisabledBorderThickness = LiquidGlassConstants.ButtonStrokeThickness;

                // Font size is a fixed 16 here, while the OK button takes its size from
                // LiquidGlassConstants.
                flatButton.NormalFontSize = 16;
                flatButton.NormalCornerRadius = 20;
                flatButton.HeightRequest = 40;
                flatButton.WidthRequest = 127.5;
                flatButton.IsEnableRippleEffect = true;
                flatButton.ButtonRippleBackground = LiquidGlassConstants.SecondaryFlatButtonPressedColor;
            }

            // Close button
            if (this.CloseButton != null)
            {
                // Hidden in this style; ApplyStyleForButtons shows it again.
                this.CloseButton.IsVisible = false;
            }

            // Password box field
            if (this.PasswordBox != null)
            {
                // Radius 24 with zero stroke in both states removes the visible outline. The
                // Normal, Focused and Error stroke colors set in CreatePasswordBox therefore have
                // no visible width.
                this.PasswordBox.OutlineCornerRadius = 24;
                this.PasswordBox.ContainerBackground = LiquidGlassConstants.InputBoxBackgroundColor;
                this.PasswordBox.Stroke = Colors.Transparent;
                this.PasswordBox.UnfocusedStrokeThickness = 0;
                this.PasswordBox.FocusedStrokeThickness = 0;
            }

            // Dialog overall styling
            if (this.Dialog != null)
            {
                // The row is fixed at 32 units; ApplyStyleForButtons sets it back to Auto.
                this.Dialog.RowDefinitions[0].Height = 32;
                this.Dialog.BackgroundColor = Colors.Transparent;
            }

            if (this.BackgroundContent.StrokeShape is RoundRectangle rect)
            {
                rect.CornerRadius = 34;
            }
            // The title, description, entry text color and error label are not touched in this
            // path, so they keep their previous values.
            this.BackgroundContent.BackgroundColor = Colors.Transparent;

            if (this.stackLayout != null)
            {
                // Spacing 16 and centred alignment; both are restored by ApplyStyleForButtons from
                // 8 and the captured alignment.
                this.stackLayout.Spacing = 16;
                this.stackLayout.HorizontalOptions = LayoutOptions.Center;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Representing the constructor of password dialog.
        /// </summary>
        internal PasswordDialog()
        {
            // Starting empty keeps Password non-null before any text is typed.
            m_password = "";
            // The localized error text may be null; NotifyInvalidPassword and CreatePasswordBox
            // both check for that.
            passwordErrorText = CalvaRoResources.GetLocalizedString("PasswordErrorHint");
            Title = CalvaRoResources.GetLocalizedString("EnterPassword");
            // The body must be built first because it creates the description, entry and input
            // layout that later styling reads.
            AddBody(CreateBody());
            double position = 0;
            // A top margin of -12 pulls the footer 12 units up toward the password box.
            position = -12;
            // CreateOptions assigns okButton, cancelButton and OKCommand, so the next lines depend
            // on this call having run.
            AddFooterOptions(CreateOptions(), new Thickness(0, position, 0, 0));
            // Heights are read after the buttons are created, so they hold whatever
            // CreateTextButton and AddFooterOptions set. ApplyStyleForButtons later writes them
            // back.
            okButtonHeight = okButton.HeightRequest;
            cancelButtonHeight = cancelButton.HeightRequest;
            if (this.stackLayout != null)
            {
                stackLayoutHorizontalOptions = this.stackLayout.HorizontalOptions;
            }
            
            // Subscribe to Liquid Glass effect changes
            if (this.Dialog != null)
            {
                // From here on, changing the dialog's Liquid Glass flag restyles this dialog
                // through OnLiquidGlassEffectChanged.
                this.Dialog.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;
            }
        }
        
        /// <summary>
        /// Handles changes to the Liquid Glass effect setting.
        /// </summary>
        private void OnLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            // Chooses between the two full style passes; each pass resets what the other changed.
            if (enabled)
            {
                this.ApplyLiquidGlassStyle();
            }
            else
            {
                this.ApplyStyleForButtons();
            }
        }

        /// <summary>
        /// Method to draw the content for the body.
        /// </summary>
        /// <returns>Returns body view.</returns>
        private VerticalStackLayout CreateBody()
        {
            // Children are stacked in order: the description first, then the password box, 5 units
            // apart.
            var bodyContent = new VerticalStackLayout();
            bodyContent.Padding = new Thickness(0);
            bodyContent.Spacing = 5;
            bodyContent.Children.Add(CreateDescription());
            bodyContent.Children.Add(CreatePasswordBox());

            return bodyContent;
        }

        /// <summary>
        /// Each time the dialog is attached to a parent, focus moves to the password box; nothing
        /// happens on detach.
        /// </summary>
        protected sealed override void OnParentChanged()
        {
            base.OnParentChanged();
            if (this.Parent != null)
            {
                PasswordBox?.Focus();
            }
        }

        /// <summary>
        /// Method to draw the descriptions.
        /// </summary>
        /// <returns>Returns Label.</returns>
        private Label CreateDescription()
        {
            // The maximum width of 312 matches the password box width, so the text wraps within
            // the input's width.
            this.description = new Label()
            {
                Text = CalvaRoResources.GetLocalizedString("RequestPassword"),
                MaximumWidthRequest = 312,
                LineHeight = 1.25,
                FontSize = 14,
                FontAutoScalingEnabled = false,
                TextColor = Color.FromRgba("#49454F"),
                LineBreakMode = LineBreakMode.WordWrap,
            };
            
            this.description.SetAccessibility("","");
            return description;
        }

        /// <summary>
        /// Method to draw the password box.
        /// </summary>
        /// <returns>Returns PasswordBox.</returns>
        private SfTextInputLayout CreatePasswordBox()
        {
            // Text prediction is off and font scaling is disabled, so sizes stay as set.
            this.PasswordEntry = new CustomizedEntry()
            {
                TextColor = Color.FromArgb("#49454F"),
                FontAutoScalingEnabled = false,
                IsTextPredictionEnabled = false,
            };
            // TextChanged keeps Password and the OK state in step; Completed lets the Enter or
            // return key submit.
            this.PasswordEntry.TextChanged += PasswordEntry_TextChanged;
            this.PasswordEntry.Completed += PasswordEntryCompleted;
            // Built from the dialog's Name plus "Entry" with spaces removed; see
            // CreateAutomationId.
            string automationId = CreateAutomationId("Entry");
            this.PasswordEntry.AutomationId = automationId;
            // The localized hint is used when available, otherwise a fixed English message. The
            // entry becomes the layout's content, and the visibility toggle lets the user reveal
            // the typed password.
            this.PasswordBox = new SfTextInputLayout()
            {
                ErrorText = passwordErrorText != null ? passwordErrorText : "Check your password",
                ContainerType = ContainerType.Filled,
                FocusedStrokeThickness = 1,
                Content = this.PasswordEntry,
                WidthRequest = 312,
                ShowHint = false,
                EnablePasswordVisibilityToggle = true,
            };

            // Three CommonStates entries give the outline a different Stroke color for Normal,
            // Focused and Error.
            var visualStateGroup = new VisualStateGroupList();
            var commonStateGroup = new VisualStateGroup { Name = "CommonStates" };
            
            // Normal state
            var normalState = new VisualState { Name = "Normal" };
            var normalSetter = new Setter 
            { 
                Property = SfTextInputLayout.StrokeProperty, 
                Value = Color.FromArgb("#79747E") 
            };
            normalState.Setters.Add(normalSetter);
            
            // Focused state
            var focusedState = new VisualState { Name = "Focused" };
            var focusedSetter = new Setter 
            { 
                Property = SfTextInputLayout.StrokeProperty, 
                Value = Color.FromArgb("#6750A4") 
            };
            focusedState.Setters.Add(focusedSetter);
            
            // Error state
            var errorState = new VisualState { Name = "Error" };
            var errorSetter = new Setter 
            { 
                Property = SfTextInputLayout.StrokeProperty, 
                Value = Color.FromArgb("#B3261E") 
            };
            errorState.Setters.Add(errorSetter);
            
            commonStateGroup.States.Add(normalState);
            commonStateGroup.States.Add(focusedState);
            commonStateGroup.States.Add(errorState);
            visualStateGroup.Add(commonStateGroup);
            
            // The state groups are applied through a style setter instead of directly on the
            // control.
            var styleSetter = new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = visualStateGroup
            };
            
            var textInputLayoutStyle = new Style(typeof(SfTextInputLayout));
            textInputLayoutStyle.Setters.Add(styleSetter);
            var dictionary = new ResourceDictionary();
            dictionary.Add(textInputLayoutStyle);
            // Assigning a new dictionary replaces any resources the dialog already had, rather
            // than adding to them.
            this.Resources = dictionary;
            this.PasswordBox.Style = textInputLayoutStyle;

            // Only the top and bottom input padding change to 16; left and right keep the layout's
            // defaults.
            double paddingValue = 16;
            var padding = PasswordBox.InputViewPadding;
            PasswordBox.InputViewPadding = new Thickness(padding.Left, paddingValue, padding.Right, paddingValue);
            // Only the second argument carries text here; the first is empty.
            this.PasswordEntry.SetAccessibility("", "Enter password here");
            return PasswordBox;
        }

        /// <summary>
        /// Method to handle when the ok button has tapped.
        /// </summary>
        private void PasswordEntryCompleted(object? sender, EventArgs e)
        {
            // Checking CanExecute means pressing Enter in an empty entry does nothing, just like
            // the disabled OK button.
            if (OKCommand != null && OKCommand.CanExecute(null))
            {
                ExecuteOkCommand();
            }
        }

        /// <summary>
        /// Method to handle when the text changed in the password entry.
        /// </summary>
        private void PasswordEntry_TextChanged(object? sender, TextChangedEventArgs e)
        {
            // Any edit clears a previous error, so the error shows only until the user starts
            // retyping. ChangeCanExecute re-runs the OK predicate, for example enabling OK when
            // the text goes from "" to "a".
            m_password = e.NewTextValue;
            if (this.PasswordBox != null && this.PasswordBox.HasError)
            {
                this.PasswordBox.HasError = false;
            }
            OKCommand?.ChangeCanExecute();
        }

        /// <summary>
        /// Method to draw the footer options
        /// </summary>
        /// <returns>Returns List of the Option buttons.</returns>
        private List<MaterialButton> CreateOptions()
        {
            // The list holds Cancel first and OK second, and AddFooterOptions receives them in
            // that order.
            this.cancelButton = CreateTextButton(CalvaRoResources.GetLocalizedString("Cancel"));
            this.cancelButton.WidthRequest = 114;
            this.cancelButton.LineBreakMode = LineBreakMode.TailTruncation;
            this.cancelButton.FontAutoScalingEnabled = false;
            string automationId = CreateAutomationId("CancelButton");
            this.cancelButton.AutomationId = automationId;
            // Cancel reacts to Released, not Clicked; OK instead works through its Command.
            this.cancelButton.Released += CancelButton_Clicked;
            this.okButton = CreateTextButton(CalvaRoResources.GetLocalizedString("Ok"));
            this.okButton.FontAutoScalingEnabled = false;
            this.okButton.WidthRequest = 106;
            this.okButton.LineBreakMode = LineBreakMode.TailTruncation;
            automationId = CreateAutomationId("OkButton");
            this.okButton.AutomationId = automationId;

            // Enabled only when the entry exists and its text has at least one character: "" gives
            // false, "x" gives true.
            OKCommand = new Microsoft.Maui.Controls.Command(ExecuteOkCommand, () => PasswordEntry != null && PasswordEntry.Text != null && this.PasswordEntry.Text.Length > 0);
            okButton.Command = OKCommand;

            var options = new List<MaterialButton>();
            options.Add(cancelButton);
            options.Add(okButton);

            return options;
        }

        /// <summary>
        /// Enables or disables the Liquid Glass effect on the password dialog.
        /// </summary>
        /// <param name="enabled">True to enable Liquid Glass effect, false to disable.</param>
        internal void SetLiquidGlassEffect(bool enabled)
        {
            // This only sets the flag; the restyling happens in OnLiquidGlassEffectChanged when
            // the dialog raises its change event. If Dialog is null, nothing changes.
            if (this.Dialog != null)
            {
                this.Dialog.IsLiquidGlassEffectEnabled = enabled;
            }
        }

        /// <summary>
        /// Method to execute OK button command.
        /// </summary>
        private void ExecuteOkCommand()
        {
            // Only raises the event; it neither validates nor closes. The subscriber decides what
            // happens next, for example calling NotifyInvalidPassword.
            PasswordSubmitted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Method to handle when the cancel button has tapped.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Clicked(object? sender, EventArgs e)
        {
            // Button styling is reset before Close, which also runs OnClose and clears the entered
            // password.
            ResetButtonStyleOnClose(sender);
            Close();
        }

        /// <summary>
        /// Method to generate automation id based on name.
        /// </summary>
        /// <param name="v">Name used to be concatenated with the correct dialog name.</param>
        /// <returns>Returns the automation id.</returns>
        private string CreateAutomationId(string v)
        {
            // Spaces are stripped from the combined text: a Name of "Password Dialog" with
            // "OkButton" gives "PasswordDialogOkButton".
            return (Name + v).Replace(" ", "");
        }

        /// <summary>
        /// Method to reset the dialog
        /// </summary>
        internal void Reset()
        {
            // Clearing the entry text raises TextChanged when the text was not already empty. That
            // handler also clears any error and disables OK again.
            this.m_password = "";
            if (this.PasswordEntry != null)
            {
                this.PasswordEntry.Text = "";
            }
        }

        /// <summary>
        /// Invokes when close is called.
        /// </summary>
        protected sealed override void OnClose()
        {
            // Reset runs before the base close logic, so a reopened dialog starts with an empty
            // entry and OK disabled.
            Reset();
            base.OnClose();
        }
        #endregion
    }
}
