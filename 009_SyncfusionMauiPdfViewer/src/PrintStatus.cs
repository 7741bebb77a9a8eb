namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the status of the printing process.
    /// </summary>
    public enum PrintStatus
    {
        /// <summary>
        /// The printing process completed successfully.
        /// </summary>
        Success,

        /// <summary>
        /// The printing process was cancelled.
        /// </summary>
        Cancelled
    }
}
