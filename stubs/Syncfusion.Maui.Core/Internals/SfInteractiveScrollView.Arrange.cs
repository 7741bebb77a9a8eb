// Stand-in for the control vendor's zoomable scroll view (SfInteractiveScrollView): without a platform scroll view (no handler) it lays its content out itself, as the image editor's callers need.
namespace Syncfusion.Maui.Core.Internals
{
    public partial class SfInteractiveScrollView
    {
        protected override Size ArrangeOverride(Rect bounds)
        {
            Size size = base.ArrangeOverride(bounds);
            if (this.Handler == null && this.Content is IView content)
            {
                content.Measure(bounds.Width, bounds.Height);
                content.Arrange(new Rect(0, 0, bounds.Width, bounds.Height));
            }

            return size;
        }
    }
}
