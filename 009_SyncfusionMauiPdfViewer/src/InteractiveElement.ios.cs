/*
 * A view element that carries its unscaled bounds and a page number that can only be set.
 */
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    internal class InteractiveElement : Syncfusion.Maui.Core.SfView
    {
        internal Rect UnscaledBounds { get; set; }

        int pageNumber;
        internal int PageNumber { set { pageNumber = value; } }
    }
}
