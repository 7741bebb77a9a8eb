// Stand-ins for the control vendor's icon button, icon view, effects view and interactive scroll view,
// written from the toolbar's callers in this repo until the core stand-in has them.
namespace Syncfusion.Maui.Core
{
    /// <summary>Built-in icons drawn by <see cref="SfIconView"/>.</summary>
    public enum SfIcon
    {
        Forward,
        Upward,
    }

    /// <summary>Text settings of an icon view.</summary>
    public partial class TextStyle
    {
        public Color TextColor { get; set; }

        public double FontSize { get; set; } = 14;
    }

    /// <summary>A button that shows an icon view in its middle.</summary>
    public partial class SfIconButton : SfContentView
    {
        public SfIconButton(View icon, bool isVisible = true, bool isEnabled = true, bool isClickable = true)
        {
            this.Content = icon;
            this.IsVisible = isVisible;
            this.IsEnabled = isEnabled;
            this.InputTransparent = !isClickable;
        }

        /// <summary>Recolours the icon.</summary>
        public void UpdateIconColor(Color color)
        {
            if (this.Content is SfIconView iconView)
            {
                iconView.IconColor = color;
            }
            else if (this.Content is Label label)
            {
                label.TextColor = color;
            }
        }
    }

    /// <summary>Draws a built-in icon as an arrow in the middle of its bounds.</summary>
    public partial class SfIconView : SfView
    {
        public SfIconView(SfIcon icon, TextStyle textStyle, string text, Color iconColor, Color textColor, bool isRtl = false, bool isRTLIcon = false, object tag = null, bool isVisibleText = false, Syncfusion.Maui.Graphics.Internals.SemanticsNode semanticsNode = null)
        {
            this.Icon = icon;
            this.IconColor = iconColor;
            this.IconSize = textStyle?.FontSize ?? 24;
            this.DrawingOrder = DrawingOrder.AboveContent;
        }

        public SfIcon Icon { get; }

        public Color IconColor { get; set; }

        public double IconSize { get; set; }

        public double SelectionCornerRadius { get; set; }

        public bool IsLiquidGlassInteractionEnabled { get; set; }

        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            return new Size(this.IconSize, this.IconSize);
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            float half = (float)this.IconSize / 4;
            var c = dirtyRect.Center;
            canvas.StrokeColor = this.IconColor;
            canvas.StrokeSize = 2;
            if (this.Icon == SfIcon.Forward)
            {
                canvas.DrawLine(c.X - half, c.Y - half, c.X + half, c.Y);
                canvas.DrawLine(c.X + half, c.Y, c.X - half, c.Y + half);
            }
            else
            {
                canvas.DrawLine(c.X - half, c.Y + half, c.X, c.Y - half);
                canvas.DrawLine(c.X, c.Y - half, c.X + half, c.Y + half);
            }
        }
    }

    /// <summary>Shows press and selection effects over its content; this stand-in keeps only the state.</summary>
    public partial class SfEffectsView : SfContentView
    {
        public event EventHandler AnimationCompleted;

        public bool ShouldIgnoreTouches { get; set; }

        public double RippleAnimationDuration { get; set; } = 350;

        public Brush RippleBackground { get; set; }

        /// <summary>Gets a value indicating whether an effect is shown.</summary>
        public bool IsEffectApplied { get; private set; }

        /// <summary>Shows the effects; with no animation here, they complete at once.</summary>
        public void ApplyEffects()
        {
            this.IsEffectApplied = true;
            this.AnimationCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Removes any shown effect.</summary>
        public void Reset()
        {
            this.IsEffectApplied = false;
        }
    }
}

namespace Syncfusion.Maui.Core.Internals
{
    /// <summary>Scroll offsets and their change.</summary>
    public partial class ScrollChangedEventArgs : EventArgs
    {
        public ScrollChangedEventArgs(double scrollX, double scrollY, double horizontalChange, double verticalChange)
        {
            this.ScrollX = scrollX;
            this.ScrollY = scrollY;
            this.HorizontalChange = horizontalChange;
            this.VerticalChange = verticalChange;
        }

        public double ScrollX { get; }

        public double ScrollY { get; }

        public double HorizontalChange { get; }

        public double VerticalChange { get; }
    }

    /// <summary>A scroll view that reports its offset changes through <see cref="ScrollChanged"/>.</summary>
    public partial class SfInteractiveScrollView : ScrollView
    {
        double lastX;
        double lastY;

        public SfInteractiveScrollView()
        {
            this.Scrolled += (s, e) =>
            {
                var args = new ScrollChangedEventArgs(e.ScrollX, e.ScrollY, e.ScrollX - this.lastX, e.ScrollY - this.lastY);
                this.lastX = e.ScrollX;
                this.lastY = e.ScrollY;
                this.ScrollChanged?.Invoke(this, args);
            };
        }

        public event EventHandler<ScrollChangedEventArgs> ScrollChanged;
    }
}
