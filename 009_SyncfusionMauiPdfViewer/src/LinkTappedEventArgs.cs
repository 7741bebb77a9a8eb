using System;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for the link web control.
    /// </summary>
    internal sealed class LinkTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the linkview.
        /// </summary>
        internal LinkView LinkView
        {
            get;
            set;
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="LinkTappedEventArgs"/> class.
        /// </summary>
        /// <param name="linkView">The link view.</param>
        internal LinkTappedEventArgs(LinkView linkView)
        {
            // The link view is settable after construction, so a handler may swap it before the
            // viewer uses it.
            this.LinkView = linkView;
        }
    }
}
