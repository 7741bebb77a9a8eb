// Stand-in for the control vendor's interactive scroll view: the members the PDF viewer's scroll view calls.
namespace Syncfusion.Maui.Core.Internals
{
    public partial class SfInteractiveScrollView
    {
        /// <summary>
        /// The pan and zoom listener the scroll view hands gestures to; a derived view clears it when it unloads.
        /// </summary>
        protected internal PanZoomListener m_panZoomListener = new PanZoomListener();

        /// <summary>
        /// Horizontal and vertical scroll position as a share of the extent, kept across a zoom.
        /// </summary>
        protected double ScrollXProportion { get; set; }

        protected double ScrollYProportion { get; set; }

        /// <summary>
        /// Scrolls to the offset without waiting for the scroll to finish.
        /// </summary>
        public void ScrollTo(double x, double y, bool animated)
        {
            _ = this.ScrollToAsync(x, y, animated);
        }

        /// <summary>Scrolls by the given offsets from the current position.</summary>
        public Task ScrollByAsync(double horizontalOffset, double verticalOffset, bool animated)
        {
            return this.ScrollToAsync(this.ScrollX + horizontalOffset, this.ScrollY + verticalOffset, animated);
        }

        /// <summary>Raised for each pan the pan and zoom listener reports on this view.</summary>
        public event EventHandler<PanEventArgs> OnPan;

        internal void InvokePan(PanEventArgs e) => this.OnPan?.Invoke(this, e);

        /// <summary>The size of the scrolled content; setting it sizes the content to it.</summary>
        public new Size ContentSize
        {
            get => base.ContentSize;
            set
            {
                if (this.Content != null)
                {
                    this.Content.WidthRequest = value.Width;
                    this.Content.HeightRequest = value.Height;
                }
            }
        }

        /// <summary>Whether a scroll driven by the owner (keys, wheel, inertia) is under way.</summary>
        public bool IsScrolling { get; set; }

        ScrollContentPresenter presentedContent;

        /// <summary>The presenter of the scrolled content; it reports taps on the content, in content coordinates.</summary>
        public ScrollContentPresenter PresentedContent
        {
            get
            {
                if (this.presentedContent == null)
                {
                    this.presentedContent = new ScrollContentPresenter();
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) =>
                    {
                        Point point = e.GetPosition(this.Content) ?? Point.Zero;
                        this.presentedContent.RaiseTapped(this, new TapEventArgs(point, 1));
                    };
                    this.GestureRecognizers.Add(tap);
                }

                return this.presentedContent;
            }
        }
    }

    /// <summary>Reports taps on a scroll view's content.</summary>
    public partial class ScrollContentPresenter
    {
        public event EventHandler<TapEventArgs> Tapped;

        public void RaiseTapped(object sender, TapEventArgs e) => this.Tapped?.Invoke(sender, e);
    }

    /// <summary>Which pans the scroll view acts on; EventPan hands pans to listeners only, PenGestures leaves pen input to them.</summary>
    [Flags]
    public enum PanMode
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Default = Horizontal | Vertical,
        EventPan = 4,
        PenGestures = 8,
    }

    /// <summary>
    /// Settings and events of the scroll view's gesture handling: the pan mode, whether a double tap zooms, and
    /// the touches, pans and double taps it passes on.
    /// </summary>
    public partial class PanZoomListener
    {
        public PanMode PanMode { get; set; } = PanMode.Default;

        public bool AllowDoubleTapZoom { get; set; } = true;

        public event EventHandler<PointerEventArgs> OnTouch;

        public event EventHandler<PanEventArgs> PanUpdated;

        public event EventHandler<TapEventArgs> OnDoubleTap;

        public void RaiseTouch(object sender, PointerEventArgs e) => this.OnTouch?.Invoke(sender, e);

        public void RaisePan(object sender, PanEventArgs e)
        {
            this.PanUpdated?.Invoke(sender, e);
            (sender as SfInteractiveScrollView)?.InvokePan(e);
        }

        public void RaiseDoubleTap(object sender, TapEventArgs e) => this.OnDoubleTap?.Invoke(sender, e);
    }
}
