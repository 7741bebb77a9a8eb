using System;
using System.IO;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for the  <see cref="CalvaRo.DocumentLoadFailed"/> event.
    /// </summary>
    public sealed class DocumentLoadFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the exception of the load failed event.
        /// </summary>
        private Exception exception;

        /// <summary>
        /// Holds the value indicating whether the event is handled or not.
        /// </summary>
        private bool handled;

        /// <summary>
        /// Gets or sets value indicating whether the event is handled or not.
        /// </summary>
        //// <value>Boolean value indicating whether the event is handled or not.</value>
        public bool Handled { get => handled; set => handled = value; }

        /// <summary>
        /// Gets Error message.
        /// </summary>
        //// <value>A Detailed human-readable message containing information about the failure.</value>
        public string Message { get; private set; }

        /// <summary>
        /// Set the value to the all properties.
        /// </summary>
        /// <param name="e">The exception of the load failed event.</param>
        /// <param name="i">The error message of the load failed event.</param>
        /// <param name="l">The document belong to the load failed event.</param>
        /// <param name="p">The password of the document belong to the load failed event.</param>
        internal void SetData(Exception e, string i, Stream? l = null, byte[]? p = null)
        {
            // Both values are always overwritten, so one instance can be reused across failures;
            // the stream and password arguments are accepted but not stored.
            Exception = e;
            Message = i;
        }

        /// <summary>
        /// Get or set the value to the <see cref="exception"/> property.
        /// </summary>
        private Exception Exception
        {
            // Write-only on purpose of this shape: handlers see the Message text, while the
            // exception stays private to this class.
            set
            {
                exception = value;
            }
        }
    }
}
