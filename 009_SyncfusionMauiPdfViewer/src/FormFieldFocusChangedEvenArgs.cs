using System;
using System.Diagnostics.CodeAnalysis;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Holds the data that used for the <see cref="CalvaRo.FormFieldFocusChanged"/> event.
    /// </summary>
    public sealed class FormFieldFocusChangedEvenArgs : EventArgs
    {
        /// <summary>
        /// Value indicating whether the focus is gained or not.
        /// </summary>
        private readonly bool isFocused;

        /// <summary>
        /// Gets the <see cref="PdfViewer.FormField"/> related to the event.
        /// </summary>
        public FormField FormField { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormFieldFocusChangedEvenArgs"/> class.
        /// </summary>
        /// <param name="formField">The <see cref="PdfViewer.FormField"/> which is focused.</param>
        /// <param name="isFocused">Value indicating whether the focus is gained or not.</param>
        internal FormFieldFocusChangedEvenArgs(FormField formField, bool isFocused)
        {
            // The focus flag is stored privately; handlers can read only the field itself from the
            // members shown.
            FormField = formField;
            this.isFocused = isFocused;
        }
    }
}
