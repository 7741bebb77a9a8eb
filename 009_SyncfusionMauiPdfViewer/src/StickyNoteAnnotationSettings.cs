namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    ///  Provides settings for sticky note annotations in the PDF viewer.
    /// </summary>
    public sealed class StickyNoteAnnotationSettings : AnnotationAppearanceSettings
    {
        /// <summary>
        /// Gets or sets the icon used for the sticky note annotation.
        /// </summary>
        public StickyNoteIcon Icon { get; set; }     
    }

}
