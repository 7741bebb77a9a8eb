// Stand-in for the control vendor's interactive scroll view: the members the PDF viewer's scroll view calls.
namespace Syncfusion.Maui.Core.Internals
{
    public partial class SfInteractiveScrollView
    {
        /// <summary>
        /// The pan and zoom listener the scroll view hands gestures to; a derived view clears it when it unloads.
        /// </summary>
        protected object m_panZoomListener;

        /// <summary>
        /// Horizontal and vertical scroll position as a share of the extent, kept across a zoom.
        /// </summary>
        protected double ScrollXProportion { get; set; }

        protected double ScrollYProportion { get; set; }

        /// <summary>
        /// Scrolls to the offset without waiting for the scroll to finish.
        /// </summary>
        public void ScrollTo(double x, double y, bool animated)
        {
            _ = this.ScrollToAsync(x, y, animated);
        }
    }
}
