using Syncfusion.Drawing;
using System;
using System.Runtime.CompilerServices;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for the  <see cref="CalvaRo.PasswordRequested"/> event.
    /// </summary>
    public sealed class PasswordRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the password of the document.
        /// </summary>
        private string password;

        /// <summary>
        /// Holds the value indicating whether the event is handled or not.
        /// </summary>
        private bool handled;

        /// <summary>
        /// Gets or sets a value indicating whether the event is handled or not.
        /// </summary>
        //// <value>Boolean value indicating whether the event is handled or not.</value>
        public bool Handled { get => handled; set => handled = value; }

        /// <summary>
        /// Get or Set value to the Exception.
        /// </summary>
        private System.Exception exception;

        /// <summary>
        /// Gets or sets the Password of the loaded document.
        /// </summary>
        public string Password { get => password; set => password = value; }

        /// <summary>
        /// Unload the event argument.
        /// </summary>
        internal void Unload()
        {
            // Drops references to the document and the error so a finished request does not keep
            // them alive.
            DocumentSource = null;
            Exception = null;
        }

        /// <summary>
        /// Gets or sets the loaded document.
        /// </summary>
        internal object DocumentSource { get; set; }

        /// <summary>
        /// Sets the value to the Exception of the event.
        /// </summary>
        internal System.Exception Exception
        {
            set
            {
                exception = value;
            }
        }
    }
}
