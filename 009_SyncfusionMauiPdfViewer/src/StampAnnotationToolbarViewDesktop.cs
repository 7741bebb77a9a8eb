/*
 * Desktop stamp annotation edit toolbar: the shared annotation toolbar, unchanged, under its own
 * name.
 */
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class StampAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
    {
        public StampAnnotationToolbarViewDesktop(CalvaRo e) : base(e, "StampAnnotationEditToolbar")
        {
        }
    }
}
