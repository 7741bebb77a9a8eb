// Stands in for the vendor's SfExpander: a Header that shows or hides its Content when tapped.
namespace Syncfusion.Maui.Expander
{
    public partial class SfExpander : ContentView
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(SfExpander), null, propertyChanged: (b, o, n) => ((SfExpander)b).Build());
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(SfExpander), false, BindingMode.TwoWay, coerceValue: (b, v) => ((SfExpander)b).CoerceExpanded((bool)v), propertyChanged: (b, o, n) => ((SfExpander)b).OnIsExpandedChanged((bool)n));

        readonly ContentView headerHost = new ContentView();
        readonly ContentPresenter contentHost = new ContentPresenter { IsVisible = false };

        public SfExpander()
        {
            // Tapping the header flips IsExpanded at once, with no animation and no expand icon in
            // the header, unlike the vendor's expander, which animates the change and draws an
            // icon in the header.
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => IsExpanded = !IsExpanded;
            headerHost.GestureRecognizers.Add(tap);
            // The header stays on top; the Content is shown under it only while expanded.
            ControlTemplate = new ControlTemplate(() => new VerticalStackLayout { Children = { headerHost, contentHost } });
        }

        public event EventHandler<ExpandingAndCollapsingEventArgs> Expanding;

        public event EventHandler<ExpandedAndCollapsedEventArgs> Expanded;

        public event EventHandler<ExpandingAndCollapsingEventArgs> Collapsing;

        public event EventHandler<ExpandedAndCollapsedEventArgs> Collapsed;

        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

        bool CoerceExpanded(bool expand)
        {
            if (expand == IsExpanded)
            {
                return expand;
            }

            var args = new ExpandingAndCollapsingEventArgs();
            (expand ? Expanding : Collapsing)?.Invoke(this, args);
            return args.Cancel ? !expand : expand;
        }

        void OnIsExpandedChanged(bool expanded)
        {
            contentHost.IsVisible = expanded;
            (expanded ? Expanded : Collapsed)?.Invoke(this, new ExpandedAndCollapsedEventArgs());
        }

        void Build()
        {
            headerHost.Content = Header;
        }
    }

    /// <summary>An expander is about to expand or collapse; Cancel keeps its state.</summary>
    public partial class ExpandingAndCollapsingEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>An expander expanded or collapsed.</summary>
    public partial class ExpandedAndCollapsedEventArgs : EventArgs
    {
    }
}
