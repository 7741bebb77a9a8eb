/*
 * Declares a contract for views that expose the annotation they show.
 */
namespace Syncfusion.Maui.PdfViewer
{
    internal interface IAnnotationView
    {
        Annotation Annotation { get; }
    }
}
