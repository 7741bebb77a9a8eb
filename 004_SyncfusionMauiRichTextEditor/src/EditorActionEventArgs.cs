using System;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Event Arguments containing the actions done in RichTextEditor
    /// </summary>
    internal sealed class EditorActionEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the Action of RichTextEditor
        /// </summary>
        internal EditorAction Action { get; }

        /// <summary>
        /// Creates an instance of <see cref="EditorActionEventArgs"/>
        /// </summary>
        /// <param name="action">The action done in RichTextEditor</param>
        internal EditorActionEventArgs(EditorAction action)
        {
            // A null action is rejected here, so handlers can read Action without a null check.
            Action = action ?? throw new System.ArgumentNullException(nameof(action));
        }
    }
}
