using System.Linq;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Inherits <see cref="SecondaryAnnotationToolbarView"/> with customized bottom toolbar properties depending on the selected ink annotation shape. 
    /// </summary>   
    internal class InkSecondaryAnnotationToolbarView : SecondaryAnnotationToolbarView
    {
        /// <summary>
        /// Initializes the <see cref="InkSecondaryAnnotationToolbarView"/>.
        /// </summary>
        /// <param name="pdfviewer">The <see cref="CalvaRo"/>.</param>
        public InkSecondaryAnnotationToolbarView(CalvaRo pdfviewer) : base(pdfviewer, "InkAnnotationEditToolbar")
        {
            //Show the annotation type option for ink annotation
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
