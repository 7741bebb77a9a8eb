// Stand-in for the control vendor's core view base (SfView), written from its callers in this repo.
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Core
{
    /// <summary>
    /// Order in which a view's own drawing is made relative to its children.
    /// </summary>
    public enum DrawingOrder
    {
        NoDraw,
        BelowContent,
        AboveContent,
        AboveContentWithTouch,
        AboveNativeView,
        AboveRenderer,
    }

    /// <summary>
    /// A layout that holds children, measures and arranges them through <see cref="MeasureContent"/>
    /// and <see cref="ArrangeContent"/>, and draws itself through <see cref="OnDraw"/>.
    /// </summary>
    public partial class SfView : Layout, IDrawable
    {
        DrawingOrder drawingOrder = DrawingOrder.NoDraw;
        List<SemanticsNode> semanticsNodes;
        Size semanticsSize = Size.Zero;

        /// <summary>Raised when the view asks to be drawn again.</summary>
        internal event EventHandler DrawableInvalidated;

        public DrawingOrder DrawingOrder
        {
            get => this.drawingOrder;
            set
            {
                if (this.drawingOrder != value)
                {
                    this.drawingOrder = value;
                    this.InvalidateDrawable();
                }
            }
        }

        public bool ClipToBounds
        {
            get => this.IsClippedToBounds;
            set => this.IsClippedToBounds = value;
        }

        /// <summary>Asks for the view to be drawn again.</summary>
        public void InvalidateDrawable()
        {
            this.DrawableInvalidated?.Invoke(this, EventArgs.Empty);
            this.Handler?.Invoke(nameof(IGraphicsView.Invalidate));
        }

        /// <summary>Draws the view's own content.</summary>
        protected virtual void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
        }

        void IDrawable.Draw(ICanvas canvas, RectF dirtyRect)
        {
            if (this.drawingOrder == DrawingOrder.NoDraw)
            {
                return;
            }

            canvas.SaveState();
            if (this.IsClippedToBounds)
            {
                canvas.ClipRectangle(dirtyRect);
            }

            this.OnDraw(canvas, dirtyRect);
            canvas.RestoreState();
        }

        /// <summary>Measures the children and returns the size the view wants.</summary>
        protected virtual Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            double width = 0, height = 0;
            foreach (IView child in this.Children)
            {
                if (child.Visibility == Visibility.Collapsed)
                {
                    continue;
                }

                Size size = child.Measure(widthConstraint, heightConstraint);
                width = Math.Max(width, size.Width);
                height = Math.Max(height, size.Height);
            }

            return new Size(
                double.IsFinite(widthConstraint) ? widthConstraint : width,
                double.IsFinite(heightConstraint) ? heightConstraint : height);
        }

        /// <summary>Arranges the children inside the given bounds.</summary>
        protected virtual Size ArrangeContent(Rect bounds)
        {
            foreach (IView child in this.Children)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    child.Arrange(bounds);
                }
            }

            return bounds.Size;
        }

        /// <summary>Accessibility nodes for drawn content; null when the view has none.</summary>
        protected virtual List<SemanticsNode> GetSemanticsNodesCore(double width, double height)
        {
            return null;
        }

        /// <summary>Brings an accessibility node into view; views that scroll override it.</summary>
        protected virtual void ScrollToCore(SemanticsNode node)
        {
        }

        /// <summary>Drops the cached accessibility nodes so they are built again on next use.</summary>
        public void InvalidateSemantics()
        {
            this.semanticsNodes = null;
            this.semanticsSize = Size.Zero;
        }

        /// <summary>The accessibility nodes of the view for its current size.</summary>
        internal List<SemanticsNode> GetSemanticsNodes(double width, double height)
        {
            Size size = new Size(width, height);
            if (this.semanticsNodes == null || this.semanticsSize != size)
            {
                this.semanticsNodes = this.GetSemanticsNodesCore(width, height);
                this.semanticsSize = size;
            }

            return this.semanticsNodes;
        }

        protected override ILayoutManager CreateLayoutManager()
        {
            return new SfViewLayoutManager(this);
        }

        /// <summary>Measure step of the layout; by default <see cref="MeasureContent"/>.</summary>
        internal virtual Size LayoutMeasure(double widthConstraint, double heightConstraint) => this.MeasureContent(widthConstraint, heightConstraint);

        /// <summary>Arrange step of the layout; by default <see cref="ArrangeContent"/>.</summary>
        internal virtual Size LayoutArrangeChildren(Rect bounds) => this.ArrangeContent(bounds);

        /// <summary>Layout manager handing measure and arrange to the view's own overrides.</summary>
        sealed class SfViewLayoutManager : ILayoutManager
        {
            readonly SfView view;

            internal SfViewLayoutManager(SfView view)
            {
                this.view = view;
            }

            public Size Measure(double widthConstraint, double heightConstraint)
            {
                Thickness padding = this.view.Padding;
                Size content = this.view.LayoutMeasure(
                    Math.Max(0, widthConstraint - padding.HorizontalThickness),
                    Math.Max(0, heightConstraint - padding.VerticalThickness));
                IView v = this.view;
                double width = LayoutManager.ResolveConstraints(widthConstraint, v.Width, content.Width + padding.HorizontalThickness, v.MinimumWidth, v.MaximumWidth);
                double height = LayoutManager.ResolveConstraints(heightConstraint, v.Height, content.Height + padding.VerticalThickness, v.MinimumHeight, v.MaximumHeight);
                return new Size(width, height);
            }

            public Size ArrangeChildren(Rect bounds)
            {
                Thickness padding = this.view.Padding;
                Rect inner = new Rect(
                    bounds.X + padding.Left,
                    bounds.Y + padding.Top,
                    Math.Max(0, bounds.Width - padding.HorizontalThickness),
                    Math.Max(0, bounds.Height - padding.VerticalThickness));
                this.view.LayoutArrangeChildren(inner);
                return bounds.Size;
            }
        }
    }
}
