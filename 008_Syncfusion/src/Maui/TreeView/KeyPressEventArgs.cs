using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Provides data for the <see cref="SfTreeView.KeyPress"/> event.
    /// </summary>
    public sealed class KeyPressEventArgs : EventArgs
    {
        /// <summary>
        /// Key and modifier state are fixed by the constructor and have no setters, so one instance
        /// describes exactly one key press.
        /// </summary>
        private KeyboardKey key;
        private bool isShiftKeyPressed;
        private bool isCtrlKeyPressed;
        private bool isAltKeyPressed;
        private bool isCommandKeyPressed;
        private bool handled;

        /// <summary>
        /// Initializes a new instance of the KeyPressEventArgs class.
        /// </summary>
        /// <param name="eventKey">The virtual key code.</param>
        /// <param name="isShiftKey">Indicates whether the 'Shift' key is pressed.</param>
        /// <param name="isCtrlKey">Indicates whether the 'Control' key is pressed.</param>
        /// <param name="isAltkey">Indicates whether the 'Alt' key is pressed.</param>
        /// <param name="isCommandKey">Indicates whether the command key is pressed.</param>
        public KeyPressEventArgs(KeyboardKey eventKey, bool isShiftKey, bool isCtrlKey, bool isAltkey, bool isCommandKey)
        {
            // Each modifier flag is stored on its own, so combinations such as Shift with Ctrl
            // stay distinct.
            this.key = eventKey;
            this.isShiftKeyPressed = isShiftKey;
            this.isCtrlKeyPressed = isCtrlKey;
            this.isAltKeyPressed = isAltkey;
            this.isCommandKeyPressed = isCommandKey;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the key press event is handled . 
        /// </summary>
        public bool Handled
        {
            // Handlers can set this flag to suppress the default key processing.
            get
            {
                return this.handled;
            }

            set
            {
                this.handled = value;
            }
        }
    }
}
