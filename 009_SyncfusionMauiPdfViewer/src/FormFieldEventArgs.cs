using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for the PdfViewer FormFieldEventArgs.
    /// </summary>
    internal sealed class FormFieldEventArgs
    {
        /// <summary>
        /// Gets the associated PDFViewer Form field.
        /// </summary>
        internal FormField FormField => FieldWidget.Field;

        /// <summary>
        /// Gets the rendered form widget.
        /// </summary>
        internal Widget FieldWidget { get; }

        /// <summary>
        /// Initializes an instance of the <see cref="FormFieldEventArgs"/> class.
        /// </summary>
        /// <param name="fieldWidget">implementation of <see cref="Widget"/> class.</param>
        internal FormFieldEventArgs(Widget fieldWidget)
        {
            // FormField is derived from this widget on every read, so the field always matches the
            // widget passed here.
            FieldWidget = fieldWidget;
        }
    }
}
