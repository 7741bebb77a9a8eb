// Stand-in for the control vendor's zoomable scroll view (SfInteractiveScrollView), written from its callers in this repo.
// Built on MAUI's ScrollView: zoom scales the content and widens the scrollable extent; pinches zoom.
namespace Syncfusion.Maui.Core.Internals
{
    public enum ZoomLocation
    {
        NoChange,
        Center,
        TopLeft,
    }

    /// <summary>Data of a zoom step.</summary>
    public partial class ZoomEventArgs : EventArgs
    {
        public ZoomEventArgs(double zoomFactor, Point zoomOrigin)
        {
            this.ZoomFactor = zoomFactor;
            this.ZoomOrigin = zoomOrigin;
        }

        public double ZoomFactor { get; }

        public Point ZoomOrigin { get; }
    }

    /// <summary>Data of a scroll position change.</summary>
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

    /// <summary>A scroll view whose content can also be zoomed.</summary>
    public partial class SfInteractiveScrollView : ScrollView
    {
        double zoomFactor = 1;
        double pinchStartZoom = 1;
        double lastScrollX;
        double lastScrollY;
        readonly PinchGestureRecognizer pinch = new();

        public SfInteractiveScrollView()
        {
            this.Orientation = ScrollOrientation.Both;
            this.Scrolled += this.OnScrolled;
            this.pinch.PinchUpdated += this.OnPinchUpdated;
            this.GestureRecognizers.Add(this.pinch);
        }

        public event EventHandler<ZoomEventArgs> ZoomStarted;

        public event EventHandler<ZoomEventArgs> ZoomChanged;

        public event EventHandler<ZoomEventArgs> ZoomEnded;

        public event EventHandler<ScrollChangedEventArgs> ScrollChanged;

        /// <summary>Whether pinches zoom the content.</summary>
        public bool AllowZoom { get; set; }

        public double MinZoomFactor { get; set; } = 1;

        public double MaxZoomFactor { get; set; } = 4;

        /// <summary>Where the view scrolls to after the next zoom.</summary>
        public ZoomLocation ZoomLocation { get; set; } = ZoomLocation.NoChange;

        /// <summary>The size the content takes when zoomed; null follows the content's own size.</summary>
        public Size? ExtentSize { get; set; }

        public double ViewportWidth => this.Width;

        public double ViewportHeight => this.Height;

        public double ZoomFactor
        {
            get => this.zoomFactor;
            set => this.ZoomTo(value);
        }

        /// <summary>Zooms to the factor around the origin (the viewport centre when null).</summary>
        public void ZoomTo(double factor, Point? origin = null)
        {
            factor = Math.Clamp(factor, this.MinZoomFactor, Math.Max(this.MinZoomFactor, this.MaxZoomFactor));
            Point zoomOrigin = origin ?? new Point(this.ScrollX + (this.Width / 2), this.ScrollY + (this.Height / 2));
            this.InvokeZoomStarted(new ZoomEventArgs(this.zoomFactor, zoomOrigin));
            this.SetZoom(factor, zoomOrigin);
            this.InvokeZoomEnded(new ZoomEventArgs(factor, zoomOrigin));
        }

        void SetZoom(double factor, Point origin)
        {
            if (this.Content != null)
            {
                this.Content.AnchorX = 0;
                this.Content.AnchorY = 0;
                this.Content.Scale = factor;
            }

            bool changed = this.zoomFactor != factor;
            this.zoomFactor = factor;
            this.InvokeZoomChanged(new ZoomEventArgs(factor, origin));
            if (changed)
            {
                this.OnPropertyChanged(nameof(this.ZoomFactor));
            }

            if (this.ZoomLocation == ZoomLocation.Center && this.ExtentSize is Size extent)
            {
                _ = this.ScrollToAsync(Math.Max(0, (extent.Width - this.Width) / 2), Math.Max(0, (extent.Height - this.Height) / 2), false);
            }
        }

        protected virtual void InvokeZoomStarted(ZoomEventArgs e) => this.ZoomStarted?.Invoke(this, e);

        protected virtual void InvokeZoomChanged(ZoomEventArgs e) => this.ZoomChanged?.Invoke(this, e);

        protected virtual void InvokeZoomEnded(ZoomEventArgs e) => this.ZoomEnded?.Invoke(this, e);

        protected virtual void InvokeScrollChanged(ScrollChangedEventArgs e) => this.ScrollChanged?.Invoke(this, e);

        void OnScrolled(object sender, ScrolledEventArgs e)
        {
            var args = new ScrollChangedEventArgs(e.ScrollX, e.ScrollY, e.ScrollX - this.lastScrollX, e.ScrollY - this.lastScrollY);
            this.lastScrollX = e.ScrollX;
            this.lastScrollY = e.ScrollY;
            this.InvokeScrollChanged(args);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (!this.AllowZoom)
            {
                return;
            }

            var origin = new Point(this.ScrollX + (e.ScaleOrigin.X * this.Width), this.ScrollY + (e.ScaleOrigin.Y * this.Height));
            switch (e.Status)
            {
                case GestureStatus.Started:
                    this.pinchStartZoom = this.zoomFactor;
                    this.InvokeZoomStarted(new ZoomEventArgs(this.zoomFactor, origin));
                    break;
                case GestureStatus.Running:
                    double factor = Math.Clamp(this.zoomFactor * e.Scale, this.MinZoomFactor, Math.Max(this.MinZoomFactor, this.MaxZoomFactor));
                    this.SetZoom(factor, origin);
                    break;
                default:
                    this.InvokeZoomEnded(new ZoomEventArgs(this.zoomFactor, origin));
                    break;
            }
        }

        protected override Size MeasureOverride(double widthConstraint, double heightConstraint)
        {
            // With no handler MAUI measures the view as empty; a platform measures it at its requested size (unset: 0 as before).
            Size size = this.Handler == null ? new Size(Math.Max(0, this.WidthRequest), Math.Max(0, this.HeightRequest)) : base.MeasureOverride(widthConstraint, heightConstraint);
            return size;
        }
    }
}
