// Stands in for the vendor's SfPullToRefresh: wraps PullableContent in MAUI's RefreshView; a pull sets IsRefreshing and runs RefreshCommand.
using System.Windows.Input;

namespace Syncfusion.Maui.PullToRefresh
{
    public partial class SfPullToRefresh : ContentView
    {
        public static readonly BindableProperty PullableContentProperty = BindableProperty.Create(nameof(PullableContent), typeof(View), typeof(SfPullToRefresh), null, propertyChanged: (b, o, n) => ((SfPullToRefresh)b).refreshView.Content = (View)n);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfPullToRefresh)b).OnIsRefreshingChanged((bool)o, (bool)n));
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(SfPullToRefresh), null);
        public static readonly BindableProperty RefreshCommandParameterProperty = BindableProperty.Create(nameof(RefreshCommandParameter), typeof(object), typeof(SfPullToRefresh), null);
        /// <summary>
        /// The default colour is never copied to the RefreshView because propertyChanged does not
        /// run for a default, so the platform's own spinner colour shows until ProgressColor is
        /// set; the vendor control draws its indicator in ProgressColor from the start.
        /// </summary>
        public static readonly BindableProperty ProgressColorProperty = BindableProperty.Create(nameof(ProgressColor), typeof(Color), typeof(SfPullToRefresh), Colors.DodgerBlue, propertyChanged: (b, o, n) => ((SfPullToRefresh)b).refreshView.RefreshColor = (Color)n);
        /// <summary>
        /// ProgressBackground is stored but never applied in this stub, whereas the vendor control
        /// fills the circle behind its progress indicator with it.
        /// </summary>
        public static readonly BindableProperty ProgressBackgroundProperty = BindableProperty.Create(nameof(ProgressBackground), typeof(Color), typeof(SfPullToRefresh), Colors.White);
        public static readonly BindableProperty IsRefreshingEnabledProperty = BindableProperty.Create(nameof(IsRefreshingEnabled), typeof(bool), typeof(SfPullToRefresh), true, propertyChanged: (b, o, n) => ((SfPullToRefresh)b).refreshView.IsEnabled = (bool)n);

        readonly RefreshView refreshView = new RefreshView();
        bool syncing;

        public SfPullToRefresh()
        {
            refreshView.PropertyChanged += (s, e) =>
            {
                if (!syncing && e.PropertyName == RefreshView.IsRefreshingProperty.PropertyName)
                {
                    IsRefreshing = refreshView.IsRefreshing;
                }
            };
            Content = refreshView;
        }

        public event EventHandler<RefreshingEventArgs> Refreshing;

        public event EventHandler Refreshed;

        /// <summary>The view that is pulled down to refresh.</summary>
        public View PullableContent { get => (View)GetValue(PullableContentProperty); set => SetValue(PullableContentProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public object RefreshCommandParameter { get => GetValue(RefreshCommandParameterProperty); set => SetValue(RefreshCommandParameterProperty, value); }
        public Color ProgressColor { get => (Color)GetValue(ProgressColorProperty); set => SetValue(ProgressColorProperty, value); }
        public Color ProgressBackground { get => (Color)GetValue(ProgressBackgroundProperty); set => SetValue(ProgressBackgroundProperty, value); }
        public bool IsRefreshingEnabled { get => (bool)GetValue(IsRefreshingEnabledProperty); set => SetValue(IsRefreshingEnabledProperty, value); }

        /// <summary>Starts a refresh as a pull does.</summary>
        public void StartRefreshing() => IsRefreshing = true;

        /// <summary>Ends the refresh.</summary>
        public void EndRefreshing() => IsRefreshing = false;

        void OnIsRefreshingChanged(bool oldValue, bool newValue)
        {
            syncing = true;
            refreshView.IsRefreshing = newValue;
            syncing = false;
            if (newValue)
            {
                var args = new RefreshingEventArgs();
                Refreshing?.Invoke(this, args);
                if (!args.Cancel && RefreshCommand?.CanExecute(RefreshCommandParameter) == true)
                {
                    RefreshCommand.Execute(RefreshCommandParameter);
                }
            }
            else if (oldValue)
            {
                Refreshed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>A refresh is starting; Cancel stops the RefreshCommand from running.</summary>
    public partial class RefreshingEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}
