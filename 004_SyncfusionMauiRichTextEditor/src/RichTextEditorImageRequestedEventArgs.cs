using System;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Provides data for the image requested event, allowing the host application to provide custom image selection or upload logic.
    /// </summary>
    public class RichTextEditorImageRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether the image request has been handled by the event subscriber.
        /// </summary>
        public bool IsHandled { get; set; }
    }
}
