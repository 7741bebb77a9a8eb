namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the option for applying redactions.
    /// </summary>
    internal enum RedactionOption
    {
        /// <summary>
        /// apply the redactions to current page.
        /// </summary>
        CurrentPage,

        /// <summary>
        /// apply the redactions to odd pages.
        /// </summary>
        OddPages,

        /// <summary>
        ///  apply the redactions to even pages.
        /// </summary>
        EvenPages,

        /// <summary>
        /// apply the redactions to specific pages.
        /// </summary>
        SpecificPages
    }
}
