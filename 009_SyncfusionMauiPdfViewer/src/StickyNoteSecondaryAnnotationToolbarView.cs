using System.Linq;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Inherits <see cref="SecondaryAnnotationToolbarView"/> with customized bottom toolbar properties depending on the selected sticky note annotation. 
    /// </summary>
    internal class StickyNoteSecondaryAnnotationToolbarView : SecondaryAnnotationToolbarView
    {
        /// <summary>
        /// Initializes the <see cref="StickyNoteSecondaryAnnotationToolbarView"/>.
        /// </summary>
        /// <param name="pdfviewer">The <see cref="CalvaRo"/>.</param>
        public StickyNoteSecondaryAnnotationToolbarView(CalvaRo pdfviewer) : base(pdfviewer, "StickyNoteAnnotationEditToolbar")
        {
            //Show the fill color customization option for sticky note annotation.
            var fillcolorview = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "FillColor")?.View;
            // The lookup matches the exact item Name. A null view at any step skips this block
            // silently.
            if (fillcolorview != null)
            {
                fillcolorview.IsVisible = true;
            }

            //Enable sticky note annotation editing tools
            var notesView = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "Notes")?.View;
            // The notes option is shown only in this toolbar among the views here.
            if (notesView != null)
            {
                notesView.IsVisible = true;
            }

            //Disable the stoke color customization option for sticky note because stoke color customization option is unsupported in sticky note annotation.
            var stokecolorview = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "StokeColor")?.View;
            // The lookup key is "StokeColor" exactly as spelled. It must equal the item's Name, or
            // the stroke colour option stays in its default state.
            if (stokecolorview != null)
            {
                stokecolorview.IsVisible = false;
            }

            //Disable the line thickness customization option for sticky note because line thickness customization option is unsupported in sticky note annotation.
            var thickness = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "Thickness")?.View;
            // Thickness is hidden as well. If this step is skipped because the item is not found,
            // the option keeps its default visibility.
            if (thickness != null)
            {
                thickness.IsVisible = false;
            }

            //Show the annotation type option for sticky note annotation
            var annotationtypeview = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "AnnotationType")?.View;
            // The annotation type option is shown regardless of which colour and thickness options
            // were hidden above.
            if (annotationtypeview != null)
            {
                annotationtypeview.IsVisible = true;
            }
        }

      
    }
}
