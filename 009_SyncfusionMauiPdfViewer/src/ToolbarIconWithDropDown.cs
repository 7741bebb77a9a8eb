/*
 * Builds a dropdown-style toolbar button as a Border with a 4-unit rounded shape around a one-cell
 * Grid. The Grid overlays the caller's glyph at the left and a fixed, smaller glyph pushed right
 * by its margin. Both labels copy ToolbarIconTextColor when built. A PropertyChanged handler keeps
 * them in step with the property afterwards, so no reset call is needed. A separate
 * PropertyChanging handler switches opacity between 1 and 0.5 as the enabled state changes,
 * reading the value before it changes.
 */
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;
using PropertyChangingEventArgs = Microsoft.Maui.Controls.PropertyChangingEventArgs;

using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class ToolbarIconWithDropDown : Border, IThemeElement, IKeyboardListener
    {
        #region Fields

        /// <summary>
        /// The #49454F default matches the one in ToolbarButtonIcon and applies until the theme
        /// resource is linked.
        /// </summary>
        private static readonly BindableProperty ToolbarIconTextColorProperty = BindableProperty.Create(nameof(ToolbarIconTextColor), typeof(Color), typeof(ToolbarIconWithDropDown), Color.FromArgb("#49454F"), BindingMode.OneWay);

        #endregion

        #region Constructor

        /// <summary>
        /// With the default empty text, the start label is empty and only the dropdown glyph shows.
        /// </summary>
        public ToolbarIconWithDropDown(string text = "")
        {
            this.ApplyDynamicStyles();
            Grid rootGrid = new();
            // The 8-unit left padding plus a 24-unit glyph ends near 32 units from the left edge.
            Label startIcon = new()
            {
                FontSize = 24,
                FontAutoScalingEnabled = false,
                Padding = new Thickness(8, 8, 0, 8),
                Text = text,
                FontFamily = "MauiMaterialAssets",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Colors.Transparent,
                TextColor = ToolbarIconTextColor,
                HeightRequest = 40
            };
            rootGrid.Add(startIcon);
            // A 38-unit left margin places this glyph just past the start icon. Its 12-unit top
            // and bottom margins plus the 16-unit font give 12 + 16 + 12 = 40, the button's
            // height.
            Label endIcon = new()
            {
                FontSize = 16,
                FontAutoScalingEnabled = false,
                Margin = new Thickness(38, 12, 6, 12),
                Text = "\ue701",
                FontFamily = "MauiMaterialAssets",
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.Transparent,
                TextColor = ToolbarIconTextColor,
            };
            rootGrid.Add(endIcon);
            // PropertyChanged fires after the value is stored, so reading ToolbarIconTextColor
            // here gives the new colour for both labels.
            this.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ToolbarIconTextColor))
                {
                    startIcon.TextColor = ToolbarIconTextColor;
                    endIcon.TextColor = ToolbarIconTextColor;
                }
            };
            this.HeightRequest = 40;
            RoundRectangle roundRectangle = new RoundRectangle();
            roundRectangle.CornerRadius = 4;

            Stroke = Brush.Transparent;
            StrokeShape = roundRectangle;
            Content = rootGrid;
            this.AddKeyboardListener(this);

            this.PropertyChanging += MaterialButton_PropertyChanging;
        }

        /// <summary>
        /// Detaches only the PropertyChanging handler and the keyboard listener. The labels,
        /// content and binding context stay as they are.
        /// </summary>
        internal void RemoveKeyBoardListerner()
        {
            this.PropertyChanging -= MaterialButton_PropertyChanging;
            this.RemoveKeyboardListener(this);
        }

        #endregion

        /// <summary>
        /// No key is handled; the callbacks exist only for the listener interface.
        /// </summary>
        public void OnKeyDown(KeyEventArgs args)
        {
        }

        public void OnKeyUp(KeyEventArgs args)
        {
        }

        #region Event Handling

        /// <summary>
        /// IsEnabled and IsFocused still hold their old values during PropertyChanging. Disabling
        /// an enabled button therefore reads true and applies opacity 0.5.
        /// </summary>
        private void MaterialButton_PropertyChanging(object? sender, PropertyChangingEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IsEnabled):
                    if (IsEnabled)
                        ApplyDisabledStyle();
                    else
                        ApplyNormalStyle();
                    break;

                case nameof(IsFocused):
                    if (this.IsFocused)
                    {
                        ApplyNormalStyle();
                    }
                    break;
            }
        }

        /// <summary>
        /// Unlike ToolbarButtonIcon, this sets the values directly without a dispatcher.
        /// </summary>
        private void ApplyNormalStyle()
        {
            this.BackgroundColor = Colors.Transparent;
            this.Opacity = 1;
        }

        private void ApplyDisabledStyle()
        {
            this.BackgroundColor = Colors.Transparent;
            this.Opacity = 0.5;
        }

        #endregion

        #region Icons

        internal Color ToolbarIconTextColor
        {
            get { return (Color)GetValue(ToolbarIconTextColorProperty); }
        }

        #endregion
        #region Dynamic Resource Binding

        /// <summary>
        /// Runs first in the constructor, before either label reads ToolbarIconTextColor.
        /// </summary>
        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// The labels copied the colour at construction; a later theme change updates this
        /// property, which in turn updates the colour of both icon labels.
        /// </summary>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            this.SetDynamicResource(ToolbarIconTextColorProperty, "CalvaRoToolbarIconColor");
        }

        /// <summary>
        /// Common theme changes are not handled here.
        /// </summary>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {

        }
        #endregion
    }
}
