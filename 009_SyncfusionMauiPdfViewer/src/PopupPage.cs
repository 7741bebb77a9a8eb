using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;


namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Popup page
    /// </summary>
    internal class PopupPage : DialogBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PopupPage"/> class.
        /// </summary>
        public PopupPage()
        {
            // Default background color and system padding
            BackgroundColor = Colors.Transparent;
            // False means the content is not padded with platform-measured system insets, so with
            // the transparent background a dialog can span the full page.
            HasSystemPadding = false;
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether content padded with value measured using platform specific system layouts.
        /// </summary>
        internal bool HasSystemPadding { get; set; }
        #endregion
    }
}
