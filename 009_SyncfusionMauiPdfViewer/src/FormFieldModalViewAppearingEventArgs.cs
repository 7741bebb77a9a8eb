using System.Diagnostics.CodeAnalysis;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// It holds the <see cref="FormField"/> object associated with a modal view dialog that might be appearing.
    /// </summary>
    public sealed class FormFieldModalViewAppearingEventArgs : ModalViewAppearingEventArgs
    {
        /// <summary>
        /// The form field object that is associated the modal view dialog.
        /// </summary>
        readonly FormField formField;

        /// <summary>
        /// Initializes an instance of the <see cref="FormFieldModalViewAppearingEventArgs"/> class.
        /// </summary>
        /// <param name="formField">The object <see cref="FormField"/> which is relevant to this event.</param>
        internal FormFieldModalViewAppearingEventArgs(FormField formField)
        {
            // The field is kept private and read-only; the Cancel flag comes from the base class.
            this.formField = formField;
        }
    }
}
