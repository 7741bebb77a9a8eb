using System;
using System.Diagnostics.CodeAnalysis;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Holds the  data that used for the <see cref="CalvaRo.FormFieldEntryValueChanged"/> event.
    /// </summary>
    public sealed class FormFieldValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// It holds the associated form field.
        /// </summary>
        private readonly FormField formField;

        /// <summary>
        /// It holds the old value.
        /// </summary>
        private readonly object oldValue;

        /// <summary>
        /// It holds the new value.
        /// </summary>
        private readonly object newValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormFieldValueChangedEventArgs"/> class.
        /// </summary>
        /// <param name="formField">A <see cref="PdfViewer.FormField"/> which holds the value related to the event.</param>
        /// <param name="oldValue">The old value of the <see cref="PdfViewer.FormField"/>.</param>
        /// <param name="newValue">The new value of the <see cref="PdfViewer.FormField"/>.</param>
        internal FormFieldValueChangedEventArgs(FormField formField, object oldValue, object newValue)
        {
            // All three values are fixed at construction and never change afterwards, so the
            // instance reflects a single change.
            this.formField = formField;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }
    }
}
