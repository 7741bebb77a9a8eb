// Stand-in for the control vendor's pointer position lookup (PointerEventArgs.GetPosition), written from the rich text editor's callers in this repo.
namespace Syncfusion.Maui.Core.Internals
{
    public partial class PointerEventArgs
    {
        /// <summary>
        /// Gets the touch point relative to the element; touches are reported to a listener in its
        /// own coordinates, so for the listening element this is the touch point.
        /// </summary>
        public Point? GetPosition(Element relativeTo)
        {
            return this.TouchPoint;
        }
    }
}
