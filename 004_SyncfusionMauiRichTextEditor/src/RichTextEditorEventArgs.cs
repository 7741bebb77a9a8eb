using System;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Represents the base event argument specific to the RichTextEditor control.
    /// </summary>
    internal class RichTextEditorEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextEditorEventArgs"/> class.
        /// </summary>
        internal RichTextEditorEventArgs() { }
    }
}
