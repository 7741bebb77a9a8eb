/*
 * Adjusts the underline edit toolbar once the base constructor has run, showing or hiding named
 * items of the scrollable toolbar.
 */
using System.Linq;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    internal class UnderlineAnnotationToolbarView : SecondaryAnnotationToolbarView
    {
        public UnderlineAnnotationToolbarView(CalvaRo pdfviewer) : base(pdfviewer, "UnderlineAnnotationEditToolbar")
        {
            // FillColor and AnnotationType are shown while StokeColor and Thickness are hidden; a
            // null toolbar, list, match or view skips that line without error.
            ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "FillColor")?.View?.IsVisible = true;
            ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "StokeColor")?.View?.IsVisible = false;
            ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "Thickness")?.View?.IsVisible = false;
            ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "AnnotationType")?.View?.IsVisible = true;
        }
    }
}
