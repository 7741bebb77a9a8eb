using System;
using System.Runtime.CompilerServices;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Holds the date related to the <see cref="CalvaRo.SignatureCreated"/> event.
    /// </summary>
    public sealed class SignatureCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the created signature.
        /// </summary>
        private object signature;

        /// <summary>
        /// Sets the Signature object of the current viewer.
        /// </summary>
        private object Signature
        {
            set
            {
                signature = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SignatureCreatedEventArgs"/> class.
        /// </summary>
        /// <param name="signature">The created signature.</param>
        internal SignatureCreatedEventArgs(object signature)
        {
            // Goes through the private setter so the signature is stored once and not exposed by
            // the members shown.
            Signature = signature;
        }
    }
}
