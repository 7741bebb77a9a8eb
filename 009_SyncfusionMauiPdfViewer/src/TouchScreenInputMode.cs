namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the different modes of touch screen support in the PDF viewer.
    /// </summary>
    public enum TouchScreenInputMode
    {
        /// <summary>
        /// Switches the PDF viewer instance in the FingerAndStylus mode that means both finger and stylus inputs will
        /// work in the  <see cref="CalvaRo"/>.
        /// </summary>
        FingerAndStylus,

        /// <summary>
        /// Switches the PDF viewer instance in a StylusOnly mode that means only stylus input will work in the
        /// PdfViewer.
        /// </summary>
        Stylus
    }
}
