namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// It holds the <see cref="PdfViewer.Annotation"/> object associated with a modal view dialog that might be appearing.
    /// </summary>
    public sealed class AnnotationModalViewAppearingEventArgs : ModalViewAppearingEventArgs
    {
        /// <summary>
        /// It refers to the related <see cref="PdfViewer.Annotation"/>.
        /// </summary>
        private readonly PdfViewer.Annotation annotation;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationModalViewAppearingEventArgs"/> class.
        /// </summary>
        /// <param name="e"><see cref="PdfViewer.Annotation"/> object.</param>
        internal AnnotationModalViewAppearingEventArgs(PdfViewer.Annotation e)
        {
            // The annotation is held only in this private field; no member shown here exposes it
            // to handlers.
            annotation = e;
        }
    }
}
