namespace Syncfusion.Maui.Toolbar
{
    using Syncfusion.Maui.Core.Internals;
    using Syncfusion.Maui.Core;
    using Microsoft.Maui.Controls;

    /// <summary>
    /// Represents a icon button in the toolbar UI.
    /// </summary>
    internal sealed class ToolbarIconButton : SfIconButton, IKeyboardListener, ILongPressGestureListener
    {
        /// <summary>
        /// Holds the fixed key text that selects which toolbar action Enter triggers; text that
        /// matches no key makes Enter do nothing.
        /// </summary>
        private string buttonText;

        private IToolbarView toolbar;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolbarIconButton"/> class.
        /// </summary>
        /// <param name="icon">The icon of the button.</param>
        /// <param name="text">The button text.</param>
        /// <param name="sfToolbar">The toolbar.</param>
        /// <param name="isVisible">The bool value when true to make the button visible on the toolbar; otherwise, false.</param>
        /// <param name="isEnabled">The bool value when true to make the button enabled on the toolbar and if false to disable the button of the toolbar.</param>
        /// <param name="isClickable">The bool value when true to make the button clickable; otherwise, false.</param>
        internal ToolbarIconButton(View icon, string text, IToolbarView sfToolbar, bool isVisible = true, bool isEnabled = true, bool isClickable = true) : base(icon, isVisible, isEnabled, isClickable)
        {
            buttonText = text;
            toolbar = sfToolbar;
            // The button registers itself for keyboard and long-press events, so it must implement
            // both listener interfaces.
            this.AddKeyboardListener(this);
            this.AddGestureListener(this);
        }

        /// <summary>
        /// Call when the key is pressed.
        /// </summary>
        /// <param name="args">The args.</param>
        void IKeyboardListener.OnKeyDown(KeyEventArgs args)
        {
            // The toolbar view is checked first, so the overlay branch below runs only when that
            // view is null.
            if (args.Key == KeyboardKey.Enter && toolbar.ToolbarView != null)
            {
                // Matches the key text exactly and case-sensitively, so any other spelling makes
                // Enter do nothing.
                if (buttonText == "MoreItems")
                {
                    toolbar.ToolbarView.MoreButtonOnEnterClick();
                }

                else if (buttonText == "BackwardButton")
                {
                    toolbar.ToolbarView.BackwardButtonOnEnterClick();
                }

                else if (buttonText == "ForwardButton")
                {
                    toolbar.ToolbarView.ForwardButtonOnEnterClick();
                }

                else if (buttonText == "ExtendedItems")
                {
                    toolbar.ToolbarView.ExtendedButtonOnEnterClick();
                }
            }
            else if (args.Key == KeyboardKey.Enter && buttonText == "OverlayButton")
            {
                // The overlay button goes to the toolbar itself rather than to its toolbar view.
                toolbar.OverlayButtonOnEnterClick();
            }
        }

        /// <summary>
        /// Call when a key is released.
        /// </summary>
        /// <param name="e">The args.</param>

        void IKeyboardListener.OnKeyUp(KeyEventArgs e)
        {
        }

        /// <summary>
        /// The method that gets called when a long press gesture is detected.
        /// </summary>
        /// <param name="e">The args.</param>
        void ILongPressGestureListener.OnLongPress(LongPressEventArgs e)
        {
            // This method is called when a long press gesture is detected.
            if (toolbar is SfOverlayToolbar overlayToolbar && !overlayToolbar.IsTooltipOpen && overlayToolbar.IsVisible)
            {
                // Opens the tooltip only for an overlay toolbar that is visible and has no tooltip
                // open, so repeated long presses do not reopen it.
                overlayToolbar.UpdatePopup(true);
            }
        }
    }
}
