/*
 * Draws a spinning arc for the tree view's loading state. Setting InProgress passes the change to
 * a ProgressIndicatorViewAnimation, which runs the "SweepAnimate" animation on this view and calls
 * InvalidateDrawable each tick. OnDraw then strokes the arc between that animation's current
 * angles in the tree view's ProgressIndicatorColor. When the view loses its window, a running
 * sweep is aborted.
 */
namespace Syncfusion.Maui.TreeView
{
    internal sealed class ProgressIndicator : SfView
    {
        #region Internal Variables

        internal ProgressIndicatorViewAnimation ProgressIndicatorViewAnimation;
        private bool inProgress = false;

        #endregion

        #region Constructor

        public ProgressIndicator(SfTreeView treeView)
        {
            ProgressIndicatorViewAnimation = new ProgressIndicatorViewAnimation(this);
            DrawingOrder = Core.DrawingOrder.AboveContent;
            TreeView = treeView;
            HeightRequest = 34;
            WidthRequest = 34;
            Margin = new Thickness(0, 8);
        }

        #endregion

        #region Properties

        internal SfTreeView TreeView { get; set; }

        internal bool InProgress
        {
            set
            {
                // Only a change is passed on; the animation starts a sweep on true and resets to
                // its initial arc on false.
                if (inProgress != value)
                {
                    inProgress = value;
                    ProgressIndicatorViewAnimation.InProgress = value;
                }
            }
        }

        #endregion

        #region Overrides

        protected sealed override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            canvas.StrokeColor = TreeView.ProgressIndicatorColor;
            canvas.StrokeSize = 2;
            // The arc's box is a fixed 16 by 16 placed at a quarter of the dirty rect's width and
            // height; for a 34 by 34 rect that offset is 8.5, which roughly centres the arc.
            canvas.DrawArc(new Rect(dirtyRect.Width / 4, dirtyRect.Height / 4, 16, 16), ProgressIndicatorViewAnimation.StartAngle, ProgressIndicatorViewAnimation.EndAngle, true, false);
        }

        protected sealed override void OnPropertyChanged(string propertyName = null)
        {
            if (propertyName == "Window")
            {
                if (this.Window == null)
                {
                    // The abort matters because a sweep that completes normally starts the next
                    // one, so without it the loop would keep running after the view leaves its
                    // window.
                    if (this.AnimationIsRunning("SweepAnimate"))
                    {
                        this.AbortAnimation("SweepAnimate");
                    }
                }
            }

            base.OnPropertyChanged(propertyName);
        }

        #endregion
    }
}
