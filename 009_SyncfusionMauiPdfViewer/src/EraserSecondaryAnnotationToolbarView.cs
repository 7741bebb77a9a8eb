using System.Linq;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Inherits <see cref="SecondaryAnnotationToolbarView"/> with customized bottom toolbar properties depending on the selected eraser. 
    /// </summary>
    internal class EraserSecondaryAnnotationToolbarView : SecondaryAnnotationToolbarView
    {
        /// <summary>
        /// Initializes the <see cref="EraserSecondaryAnnotationToolbarView"/>.
        /// </summary>
        /// <param name="pdfviewer">The <see cref="CalvaRo"/>.</param>
        public EraserSecondaryAnnotationToolbarView(CalvaRo pdfviewer) : base(pdfviewer, "EraserEditToolbar")
        {
            //Disable the fill color customization option because, the fill
            //color customization option cannot be used in eraser tool.
            var fillcolorview = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "FillColor")?.View;
            // If no "FillColor" item is found, nothing is hidden and the option stays as the base
            // view left it. The name must match the toolbar item's Name exactly.
            if (fillcolorview != null)
            {
                fillcolorview.IsVisible = false;
            }

            //Disable the Stoke color customization option because, the Stoke
            //color customization option cannot be used in eraser tool.
            var stokecolorview = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "StokeColor")?.View;
            // The lookup key is "StokeColor" exactly as spelled. It must equal the item's Name, or
            // this hide step is silently skipped.
            if (stokecolorview != null)
            {
                stokecolorview.IsVisible = false;
            }

            //Show the annotation type option for the eraser tool.
            var annotationtypeview = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "AnnotationType")?.View;
            // Hiding colour options does not hide the annotation type option. It is shown here
            // separately, and each block works independently of the others.
            if (annotationtypeview != null)
            {
                annotationtypeview.IsVisible = true;
            }
        }

      
    }
}
