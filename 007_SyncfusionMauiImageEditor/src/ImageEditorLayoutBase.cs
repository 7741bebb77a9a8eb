namespace Syncfusion.Maui.ImageEditor
{
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Base of the editor's layouts; measuring and arranging go through <see cref="ImageEditorLayoutManager"/>
    /// to <see cref="LayoutMeasure"/> and <see cref="LayoutArrangeChildren"/>.
    /// </summary>
    internal abstract class ImageEditorLayoutBase : Layout
    {
        /// <summary>
        /// Measures the children within the constraints.
        /// </summary>
        internal abstract Size LayoutMeasure(double widthConstraint, double heightConstraint);

        /// <summary>
        /// Arranges the children within the bounds.
        /// </summary>
        internal abstract Size LayoutArrangeChildren(Rect bounds);

        /// <summary>
        /// Without a platform handler MAUI measures a layout as empty, so the layout manager is run
        /// here.
        /// </summary>
        protected override Size MeasureOverride(double widthConstraint, double heightConstraint)
        {
            if (this.Handler is not null)
            {
                return base.MeasureOverride(widthConstraint, heightConstraint);
            }

            Microsoft.Maui.Thickness margin = this.Margin;
            Size size = ((Microsoft.Maui.ILayout)this).CrossPlatformMeasure(
                System.Math.Max(0, widthConstraint - margin.HorizontalThickness),
                System.Math.Max(0, heightConstraint - margin.VerticalThickness));
            this.DesiredSize = new Size(size.Width + margin.HorizontalThickness, size.Height + margin.VerticalThickness);
            return this.DesiredSize;
        }

        /// <summary>
        /// Without a platform handler MAUI never arranges a layout's children, so the layout manager
        /// is run here.
        /// </summary>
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
