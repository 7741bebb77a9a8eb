using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;
using ThemeElement = Syncfusion.Maui.Themes.ThemeElement;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a gesture-enabled label for a context menu.
    /// </summary>
    internal sealed class GestureLabel : Label, ITouchListener, IThemeElement
    {
        /// <summary>
        /// Identifies the hover background color of a context menu item.
        /// </summary>
        private static readonly BindableProperty ContextMenuHoverColorProperty =
            BindableProperty.Create(
                "CopyMenuHoverColor",
                typeof(Color),
                typeof(GestureLabel),
                Color.FromArgb("#141C1B1F"),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the pressed background color of a context menu item.
        /// </summary>
        private static readonly BindableProperty ContextMenuPressedColorProperty =
            BindableProperty.Create(
                nameof(ContextMenuPressedColor),
                typeof(Color),
                typeof(GestureLabel),
                Color.FromArgb("#261C1B1E"),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the text color of a context menu item.
        /// </summary>
        private static readonly BindableProperty ContextMenuTextColorProperty =
            BindableProperty.Create(
                nameof(ContextMenuTextColor),
                typeof(Color),
                typeof(GestureLabel),
                Color.FromArgb("#1C1B1F"),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the pressed text color of a context menu item.
        /// </summary>
        private static readonly BindableProperty ContextMenuPressedTextColorProperty =
            BindableProperty.Create(
                nameof(ContextMenuPressedTextColor),
                typeof(Color),
                typeof(GestureLabel),
                Color.FromArgb("#1C1B1F"),
                BindingMode.TwoWay);

        /// <summary>
        /// Identifies the hover text color of a context menu item.
        /// </summary>
        private static readonly BindableProperty ContextMenuHoverTextColorProperty =
            BindableProperty.Create(
                nameof(ContextMenuHoverTextColor),
                typeof(Color),
                typeof(GestureLabel),
                Color.FromArgb("#1C1B1F"),
                BindingMode.TwoWay);

        /// <summary>
        /// The normal background is always transparent and is not themed.
        /// </summary>
        private Color normalColor = Colors.Transparent;

        /// <summary>
        /// These two fields are never read in the shown code; OnTouch uses the themed properties
        /// instead.
        /// </summary>
        private Color mouseHoverColor = Color.FromArgb("#141C1B1F");

        private Color pressedColor = Color.FromArgb("#261C1B1E");

        internal event EventHandler<EventArgs>? PointerPressed;

        /// <summary>
        /// Gets the hover color of the context menu.
        /// </summary>
        internal Color ContextMenuHoverColor => (Color)GetValue(ContextMenuHoverColorProperty);

        /// <summary>
        /// Gets the pressed color of the context menu.
        /// </summary>
        internal Color ContextMenuPressedColor => (Color)GetValue(ContextMenuPressedColorProperty);

        /// <summary>
        /// Gets the color of the text when the context menu is pressed.
        /// </summary>
        internal Color ContextMenuPressedTextColor => (Color)GetValue(ContextMenuPressedTextColorProperty);

        /// <summary>
        /// Gets the color of the text when the context menu is hovered.
        /// </summary>
        internal Color ContextMenuHoverTextColor => (Color)GetValue(ContextMenuHoverTextColorProperty);

        /// <summary>
        /// Gets the color of the text in the context menu.
        /// </summary>
        internal Color ContextMenuTextColor => (Color)GetValue(ContextMenuTextColorProperty);

        /// <summary>
        /// Initializes a new instance of the <see cref="GestureLabel"/> class.
        /// </summary>
        internal GestureLabel()
        {
            // The touch listener must be registered before any pointer input; OnTouch drives the
            // colors and raises PointerPressed.
            this.AddTouchListener(this);
            ApplyDynamicStyles();
            // Set after the theme resources are applied so the initial text color is the themed
            // value.
            TextColor = ContextMenuTextColor;
        }

        /// <summary>
        /// Called when the Touch Listener is initialized.
        /// </summary>
        /// <param name="e">Specifies the Pointer event arguments.</param>
        public void OnTouch(PointerEventArgs e)
        {
            switch (e.Action)
            {
                case PointerActions.Pressed:
                    TextColor = ContextMenuPressedTextColor;
                    BackgroundColor = ContextMenuPressedColor;
                    // The press is reported on pointer-down, not release, so a tap fires
                    // ItemTapped on touch.
                    this.PointerPressed?.Invoke(this, EventArgs.Empty);
                    break;

                // After release the hover look stays until an Exited action resets it. Entering
                // applies the hover look; exiting resets to the normal look.
                case PointerActions.Released:
                case PointerActions.Entered:
                    TextColor = ContextMenuHoverTextColor;
                    BackgroundColor = ContextMenuHoverColor;
                    break;

                case PointerActions.Exited:
                    TextColor = ContextMenuTextColor;
                    BackgroundColor = normalColor;
                    break;
            }
        }

        /// <summary>
        /// Clears the background color of the gesture label.
        /// </summary>
        internal void ClearBackground()
        {
            // This sets transparent directly and leaves the text color as it was, possibly still
            // the pressed color.
            BackgroundColor = Colors.Transparent;
        }

        #region Methods

        /// <summary>
        /// Applies the dynamic styles to the control based on the current theme.
        /// </summary>
        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        #endregion

        #region Theming

        /// <summary>
        /// Invoked when the control theme changed.
        /// </summary>
        /// <param name="oldTheme">string theme of old theme</param>
        /// <param name="newTheme">string theme of new theme</param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Each property is bound to a dynamic resource, so later theme changes update the
            // colors without another call.
            SetDynamicResource(ContextMenuHoverColorProperty, "CalvaRoNormalContextMenuHoverColor");
            SetDynamicResource(ContextMenuPressedColorProperty, "CalvaRoNormalContextMenuPressedColor");
            SetDynamicResource(ContextMenuHoverTextColorProperty, "CalvaRoNormalContextMenuHoverTextColor");
            SetDynamicResource(ContextMenuPressedTextColorProperty, "CalvaRoNormalContextMenuPressedTextColor");
            SetDynamicResource(ContextMenuTextColorProperty, "CalvaRoNormalContextMenuTextColor");
        }

        /// <summary>
        /// Invoked when the app theme changed.
        /// </summary>
        /// <param name="oldTheme">OldTheme is the old theme for the control</param>
        /// <param name="newTheme">NewTheme is the newly applied theme for the control</param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        #endregion
    }
}
