// Stand-in for the control vendor's SfView measuring and arranging itself, written for the toolbar's callers in this repo:
// without a platform handler (headless tests and examples) MAUI measures a layout as empty and never arranges
// its children, so an SfView with no handler runs its own layout manager.
namespace Syncfusion.Maui.Core
{
    public partial class SfView
    {
        protected override Size MeasureOverride(double widthConstraint, double heightConstraint)
        {
            if (this.Handler is not null)
            {
                return base.MeasureOverride(widthConstraint, heightConstraint);
            }

            Thickness margin = this.Margin;
            Size size = ((Microsoft.Maui.ILayout)this).CrossPlatformMeasure(
                Math.Max(0, widthConstraint - margin.HorizontalThickness),
                Math.Max(0, heightConstraint - margin.VerticalThickness));
            this.DesiredSize = new Size(size.Width + margin.HorizontalThickness, size.Height + margin.VerticalThickness);
            return this.DesiredSize;
        }

        protected override Size ArrangeOverride(Rect bounds)
        {
            Size size = base.ArrangeOverride(bounds);
            if (this.Handler is null)
            {
                ((Microsoft.Maui.ILayout)this).CrossPlatformArrange(new Rect(Point.Zero, this.Frame.Size));
            }

            return size;
        }
    }
}
