// Stand-in for the control vendor's tooltip (SfTooltip, TooltipHelper, TooltipPosition), written from its callers in this repo.
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Core
{
    public enum TooltipPosition
    {
        Auto,
        Top,
        Bottom,
        Left,
        Right,
    }

    /// <summary>
    /// A tooltip box: holds the content shown next to a target and the side it is shown on.
    /// The caller hosts it (for example in a popup) and shows or hides it.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public partial class SfTooltip : ContentView
    {
        public SfTooltip()
        {
            this.IsVisible = false;
        }

        public TooltipPosition Position { get; set; } = TooltipPosition.Auto;

        /// <summary>Milliseconds the tooltip stays; 0 keeps it until hidden.</summary>
        public int Duration { get; set; }

        /// <summary>Rectangle of the target the tooltip points at.</summary>
        public Rect TargetRect { get; private set; }

        public void Show(Rect targetRect, bool animated = false)
        {
            this.TargetRect = targetRect;
            this.IsVisible = true;
        }

        public void Hide(bool animated)
        {
            this.IsVisible = false;
        }
    }
}

namespace Syncfusion.Maui.Core.Internals
{
    /// <summary>Draws a tooltip (a rounded box with text) on a view's canvas, next to a pointer rectangle.</summary>
    public partial class TooltipHelper
    {
        const float Gap = 4;
        const float CornerRadius = 4;

        readonly Action invalidate;
        bool isShown;
        Rect frame;
        Rect pointerRect;

        public TooltipHelper(Action invalidate)
        {
            this.invalidate = invalidate;
        }

        public Brush Background { get; set; } = new SolidColorBrush(Color.FromArgb("#1C1B1F"));

        public Color TextColor { get; set; } = Colors.White;

        public double FontSize { get; set; } = 14;

        public Thickness Padding { get; set; } = new Thickness(8);

        public TooltipPosition Position { get; set; } = TooltipPosition.Top;

        public string Text { get; set; }

        /// <summary>Shows the tooltip for the pointer rectangle, kept inside the frame.</summary>
        public void Show(Rect frame, Rect pointerRect, bool animated)
        {
            this.frame = frame;
            this.pointerRect = pointerRect;
            this.isShown = !string.IsNullOrEmpty(this.Text);
            this.invalidate?.Invoke();
        }

        public void Hide(bool animated)
        {
            if (this.isShown)
            {
                this.isShown = false;
                this.invalidate?.Invoke();
            }
        }

        /// <summary>The box of the tooltip for the last <see cref="Show"/>.</summary>
        public Rect GetTooltipRect()
        {
            Size text = StringExtensions.Measure(this.Text ?? string.Empty, this.FontSize);
            double width = text.Width + this.Padding.HorizontalThickness;
            double height = text.Height + this.Padding.VerticalThickness;
            double x, y;
            switch (this.Position)
            {
                case TooltipPosition.Bottom:
                    x = this.pointerRect.Center.X - (width / 2);
                    y = this.pointerRect.Bottom + Gap;
                    break;
                case TooltipPosition.Left:
                    x = this.pointerRect.Left - Gap - width;
                    y = this.pointerRect.Center.Y - (height / 2);
                    break;
                case TooltipPosition.Right:
                    x = this.pointerRect.Right + Gap;
                    y = this.pointerRect.Center.Y - (height / 2);
                    break;
                default:
                    x = this.pointerRect.Center.X - (width / 2);
                    y = this.pointerRect.Top - Gap - height;
                    break;
            }

            if (this.frame.Width > 0)
            {
                x = Math.Max(this.frame.Left, Math.Min(x, this.frame.Right - width));
            }

            if (this.frame.Height > 0)
            {
                y = Math.Max(this.frame.Top, Math.Min(y, this.frame.Bottom - height));
            }

            return new Rect(x, y, width, height);
        }

        public void Draw(ICanvas canvas)
        {
            if (!this.isShown || canvas == null)
            {
                return;
            }

            Rect box = this.GetTooltipRect();
            canvas.SaveState();
            canvas.SetFillPaint(this.Background, box);
            canvas.FillRoundedRectangle(box, (double)CornerRadius);
            canvas.FontColor = this.TextColor;
            canvas.FontSize = (float)this.FontSize;
            canvas.DrawString(this.Text, (float)box.X, (float)box.Y, (float)box.Width, (float)box.Height, HorizontalAlignment.Center, VerticalAlignment.Center);
            canvas.RestoreState();
        }
    }
}
