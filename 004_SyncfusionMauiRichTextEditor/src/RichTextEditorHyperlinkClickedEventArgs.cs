using Syncfusion.Maui.Toolbar;
using System;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Provides data for the hyperlink clicked event.
    /// </summary>
    /// <seealso cref="EventArgs"/>
    public class RichTextEditorHyperlinkClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the display text of the link that was clicked.
        /// </summary>
        public string DisplayText { get; internal set; }

        /// <summary>
        /// Gets the URL associated with the clicked link.
        /// </summary>
        public string URL { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextEditorHyperlinkClickedEventArgs"/> class.
        /// </summary>
        /// <param name="link">The URL of the clicked hyperlink.</param>
        /// <param name="titletext">The display text of the clicked hyperlink.</param>
        public RichTextEditorHyperlinkClickedEventArgs(string link, string titletext)
        {
            // Both values are stored as given, with no null or format checks.
            URL = link;
            DisplayText = titletext;
        }
    }
}
