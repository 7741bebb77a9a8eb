using System.Linq;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Inherits <see cref="SecondaryAnnotationToolbarView"/> with customized bottom toolbar properties depending on the selected polyline shape. 
    /// </summary>
    internal class PolylineSecondaryAnnotationToolbarView : SecondaryAnnotationToolbarView
    {
        /// <summary>
        /// Initializes the <see cref="PolylineSecondaryAnnotationToolbarView"/>.
        /// </summary>
        /// <param name="pdfviewer">The <see cref="CalvaRo"/>.</param>
        public PolylineSecondaryAnnotationToolbarView(CalvaRo pdfviewer) : base(pdfviewer, "PolylineAnnotationEditToolbar")
        {
            //Show the annotation type option for polyline annotation
            var annotationtypeview = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "AnnotationType")?.View;
            // A null view means no "AnnotationType" item was found, and the step is skipped
            // without error. The name must match the toolbar item's Name exactly.
            if (annotationtypeview != null)
            {
                // Only visibility is set here, so the item keeps whatever enabled state and
                // handlers the base view gave it.
                annotationtypeview.IsVisible = true;
            }
        }

       
    }
}
