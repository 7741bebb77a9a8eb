// Stand-in for the control vendor's effects view (SfEffectsView: ripple and highlight on touch), written from its callers in this repo.
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Core
{
    [Flags]
    public enum SfEffects
    {
        None = 0,
        Highlight = 1,
        Ripple = 2,
        Selection = 4,
        Scale = 8,
        Rotation = 16,
    }

    public enum RippleStartPosition
    {
        Default,
        Touch,
        Left,
        Top,
        Right,
        Bottom,
    }

    /// <summary>
    /// A content view that draws a ripple or highlight over its content when touched or when
    /// <see cref="ApplyEffects"/> is called, and raises <see cref="AnimationCompleted"/> at the end.
    /// </summary>
    public partial class SfEffectsView : SfContentView, ITouchListener
    {
        /// <summary>
        /// The ripple always runs for this fixed 250 ms in this stub and RippleAnimationDuration is
        /// never read, unlike Syncfusion's SfEffectsView, which times the ripple by that property.
        /// </summary>
        const uint RippleDuration = 250;

        public static readonly BindableProperty TouchDownEffectsProperty =
            BindableProperty.Create(nameof(TouchDownEffects), typeof(SfEffects), typeof(SfEffectsView), SfEffects.Ripple);

        public static readonly BindableProperty RippleBackgroundProperty =
            BindableProperty.Create(nameof(RippleBackground), typeof(Brush), typeof(SfEffectsView), new SolidColorBrush(Color.FromRgba(0, 0, 0, 0x1F)));

        public static readonly BindableProperty HighlightBackgroundProperty =
            BindableProperty.Create(nameof(HighlightBackground), typeof(Brush), typeof(SfEffectsView), new SolidColorBrush(Color.FromRgba(0, 0, 0, 0x14)));

        SfEffects activeEffects;
        Point rippleCenter;
        double rippleProgress;

        public SfEffectsView()
        {
            this.DrawingOrder = DrawingOrder.AboveContent;
            this.AddTouchListener(this);
        }

        public event EventHandler AnimationCompleted;

        public SfEffects TouchDownEffects
        {
            get => (SfEffects)this.GetValue(TouchDownEffectsProperty);
            set => this.SetValue(TouchDownEffectsProperty, value);
        }

        public Brush RippleBackground
        {
            get => (Brush)this.GetValue(RippleBackgroundProperty);
            set => this.SetValue(RippleBackgroundProperty, value);
        }

        public Brush HighlightBackground
        {
            get => (Brush)this.GetValue(HighlightBackgroundProperty);
            set => this.SetValue(HighlightBackgroundProperty, value);
        }

        /// <summary>When true the view shows no effects for touches; effects come only from <see cref="ApplyEffects"/>.</summary>
        public bool ShouldIgnoreTouches { get; set; }

        /// <summary>Starts the given effects.</summary>
        public void ApplyEffects(SfEffects effects = SfEffects.Ripple, RippleStartPosition rippleStartPosition = RippleStartPosition.Default, System.Drawing.Point? rippleStartPoint = null, bool repeat = false)
        {
            // The repeat argument is ignored in this stub, so the ripple plays once, unlike
            // Syncfusion's SfEffectsView, which can repeat it.
            this.activeEffects = effects;
            this.rippleCenter = rippleStartPoint.HasValue
                ? new Point(rippleStartPoint.Value.X, rippleStartPoint.Value.Y)
                : this.StartPoint(rippleStartPosition);
            this.StartAnimation();
        }

        /// <summary>Removes the shown effects.</summary>
        public void Reset()
        {
            this.activeEffects = SfEffects.None;
            this.rippleProgress = 0;
            this.AbortAnimation(nameof(SfEffectsView));
            this.InvalidateDrawable();
        }

        void ITouchListener.OnTouch(PointerEventArgs e)
        {
            if (this.ShouldIgnoreTouches)
            {
                return;
            }

            if (e.Action == PointerActions.Pressed)
            {
                this.activeEffects = this.TouchDownEffects;
                this.rippleCenter = e.TouchPoint;
                this.StartAnimation();
            }
            else if (e.Action == PointerActions.Cancelled || e.Action == PointerActions.Exited)
            {
                this.Reset();
            }
        }

        Point StartPoint(RippleStartPosition position) => position switch
        {
            RippleStartPosition.Left => new Point(0, this.Height / 2),
            RippleStartPosition.Top => new Point(this.Width / 2, 0),
            RippleStartPosition.Right => new Point(this.Width, this.Height / 2),
            RippleStartPosition.Bottom => new Point(this.Width / 2, this.Height),
            _ => new Point(this.Width / 2, this.Height / 2),
        };

        void StartAnimation()
        {
            if (this.Handler == null)
            {
                // Nothing animates without a platform: show the end state at once.
                this.rippleProgress = 1;
                this.InvalidateDrawable();
                this.AnimationCompleted?.Invoke(this, EventArgs.Empty);
                return;
            }

            this.rippleProgress = 0;
            new Animation(v =>
            {
                this.rippleProgress = v;
                this.InvalidateDrawable();
            }).Commit(this, nameof(SfEffectsView), length: RippleDuration, finished: (v, cancelled) =>
            {
                if (!cancelled)
                {
                    this.AnimationCompleted?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // Only Highlight, Selection and Ripple are drawn in this stub, and Scale and Rotation
            // show nothing, unlike Syncfusion's SfEffectsView, which scales or rotates the content
            // for them.
            if ((this.activeEffects & SfEffects.Highlight) != 0 || (this.activeEffects & SfEffects.Selection) != 0)
            {
                canvas.SetFillPaint(this.HighlightBackground, dirtyRect);
                canvas.FillRectangle(dirtyRect);
            }

            if ((this.activeEffects & SfEffects.Ripple) != 0 && this.rippleProgress > 0)
            {
                double far = Math.Max(
                    Math.Max(this.rippleCenter.Distance(new Point(0, 0)), this.rippleCenter.Distance(new Point(dirtyRect.Width, 0))),
                    Math.Max(this.rippleCenter.Distance(new Point(0, dirtyRect.Height)), this.rippleCenter.Distance(new Point(dirtyRect.Width, dirtyRect.Height))));
                canvas.SetFillPaint(this.RippleBackground, dirtyRect);
                canvas.FillCircle((float)this.rippleCenter.X, (float)this.rippleCenter.Y, (float)(far * this.rippleProgress));
            }
        }
    }
}
