namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// How an inserted image is kept in the content.
    /// </summary>
    public enum RichTextEditorImageFormat
    {
        Base64,
        Url,
    }

    /// <summary>
    /// An image to insert into the editor, with its size (a size of zero or less keeps the image's own).
    /// </summary>
    public class RichTextEditorImageSource
    {
        /// <summary>Gets or sets the image.</summary>
        public ImageSource Source { get; set; }

        /// <summary>Gets or sets the width of the inserted image.</summary>
        public double Width { get; set; } = -1;

        /// <summary>Gets or sets the height of the inserted image.</summary>
        public double Height { get; set; } = -1;

        /// <summary>Gets or sets how the image is kept in the content.</summary>
        public RichTextEditorImageFormat ImageFormat { get; set; }
    }
}
