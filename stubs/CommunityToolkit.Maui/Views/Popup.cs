// Stand-in for CommunityToolkit.Maui's Popup and Popup<T>: a view shown over a page that hands back a result when closed.
using Microsoft.Maui.Controls.Shapes;

namespace CommunityToolkit.Maui.Views;

public partial class Popup : ContentView
{
    public static readonly BindableProperty CanBeDismissedByTappingOutsideOfPopupProperty =
        BindableProperty.Create(nameof(CanBeDismissedByTappingOutsideOfPopup), typeof(bool), typeof(Popup), true);

    public Popup()
    {
        // The defaults set in UseMauiCommunityToolkit; XAML or code set after construction wins.
        var defaults = global::CommunityToolkit.Maui.Options.DefaultPopupSettings;
        CanBeDismissedByTappingOutsideOfPopup = defaults.CanBeDismissedByTappingOutsideOfPopup;
        BackgroundColor = defaults.BackgroundColor;
        HorizontalOptions = defaults.HorizontalOptions;
        VerticalOptions = defaults.VerticalOptions;
        Margin = defaults.Margin;
        Padding = defaults.Padding;
    }

    public event EventHandler Opened;

    public event EventHandler Closed;

    public bool CanBeDismissedByTappingOutsideOfPopup
    {
        get => (bool)GetValue(CanBeDismissedByTappingOutsideOfPopupProperty);
        set => SetValue(CanBeDismissedByTappingOutsideOfPopupProperty, value);
    }

    internal PopupPage Host { get; set; }

    /// <summary>Closes the popup; the caller of ShowPopupAsync gets a result without a value.</summary>
    public virtual Task CloseAsync(CancellationToken token = default) => CloseWithResultAsync(new PopupResult(false), token);

    internal Task CloseWithResultAsync(IPopupResult result, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        if (Host is null)
        {
            throw new InvalidOperationException("The popup is not open.");
        }
        return Host.CloseAsync(result);
    }

    internal void OnOpened() => Opened?.Invoke(this, EventArgs.Empty);

    internal void OnClosed() => Closed?.Invoke(this, EventArgs.Empty);
}

public partial class Popup<T> : Popup
{
    /// <summary>Closes the popup; the caller of ShowPopupAsync gets <paramref name="result"/>.</summary>
    public virtual Task CloseAsync(T result, CancellationToken token = default) => CloseWithResultAsync(new PopupResult<T>(result, false), token);
}

public partial interface IPopupResult
{
    bool WasDismissedByTappingOutsideOfPopup { get; }
}

public partial interface IPopupResult<out T> : IPopupResult
{
    T Result { get; }
}

public partial record PopupResult(bool WasDismissedByTappingOutsideOfPopup) : IPopupResult;

public partial record PopupResult<T>(T Result, bool WasDismissedByTappingOutsideOfPopup) : PopupResult(WasDismissedByTappingOutsideOfPopup), IPopupResult<T>;

public partial interface IPopupOptions
{
    bool CanBeDismissedByTappingOutsideOfPopup { get; }
    Action OnTappingOutsideOfPopup { get; }
    Color PageOverlayColor { get; }
    Shape Shape { get; }
    Shadow Shadow { get; }
}

public partial class PopupOptions : BindableObject, IPopupOptions
{
    public PopupOptions()
    {
        var defaults = global::CommunityToolkit.Maui.Options.DefaultPopupOptionsSettings;
        CanBeDismissedByTappingOutsideOfPopup = defaults.CanBeDismissedByTappingOutsideOfPopup;
        OnTappingOutsideOfPopup = defaults.OnTappingOutsideOfPopup;
        PageOverlayColor = defaults.PageOverlayColor;
        Shape = defaults.Shape;
        Shadow = defaults.Shadow;
    }

    /// <summary>
    /// These are plain properties in this stub, so a XAML binding has no bindable target here,
    /// unlike the toolkit's PopupOptions, whose members are bindable properties.
    /// </summary>
    public bool CanBeDismissedByTappingOutsideOfPopup { get; set; }
    public Action OnTappingOutsideOfPopup { get; set; }
    public Color PageOverlayColor { get; set; }
    public Shape Shape { get; set; }
    public Shadow Shadow { get; set; }
}

public partial record DefaultPopupSettings
{
    public bool CanBeDismissedByTappingOutsideOfPopup { get; init; } = true;
    public Color BackgroundColor { get; init; } = Colors.White;
    public LayoutOptions HorizontalOptions { get; init; } = LayoutOptions.Center;
    public LayoutOptions VerticalOptions { get; init; } = LayoutOptions.Center;
    public Thickness Margin { get; init; } = new(30);
    public Thickness Padding { get; init; } = new(15);
}

public partial record DefaultPopupOptionsSettings
{
    public bool CanBeDismissedByTappingOutsideOfPopup { get; init; } = true;
    public Action OnTappingOutsideOfPopup { get; init; }
    public Color PageOverlayColor { get; init; } = Colors.Black.WithAlpha(0.3f);
    public Shape Shape { get; init; } = new RoundRectangle { CornerRadius = new CornerRadius(15), Stroke = Colors.LightGray, StrokeThickness = 2 };
    public Shadow Shadow { get; init; } = new() { Brush = Colors.Black, Offset = new Point(20, 20), Radius = 40, Opacity = 0.8f };
}

/// <summary>The modal page a popup is shown on: an overlay holding the popup, closed by CloseAsync or a tap outside.</summary>
internal partial class PopupPage : ContentPage
{
    readonly TaskCompletionSource<IPopupResult> resultSource = new(TaskCreationOptions.RunContinuationsAsynchronously);
    readonly IPopupOptions options;
    bool closed;

    public PopupPage(Popup popup, IPopupOptions options)
    {
        Popup = popup;
        this.options = options;
        popup.Host = this;
        BackgroundColor = options.PageOverlayColor;

        var border = new Border
        {
            Content = popup,
            StrokeShape = options.Shape,
            Shadow = options.Shadow,
            BackgroundColor = popup.BackgroundColor,
            HorizontalOptions = popup.HorizontalOptions,
            VerticalOptions = popup.VerticalOptions,
            Margin = popup.Margin,
        };
        var overlay = new Grid { Children = { border } };
        var tapOutside = new TapGestureRecognizer();
        tapOutside.Tapped += async (_, e) =>
        {
            if (e.GetPosition(border) is Point p && new Rect(Point.Zero, border.Bounds.Size).Contains(p))
            {
                return;
            }
            await TapOutsideAsync();
        };
        overlay.GestureRecognizers.Add(tapOutside);
        Content = overlay;
    }

    public Popup Popup { get; }

    internal Page Opener { get; set; }

    public Task<IPopupResult> Result => resultSource.Task;

    internal async Task TapOutsideAsync()
    {
        if (!options.CanBeDismissedByTappingOutsideOfPopup || !Popup.CanBeDismissedByTappingOutsideOfPopup)
        {
            return;
        }
        options.OnTappingOutsideOfPopup?.Invoke();
        await CloseAsync(new PopupResult(true));
    }

    internal async Task CloseAsync(IPopupResult result)
    {
        if (closed)
        {
            return;
        }
        closed = true;
        var navigation = Opener?.Navigation ?? Navigation;
        if (navigation.ModalStack.Contains(this))
        {
            await navigation.PopModalAsync(false);
        }
        Popup.Host = null;
        Popup.OnClosed();
        resultSource.TrySetResult(result);
    }
}
