// Stand-in for the control vendor's drawable view (SfDrawableView), written from its callers in this repo.
namespace Syncfusion.Maui.Core
{
    /// <summary>
    /// A graphics view that draws itself through <see cref="OnDraw"/>.
    /// </summary>
    public partial class SfDrawableView : GraphicsView, IDrawable
    {
        public SfDrawableView()
        {
            this.Drawable = this;
        }

        /// <summary>Asks for the view to be drawn again.</summary>
        public void InvalidateDrawable()
        {
            this.Invalidate();
        }

        protected virtual void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
        }

        void IDrawable.Draw(ICanvas canvas, RectF dirtyRect)
        {
            this.OnDraw(canvas, dirtyRect);
        }
    }
}
