// Stand-in for the control vendor's separator line between toolbar items.
namespace Syncfusion.Maui.Core.Internals
{
    using Microsoft.Maui.Graphics;

    /// <summary>A one-pixel line across the middle of its bounds, vertical or horizontal, in its colour.</summary>
    public partial class SeparatorView : SfView
    {
        readonly bool isVertical;
        Color color = Colors.LightGray;

        public SeparatorView(bool isVertical)
        {
            this.isVertical = isVertical;
            this.DrawingOrder = DrawingOrder.BelowContent;
            if (isVertical)
            {
                this.WidthRequest = 1;
            }
            else
            {
                this.HeightRequest = 1;
            }
        }

        public Color Color
        {
            get => this.color;
            set
            {
                this.color = value;
                this.InvalidateDrawable();
            }
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            canvas.StrokeColor = this.color;
            canvas.StrokeSize = 1;
            if (this.isVertical)
            {
                canvas.DrawLine(dirtyRect.Center.X, dirtyRect.Top, dirtyRect.Center.X, dirtyRect.Bottom);
            }
            else
            {
                canvas.DrawLine(dirtyRect.Left, dirtyRect.Center.Y, dirtyRect.Right, dirtyRect.Center.Y);
            }
        }
    }
}
