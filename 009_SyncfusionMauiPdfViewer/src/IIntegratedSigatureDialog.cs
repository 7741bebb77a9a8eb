namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Interface representing the base signature dialog view.
    /// </summary>
    internal interface IIntegratedSigatureDialog
    {
        /// <summary>
        /// Represents the method that will handle signature creation events.
        /// </summary>
        internal event EventHandler SignatureCreated;

        /// <summary>
        /// Represents the method that will handle close dialog action events.
        /// </summary>
        internal event EventHandler CloseRequested;
    }
}
