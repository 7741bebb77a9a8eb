namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A signature made in the signature dialog, held with the view that shows it (drawn ink, typed text or an image).
    /// </summary>
    internal abstract class SignatureItem
    {
        protected SignatureItem(View element)
        {
            this.View = element;
        }

        /// <summary>
        /// The view that shows the signature.
        /// </summary>
        internal View View { get; set; }
    }

    /// <summary>
    /// The signature waiting to be placed: while it is set, a tap on an empty spot of a page adds it there.
    /// </summary>
    internal static class SignatureHelper
    {
        internal static SignatureItem? CurrentSignatureItem { get; set; }
    }
}
