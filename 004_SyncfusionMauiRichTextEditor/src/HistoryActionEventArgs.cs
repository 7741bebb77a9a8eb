using System;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Represents the event arguments containing history action done in richTextEditor.
    /// </summary>
    internal sealed class HistoryActionEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the Action of RichTextEditor.
        /// </summary>
        internal EditorAction Action { get; }

        /// <summary>
        /// Creates an instance of <see cref="HistoryActionEventArgs"/>.
        /// </summary>
        /// <param name="action">The action done in RichTextEditor.</param>
        internal HistoryActionEventArgs(EditorAction action)
        {
            // As with EditorActionEventArgs, a null action throws, so Action is never null.
            Action = action ?? throw new System.ArgumentNullException(nameof(action));
        }
    }
}
