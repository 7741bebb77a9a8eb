/*
 * Adjusts the highlight edit toolbar after the base constructor, which runs first, has set it up:
 * named items of the scrollable toolbar are shown or hidden.
 */
using System.Linq;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    internal class HighlightAnnotationToolbarView : SecondaryAnnotationToolbarView
    {
        public HighlightAnnotationToolbarView(CalvaRo pdfviewer) : base(pdfviewer, "HighlightAnnotationEditToolbar")
        {
            // Each lookup takes the first SfToolbarItem with the given name; if the toolbar, its
            // items, the match or its view is null, the assignment is skipped without error.
            ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "FillColor")?.View?.IsVisible = true;
            ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "StokeColor")?.View?.IsVisible = false;
            ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "Thickness")?.View?.IsVisible = false;
            ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "AnnotationType")?.View?.IsVisible = true;

        }
    }
}
