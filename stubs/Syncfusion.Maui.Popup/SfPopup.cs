// Stands in for the vendor's SfPopup: a dialog with header, content template and accept/decline footer that opens and closes.
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.Popup
{
    public partial class SfPopup : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopup), false, BindingMode.TwoWay, coerceValue: (b, v) => ((SfPopup)b).CoerceIsOpen((bool)v), propertyChanged: (b, o, n) => ((SfPopup)b).OnIsOpenChanged((bool)n));
        public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(SfPopup), null);
        public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfPopup), null);
        public static readonly BindableProperty FooterTemplateProperty = BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(SfPopup), null);
        public static readonly BindableProperty HeaderTitleProperty = BindableProperty.Create(nameof(HeaderTitle), typeof(string), typeof(SfPopup), string.Empty);
        public static readonly BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(SfPopup), string.Empty);
        public static readonly BindableProperty ShowHeaderProperty = BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(SfPopup), true);
        public static readonly BindableProperty ShowFooterProperty = BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(SfPopup), false);
        public static readonly BindableProperty ShowCloseButtonProperty = BindableProperty.Create(nameof(ShowCloseButton), typeof(bool), typeof(SfPopup), false);
        public static readonly BindableProperty ShowOverlayAlwaysProperty = BindableProperty.Create(nameof(ShowOverlayAlways), typeof(bool), typeof(SfPopup), true);
        public static readonly BindableProperty StaysOpenProperty = BindableProperty.Create(nameof(StaysOpen), typeof(bool), typeof(SfPopup), false);
        public static readonly BindableProperty AutoSizeModeProperty = BindableProperty.Create(nameof(AutoSizeMode), typeof(PopupAutoSizeMode), typeof(SfPopup), PopupAutoSizeMode.None);
        public static readonly BindableProperty AppearanceModeProperty = BindableProperty.Create(nameof(AppearanceMode), typeof(PopupButtonAppearanceMode), typeof(SfPopup), PopupButtonAppearanceMode.OneButton);
        public static readonly BindableProperty AcceptButtonTextProperty = BindableProperty.Create(nameof(AcceptButtonText), typeof(string), typeof(SfPopup), "ACCEPT");
        public static readonly BindableProperty DeclineButtonTextProperty = BindableProperty.Create(nameof(DeclineButtonText), typeof(string), typeof(SfPopup), "DECLINE");
        public static readonly BindableProperty AcceptCommandProperty = BindableProperty.Create(nameof(AcceptCommand), typeof(ICommand), typeof(SfPopup), null);
        public static readonly BindableProperty DeclineCommandProperty = BindableProperty.Create(nameof(DeclineCommand), typeof(ICommand), typeof(SfPopup), null);
        public static readonly BindableProperty HeaderHeightProperty = BindableProperty.Create(nameof(HeaderHeight), typeof(double), typeof(SfPopup), 72d);
        public static readonly BindableProperty FooterHeightProperty = BindableProperty.Create(nameof(FooterHeight), typeof(double), typeof(SfPopup), 72d);
        public static readonly BindableProperty PopupStyleProperty = BindableProperty.Create(nameof(PopupStyle), typeof(PopupStyle), typeof(SfPopup), null, defaultValueCreator: b => new PopupStyle());
        public static readonly BindableProperty AutoCloseDurationProperty = BindableProperty.Create(nameof(AutoCloseDuration), typeof(int), typeof(SfPopup), 0);
        public static readonly BindableProperty EnableLiquidGlassEffectProperty = BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SfPopup), false);

        ContentPage host;
        bool presented;

        public SfPopup()
        {
            IsVisible = false;
        }

        public event EventHandler<CancelEventArgs> Opening;

        public event EventHandler Opened;

        public event EventHandler<CancelEventArgs> Closing;

        public event EventHandler Closed;

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
        public string HeaderTitle { get => (string)GetValue(HeaderTitleProperty); set => SetValue(HeaderTitleProperty, value); }
        public string Message { get => (string)GetValue(MessageProperty); set => SetValue(MessageProperty, value); }
        public bool ShowHeader { get => (bool)GetValue(ShowHeaderProperty); set => SetValue(ShowHeaderProperty, value); }
        public bool ShowFooter { get => (bool)GetValue(ShowFooterProperty); set => SetValue(ShowFooterProperty, value); }
        public bool ShowCloseButton { get => (bool)GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }
        public bool ShowOverlayAlways { get => (bool)GetValue(ShowOverlayAlwaysProperty); set => SetValue(ShowOverlayAlwaysProperty, value); }
        public bool StaysOpen { get => (bool)GetValue(StaysOpenProperty); set => SetValue(StaysOpenProperty, value); }
        public PopupAutoSizeMode AutoSizeMode { get => (PopupAutoSizeMode)GetValue(AutoSizeModeProperty); set => SetValue(AutoSizeModeProperty, value); }
        public PopupButtonAppearanceMode AppearanceMode { get => (PopupButtonAppearanceMode)GetValue(AppearanceModeProperty); set => SetValue(AppearanceModeProperty, value); }
        public string AcceptButtonText { get => (string)GetValue(AcceptButtonTextProperty); set => SetValue(AcceptButtonTextProperty, value); }
        public string DeclineButtonText { get => (string)GetValue(DeclineButtonTextProperty); set => SetValue(DeclineButtonTextProperty, value); }
        public ICommand AcceptCommand { get => (ICommand)GetValue(AcceptCommandProperty); set => SetValue(AcceptCommandProperty, value); }
        public ICommand DeclineCommand { get => (ICommand)GetValue(DeclineCommandProperty); set => SetValue(DeclineCommandProperty, value); }
        public double HeaderHeight { get => (double)GetValue(HeaderHeightProperty); set => SetValue(HeaderHeightProperty, value); }
        public double FooterHeight { get => (double)GetValue(FooterHeightProperty); set => SetValue(FooterHeightProperty, value); }
        public PopupStyle PopupStyle { get => (PopupStyle)GetValue(PopupStyleProperty); set => SetValue(PopupStyleProperty, value); }
        public int AutoCloseDuration { get => (int)GetValue(AutoCloseDurationProperty); set => SetValue(AutoCloseDurationProperty, value); }
        public bool EnableLiquidGlassEffect { get => (bool)GetValue(EnableLiquidGlassEffectProperty); set => SetValue(EnableLiquidGlassEffectProperty, value); }

        /// <summary>The view the popup was last shown next to, and where.</summary>
        public View RelativeView { get; private set; }

        public PopupRelativePosition RelativePosition { get; private set; }

        /// <summary>Shows the popup centred.</summary>
        public void Show()
        {
            RelativeView = null;
            IsOpen = true;
        }

        /// <summary>Shows the popup next to a view, moved by an offset.</summary>
        public void ShowRelativeToView(View relativeView, PopupRelativePosition position, double absoluteX = double.NaN, double absoluteY = double.NaN)
        {
            // The offsets and the position are only recorded: Present lays the popup out centred
            // exactly as Show does, whereas the library places it beside relativeView at the given
            // position, moved by absoluteX and absoluteY.
            RelativeView = relativeView;
            RelativePosition = position;
            IsOpen = true;
        }

        /// <summary>Closes the popup.</summary>
        public void Dismiss()
        {
            IsOpen = false;
        }

        /// <summary>What the accept button does: runs AcceptCommand and closes.</summary>
        internal void Accept()
        {
            if (AcceptCommand?.CanExecute(null) ?? true)
            {
                AcceptCommand?.Execute(null);
                IsOpen = false;
            }
        }

        /// <summary>What the decline button does: runs DeclineCommand and closes.</summary>
        internal void Decline()
        {
            if (DeclineCommand?.CanExecute(null) ?? true)
            {
                DeclineCommand?.Execute(null);
                IsOpen = false;
            }
        }

        bool CoerceIsOpen(bool open)
        {
            if (open == IsOpen)
            {
                return open;
            }

            var args = new CancelEventArgs();
            (open ? Opening : Closing)?.Invoke(this, args);
            return args.Cancel ? !open : open;
        }

        void OnIsOpenChanged(bool open)
        {
            if (open)
            {
                Present();
                Opened?.Invoke(this, EventArgs.Empty);
                var dispatcher = Microsoft.Maui.Dispatching.Dispatcher.GetForCurrentThread();
                if (AutoCloseDuration > 0 && dispatcher != null)
                {
                    dispatcher.StartTimer(TimeSpan.FromMilliseconds(AutoCloseDuration), () => { IsOpen = false; return false; });
                }
            }
            else
            {
                Hide();
                Closed?.Invoke(this, EventArgs.Empty);
            }
        }

        View BuildView()
        {
            var style = PopupStyle ?? new PopupStyle();
            var layout = new Grid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto) } };
            if (ShowHeader)
            {
                var header = HeaderTemplate?.CreateContent() as View ?? new Label { Text = HeaderTitle, FontSize = style.HeaderFontSize, VerticalOptions = LayoutOptions.Center, Padding = new Thickness(16, 0) };
                var headerGrid = new Grid { HeightRequest = HeaderHeight, ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
                headerGrid.Add(header, 0, 0);
                if (ShowCloseButton)
                {
                    var close = new Button { Text = "✕", TextColor = style.CloseButtonIconStroke, BackgroundColor = Colors.Transparent };
                    close.Clicked += (s, e) => IsOpen = false;
                    headerGrid.Add(close, 1, 0);
                }

                layout.Add(headerGrid, 0, 0);
            }

            var body = ContentTemplate?.CreateContent() as View ?? new Label { Text = Message, FontSize = style.MessageFontSize, Padding = new Thickness(16, 8) };
            (body.Parent as Layout)?.Remove(body);
            layout.Add(body, 0, 1);
            if (ShowFooter)
            {
                var footer = FooterTemplate?.CreateContent() as View;
                if (footer == null)
                {
                    var buttons = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.End, Spacing = 8, Padding = new Thickness(16, 0), HeightRequest = FooterHeight };
                    if (AppearanceMode == PopupButtonAppearanceMode.TwoButton)
                    {
                        var decline = new Button { Text = DeclineButtonText, FontSize = style.FooterFontSize, VerticalOptions = LayoutOptions.Center };
                        decline.Clicked += (s, e) => Decline();
                        buttons.Add(decline);
                    }

                    var accept = new Button { Text = AcceptButtonText, FontSize = style.FooterFontSize, VerticalOptions = LayoutOptions.Center };
                    accept.Clicked += (s, e) => Accept();
                    buttons.Add(accept);
                    footer = buttons;
                }

                layout.Add(footer, 0, 2);
            }

            // Auto sizing here only frees the height, for Height and Both; the width always stays
            // WidthRequest, whereas the library also sizes the width to the content for Width and
            // Both.
            return new Border
            {
                Content = layout,
                Background = style.PopupBackground,
                StrokeShape = new RoundRectangle { CornerRadius = style.CornerRadius },
                Shadow = style.HasShadow ? new Shadow { Radius = 8, Opacity = 0.3f } : null,
                WidthRequest = WidthRequest,
                HeightRequest = AutoSizeMode == PopupAutoSizeMode.Height || AutoSizeMode == PopupAutoSizeMode.Both ? -1 : HeightRequest,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
        }

        void Present()
        {
            // Without a running app window the popup only keeps its open state.
            var page = Application.Current?.Windows.FirstOrDefault()?.Page;
            if (page == null)
            {
                return;
            }

            var overlay = new Grid { BackgroundColor = ShowOverlayAlways ? (PopupStyle?.OverlayColor ?? Colors.Transparent) : Colors.Transparent };
            overlay.Add(BuildView());
            if (!StaysOpen)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => IsOpen = false;
                overlay.GestureRecognizers.Add(tap);
            }

            host = new ContentPage { Content = overlay, BackgroundColor = Colors.Transparent, BindingContext = BindingContext };
            presented = true;
            page.Navigation.PushModalAsync(host, false);
        }

        void Hide()
        {
            if (!presented)
            {
                return;
            }

            presented = false;
            var navigation = host?.Navigation;
            if (navigation != null && navigation.ModalStack.LastOrDefault() == host)
            {
                navigation.PopModalAsync(false);
            }

            host = null;
        }
    }
}
