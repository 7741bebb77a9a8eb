/*
 * Hands MAUI's measure and arrange passes to the editor layout it was created for, so each editor
 * layout keeps its own sizing logic in LayoutMeasure and LayoutArrangeChildren and returns their
 * sizes unchanged.
 */
namespace Syncfusion.Maui.ImageEditor
{
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Layouts;

    /// <summary>
    /// Layout manager that hands measuring and arranging to the editor layout it serves.
    /// </summary>
    internal sealed class ImageEditorLayoutManager : LayoutManager
    {
        /// <summary>
        /// The same object given to the base constructor, kept with its editor type so that the
        /// editor's internal methods can be called.
        /// </summary>
        private readonly ImageEditorLayoutBase layout;

        internal ImageEditorLayoutManager(ImageEditorLayoutBase layout) : base(layout)
        {
            this.layout = layout;
        }

        public override Size Measure(double widthConstraint, double heightConstraint)
        {
            return this.layout.LayoutMeasure(widthConstraint, heightConstraint);
        }

        public override Size ArrangeChildren(Rect bounds)
        {
            return this.layout.LayoutArrangeChildren(bounds);
        }
    }
}
