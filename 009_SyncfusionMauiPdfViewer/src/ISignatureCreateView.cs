namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Interface representing signature create view.
    /// </summary>
    internal interface ISignatureCreateView
    {
        /// <summary>
        /// Reset the signature.
        /// </summary>
        internal void Reset();

        /// <summary>
        /// Returns the SignatureItem from the provided signature view type.
        /// </summary>
        /// <returns>An instance of <see cref="SignatureItem"/>.</returns>
        internal SignatureItem GetSignatureItem();
    }
}
