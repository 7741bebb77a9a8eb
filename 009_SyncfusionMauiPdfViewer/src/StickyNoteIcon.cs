namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the style of the sticky note annotation.
    /// </summary>
    public enum StickyNoteIcon
    {
        /// <summary>
        /// Specifies that the sticky note annotation is represented with the icon of Note style.
        /// </summary>
        Note,
        
        /// <summary>
        /// Specifies that the sticky note annotation is represented with the icon of Comment style.
        /// </summary>
        Comment,

        /// <summary>
        /// Specifies that the sticky note annotation is represented with the icon of Help style.
        /// </summary>
        Help,
        
        /// <summary>
        /// Specifies that the sticky note annotation is represented with the icon of Insert style.
        /// </summary>
        Insert,
        
        /// <summary>
        /// Specifies that the sticky note annotation is represented with the icon of Key style.
        /// </summary>
        Key,
        
        /// <summary>
        /// Specifies that the sticky note annotation is represented with the icon of NewParagraph style.
        /// </summary>
        NewParagraph,
        
        /// <summary>
        /// Specifies that the sticky note annotation is represented with the icon of Paragraph style.
        /// </summary>
        Paragraph
    }
}
