// Stand-in for the control vendor's shape canvas: the tap hooks a PDF page's canvas overrides for polygon and polyline drawing.
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Core.Annotations
{
    public partial class ShapeCanvas
    {
        /// <summary>Whether the tap that adds a polygon or polyline point landed on the page where the shape began.</summary>
        internal virtual bool IsTappedOnSamePage(TapEventArgs e) => true;

        /// <summary>Forgets the page of the shape being drawn.</summary>
        internal virtual void ResetTappedPageNumber(TapEventArgs e)
        {
        }
    }
}

namespace Syncfusion.Maui.Core.Annotations
{
    public partial class AnnotationCanvas
    {
        /// <summary>Whether a press has started a drawing on the canvas.</summary>
        protected bool IsPressed { get; set; }

        /// <summary>Whether the pointer moved after the press, so the drawing is a drag and not a tap.</summary>
        protected bool IsMoved { get; set; }
    }
}
