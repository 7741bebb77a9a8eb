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
    }
}
