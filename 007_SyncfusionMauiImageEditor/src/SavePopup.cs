using Syncfusion.Maui.Graphics.Internals;
using Color = Microsoft.Maui.Graphics.Color;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// The <see cref="SavePopup"/> represents the inbuilt component that displays the 
    /// image saved successfully message and provides the cancel icon to close the popup.
    /// </summary>    
    internal sealed class SavePopup : Microsoft.Maui.Controls.Border
    {
        /// <summary>
        /// The <see cref="savePopupLayout"/> field.
        /// </summary>
        private Microsoft.Maui.Controls.Grid savePopupLayout;

        /// <summary>
        /// The <see cref="saveLabel"/> field.
        /// </summary>
        private Microsoft.Maui.Controls.Label saveLabel;

        /// <summary>
        /// The <see cref="cancelIconView"/> field.
        /// </summary>
        private Syncfusion.Maui.Core.SfIconView cancelIconView;

        /// <summary>
        /// Initializes a new instance of the <see cref="SavePopup"/> class.
        /// </summary>
        public SavePopup()
        {
            this.savePopupLayout = new Microsoft.Maui.Controls.Grid();
            // The layout does not add safe-area padding, so the popup's position comes only from
            // its own margin and alignment.
            this.savePopupLayout.SafeAreaEdges = Microsoft.Maui.SafeAreaEdges.None;
            // Theme resources are applied before the label and icon are built, so their initial
            // colors come from PopupTextColor after the theme value has been set.
            this.SetDynamicResources();
            this.InitializePopupLayout();
            this.InitializeSaveLabel();
            this.InitializeCancelIcon();
            this.SetPopupProperties();
        }

        /// <summary>
        /// BindableProperty for <see cref="PopupBackground"/>.
        /// </summary>
        internal static readonly Microsoft.Maui.Controls.BindableProperty PopupBackgroundProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(PopupBackground),
                typeof(Color),
                typeof(SavePopup),
                defaultValueCreator: (bindable) => Color.FromRgba("#313033"),
                propertyChanged: OnBackgroundChanged,
                defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay);

        /// <summary>
        /// BindableProperty for <see cref="PopupTextColor"/>.
        /// </summary>
        internal static readonly Microsoft.Maui.Controls.BindableProperty PopupTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(PopupTextColor),
                typeof(Color),
                typeof(SavePopup),
                defaultValueCreator: (bindable) => Color.FromRgba("#F4EFF4"),
                propertyChanged: OnTextColorChanged,
                defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay);

        /// <summary>
        /// Gets the popup background.
        /// </summary>
        internal Color PopupBackground
        {
            // There is no setter; the value arrives through the theme resource set in
            // SetDynamicResources or through a binding.
            get { return (Color)GetValue(PopupBackgroundProperty); }
        }

        /// <summary>
        /// Gets the popup text color.
        /// </summary>
        internal Color PopupTextColor
        {
            get { return (Color)GetValue(PopupTextColorProperty); }
        }

        /// <summary>
        /// To show the image save popup.
        /// </summary>
        internal void ShowPopup()
        {
            // Once the popup's page is closed (its handlers disconnected, no window left), there is
            // nothing to show it on and no animation manager to fade with, so it stays hidden.
            if (this.Window == null)
            {
                return;
            }

            // Opacity is set to 0 before the popup is made visible, so it does not appear at full
            // opacity before the fade starts.
            this.Opacity = 0;
            this.IsVisible = true;
            // Fades opacity from 0 to 1 over 250 ms with a 16 ms frame rate. When it finishes,
            // AbortAnimation stops any running show or hide animation by name.
            this.Animate("ShowPopup", UpdateOpacity, 0, 1, 16, 250, Microsoft.Maui.Easing.Linear, AbortAnimation);
            // This call is not awaited, so ShowPopup returns right away while the hide timer runs
            // on its own.
            this.HidePopupAsync(); 
        }

        /// <summary>
        /// Method to change the background color of popup.
        /// </summary>
        /// <param name="bindable">The <see cref="Microsoft.Maui.Controls.BindableObject"/>.</param>
        /// <param name="oldValue">Old value for the background.</param>
        /// <param name="newValue">New value for the background.</param>
        private static void OnBackgroundChanged(Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SavePopup savePopup)
            {
                // Reads the property back instead of casting newValue; both hold the same color
                // here.
                savePopup.Background = savePopup.PopupBackground;
            }
        }

        /// <summary>
        /// Method to change the text color of popup.
        /// </summary>
        /// <param name="bindable">The <see cref="Microsoft.Maui.Controls.BindableObject"/>.</param>
        /// <param name="oldValue">Old value for the text color.</param>
        /// <param name="newValue">New value for the text color.</param>
        private static void OnTextColorChanged(Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue)
        {
            // The color callback can fire while SetDynamicResources runs in the constructor,
            // before the label and icon exist, so it skips until both are created.
            if (bindable is SavePopup savePopup && savePopup.saveLabel != null && savePopup.cancelIconView != null)
            {
                savePopup.saveLabel.TextColor = savePopup.PopupTextColor;
                savePopup.cancelIconView.BorderColor = savePopup.PopupTextColor;
                savePopup.cancelIconView.HighlightColor = savePopup.PopupTextColor;
                // The icon's TextStyle is only updated when present.
                if (savePopup.cancelIconView.TextStyle != null)
                {
                    savePopup.cancelIconView.TextStyle.TextColor = savePopup.PopupTextColor;
                }
            }
        }

        /// <summary>
        /// Method to initialize layout for popup.
        /// </summary>
        private void InitializePopupLayout()
        {
            // Both columns share the popup width proportionally: 80 for the message and 20 for the close icon.
            this.savePopupLayout.ColumnDefinitions = new Microsoft.Maui.Controls.ColumnDefinitionCollection()
            {
                new Microsoft.Maui.Controls.ColumnDefinition() { Width = new Microsoft.Maui.GridLength(80, Microsoft.Maui.GridUnitType.Star) },
                new Microsoft.Maui.Controls.ColumnDefinition() { Width = new Microsoft.Maui.GridLength(20, Microsoft.Maui.GridUnitType.Star) }
            };
            this.savePopupLayout.VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.End;
            this.savePopupLayout.HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center;
        }

        /// <summary>
        /// Method to initialize save label 
        /// </summary>
        private void InitializeSaveLabel()
        {
            this.saveLabel = new Microsoft.Maui.Controls.Label()
            {
                Text = SfImageEditorResources.GetLocalizedString("Image saved successfully"),
                FontSize = 16,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                TextColor = this.PopupTextColor,
                Padding = new Microsoft.Maui.Thickness(10, 0),
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start
            };
            // The label goes in column 0 and the close icon in column 1, both in row 0.
            this.savePopupLayout.Add(this.saveLabel, 0, 0);
        }

        /// <summary>
        /// Method to initialize cancel icon.
        /// </summary>
        private void InitializeCancelIcon()
        {
            var textStyle = new Syncfusion.Maui.Core.TextStyle() { TextColor = this.PopupTextColor };
            this.cancelIconView = new Core.SfIconView(Core.SfIcon.Close, textStyle, string.Empty, this.PopupTextColor, this.PopupTextColor);
            var cancelIcon = new Core.SfIconButton(this.cancelIconView, true, true, true)
            {
                WidthRequest = 40,
                HeightRequest = 40
            };
            cancelIcon.Clicked += this.OnCancelIconClicked;
            this.savePopupLayout.Add(cancelIcon, 1, 0);
        }

        /// <summary>
        /// Method to set popup properties.
        /// </summary>
        private void SetPopupProperties()
        {
            this.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
            {
                CornerRadius = new Microsoft.Maui.CornerRadius(4, 4, 4, 4)
            };
            // The popup starts hidden and is shown only through ShowPopup.
            this.IsVisible = false;
            this.Content = this.savePopupLayout;
            this.Background = this.PopupBackground;
            // With End vertical alignment, the 10 unit bottom margin keeps the popup 10 units
            // above the bottom edge of its container.
            this.Margin = new Microsoft.Maui.Thickness(0, 0, 0, 10);
            this.HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center;
            this.VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.End;
            // The popup is centered horizontally and is never wider than 300 units.
            this.MaximumWidthRequest = 300;
        }

        /// <summary>
        /// Method to perform actions when cancel icon is clicked.
        /// </summary>
        private void OnCancelIconClicked(string obj)
        {
            this.HidePopup();
        }

        /// <summary>
        /// Method to hide the popup after 3 seconds.
        /// </summary>
        private async void HidePopupAsync()
        {
            // The delay is not cancelled when the close icon is clicked, so HidePopup still runs 3
            // seconds after each ShowPopup call.
            await System.Threading.Tasks.Task.Delay(3000);
            this.HidePopup();
        }

        /// <summary>
        /// Method to hide the popup by animating the opacity of the popup.
        /// </summary>
        private void HidePopup()
        {
            // Once the popup's page is closed (its handlers disconnected, no window left), there is
            // no animation manager to fade with, so the popup is hidden at once.
            if (this.Window == null)
            {
                this.IsVisible = false;
                return;
            }

            // Fades from 1 to 0 over 250 ms. The popup is hidden only in the finished callback, so
            // it stays in the layout while fading.
            this.Animate("CancelPopup", UpdateOpacity, 1, 0, 16, 250, Microsoft.Maui.Easing.Linear, (value, isCompleted) =>
            {
                this.IsVisible = false;
                this.AbortAnimation(value, isCompleted);
            });
        }

        /// <summary>
        /// Method to update the opacity of the popup.
        /// </summary>
        /// <param name="value">The popup opacity value.</param>
        private void UpdateOpacity(double value)
        {
            this.Opacity = value;
        }

        /// <summary>
        /// Method to abort the show and cancel popup animation .
        /// </summary>
        /// <param name="value">The popup opacity value.</param>
        /// <param name="isCompleted">Indicates whether the animation is completed or not.</param>
        private void AbortAnimation(double value, bool isCompleted)
        {
            // This is the finished callback for both fades and stops whichever named animation is
            // still running.
            if (this.AnimationIsRunning("ShowPopup"))
            {
                this.AbortAnimation("ShowPopup");
            }

            if (this.AnimationIsRunning("CancelPopup"))
            {
                this.AbortAnimation("CancelPopup");
            }
        }

        /// <summary>
        /// Update layout by reading theme resources.
        /// </summary>
        private void SetDynamicResources()
        {
            this.SetDynamicResource(PopupBackgroundProperty, "SfImageEditorNormalSavePopupBackground");
            this.SetDynamicResource(PopupTextColorProperty, "SfImageEditorNormalSavePopupTextColor");
        }
    }
}
