using System;
using System.Diagnostics.CodeAnalysis;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for a modal view dialog that might be appearing.
    /// </summary>
    public class ModalViewAppearingEventArgs
    {
        /// <summary>
        /// Boolean value to indicating whether or not to show the UI related to annotation modal.
        /// </summary>
        private bool cancel;
        /// <summary>
        /// Gets or sets a value indicating whether or not to show the UI related to annotation modal.
        /// </summary>
        //// <value>It can be either true or false.</value>
        public bool Cancel { get => cancel; set => cancel = value; }

        /// <summary>
        /// Initializes an instance of the <see cref="ModalViewAppearingEventArgs"/> class.
        /// </summary>
        internal ModalViewAppearingEventArgs() : base()
        {
        }
    }
}
