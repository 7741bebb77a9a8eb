// Stands for the control vendor's core views (SfView, SfContentView, DrawingOrder, KeyboardKey, theme namespace)
// as far as the tree view part calls them; to be dropped once the core stand-in has them.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Core
{
    /// <summary>Where a view's own drawing goes relative to its children.</summary>
    public enum DrawingOrder
    {
        NoDraw,
        AboveContent,
        BelowContent,
    }

    /// <summary>A view that draws itself on a canvas through <see cref="OnDraw"/>.</summary>
    public partial class SfView : GraphicsView, IDrawable
    {
        public SfView()
        {
            this.Drawable = this;
        }

        public DrawingOrder DrawingOrder { get; set; } = DrawingOrder.NoDraw;

        public void InvalidateDrawable() => this.Invalidate();

        protected virtual void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
        }

        void IDrawable.Draw(ICanvas canvas, RectF dirtyRect) => this.OnDraw(canvas, dirtyRect);
    }

    /// <summary>A content view whose layout can be overridden through MeasureContent/ArrangeContent.</summary>
    public partial class SfContentView : ContentView
    {
        public DrawingOrder DrawingOrder { get; set; } = DrawingOrder.NoDraw;

        public void InvalidateDrawable()
        {
        }

        protected virtual Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            return base.MeasureOverride(widthConstraint, heightConstraint);
        }

        protected virtual Size ArrangeContent(Rect bounds)
        {
            return bounds.Size;
        }

        protected override Size MeasureOverride(double widthConstraint, double heightConstraint)
        {
            return this.MeasureContent(widthConstraint, heightConstraint);
        }

        protected override Size ArrangeOverride(Rect bounds)
        {
            var size = base.ArrangeOverride(bounds);
            this.ArrangeContent(new Rect(0, 0, size.Width, size.Height));
            return size;
        }
    }
}

namespace Syncfusion.Maui.Core.Internals
{
    /// <summary>Keys reported by keyboard events.</summary>
    public enum KeyboardKey
    {
        None,
        Enter,
        Space,
        Up,
        Down,
        Left,
        Right,
        Home,
        End,
        Tab,
        Escape,
    }
}

namespace Syncfusion.Maui.Core.Themes
{
    /// <summary>An element whose look comes from a theme resource dictionary.</summary>
    public partial interface IThemeElement
    {
    }
}
