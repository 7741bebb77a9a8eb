/*
 * Sets up the stamp edit toolbar after the base constructor, hiding Thickness, showing Opacity
 * with its own margin, and showing AnnotationType.
 */
using System.Linq;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    internal class StampSecondaryAnnotationToolbarView : SecondaryAnnotationToolbarView
    {
        public StampSecondaryAnnotationToolbarView(CalvaRo pdfviewer) : base(pdfviewer, "StampAnnotationEditToolbar")
        {
            ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "Thickness")?.View?.IsVisible = false;
            // The Opacity view is held in a variable because two of its properties are set, and
            // the check below skips both when the item or view is absent.
            var opacityView = ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "Opacity")?.View;
            if (opacityView != null)
            {
                opacityView.IsVisible = true;
                // Thickness takes left, top, right and bottom, so this gives 0 on the left and 16
                // on the other three sides.
                opacityView.Margin = new Microsoft.Maui.Thickness(0, 16, 16, 16);
            }
            ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "AnnotationType")?.View?.IsVisible = true;
        }
    }
}
