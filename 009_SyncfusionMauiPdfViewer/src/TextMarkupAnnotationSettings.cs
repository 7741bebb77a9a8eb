namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides settings for text markup annotations in the PDF viewer.
    /// </summary>
    public sealed class TextMarkupAnnotationSettings : AnnotationAppearanceSettings
    {
    }
}
