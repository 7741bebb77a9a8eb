using System.Linq;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Inherits <see cref="SecondaryAnnotationToolbarView"/> with customized bottom toolbar properties depending on the selected polygon shape. 
    /// </summary>
    internal class PolygonSecondaryAnnotationToolbarView : SecondaryAnnotationToolbarView
    {
        /// <summary>
        /// Initializes the <see cref="PolygonSecondaryAnnotationToolbarView"/>.
        /// </summary>
        /// <param name="pdfviewer">The <see cref="CalvaRo"/>.</param>
        public PolygonSecondaryAnnotationToolbarView(CalvaRo pdfviewer) : base(pdfviewer, "PolygonAnnotationEditToolbar")
        {
            //Show the fill color customization option for polygon annotation
            var fillcolorView = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "FillColor")?.View;
            // The lookup matches the item Name exactly and takes the first match. A missing
            // toolbar, item list or item gives null, so renaming "FillColor" elsewhere silently
            // leaves this option in its default state.
            if (fillcolorView != null)
            {
                fillcolorView.IsVisible = true;
            }

            //Show the annotation type option for polygon annotation
            var annotationtypeview = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "AnnotationType")?.View;
            // Each option is looked up again rather than reused, so the order of these blocks does
            // not matter.
            if (annotationtypeview != null)
            {
                annotationtypeview.IsVisible = true;
            }
        }

      
    }
}
