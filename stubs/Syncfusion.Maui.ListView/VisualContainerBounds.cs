// Stand-in for the vendor's list view visual container: the bounds of the rows' area, which the PDF viewer reads to size its stamp lists.
namespace Syncfusion.Maui.ListView
{
    using Microsoft.Maui.Graphics;

    public partial class VisualContainer
    {
        /// <summary>The area the rows are laid out in.</summary>
        public Rect Bounds { get; internal set; }
    }

    public partial class SfListView
    {
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            this.visualContainer.Bounds = new Rect(0, 0, width, height);
        }
    }
}
