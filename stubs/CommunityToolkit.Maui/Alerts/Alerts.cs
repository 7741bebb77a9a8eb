// Stand-in for CommunityToolkit.Maui's Toast and Snackbar (platform alerts: a plain stand-in that writes the message to the trace and keeps it shown for its duration).
using System.Diagnostics;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Alerts;

public partial interface IAlert : IDisposable
{
    string Text { get; }
    TimeSpan Duration { get; }
    bool IsShown { get; }
    Task Show(CancellationToken token = default);
    Task Dismiss(CancellationToken token = default);
}

public partial interface IToast : IAlert
{
}

public partial interface ISnackbar : IAlert
{
    string ActionButtonText { get; }
    Action Action { get; }
}

public abstract partial class Alert : IAlert
{
    CancellationTokenSource shownFor;

    public string Text { get; protected init; } = string.Empty;
    public TimeSpan Duration { get; protected init; }
    public bool IsShown { get; private set; }

    public Task Show(CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        shownFor?.Cancel();
        shownFor = new CancellationTokenSource();
        IsShown = true;
        // The text goes to the trace, where the real toolkit shows a platform toast or snackbar.
        // IsShown turns false once Duration passes, unless a later Show or Dismiss cancels that
        // timer first.
        Trace.WriteLine($"{GetType().Name}: {Text}");
        var mine = shownFor;
        _ = Task.Delay(Duration, mine.Token).ContinueWith(t => { if (!t.IsCanceled) { IsShown = false; } }, TaskScheduler.Default);
        return Task.CompletedTask;
    }

    public Task Dismiss(CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        shownFor?.Cancel();
        IsShown = false;
        return Task.CompletedTask;
    }

    public void Dispose() => shownFor?.Dispose();
}

public partial class Toast : Alert, IToast
{
    public double TextSize { get; private init; }

    public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14)
    {
        ArgumentNullException.ThrowIfNull(message);
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(textSize);
        return new Toast
        {
            Text = message,
            Duration = duration == ToastDuration.Long ? TimeSpan.FromSeconds(3.5) : TimeSpan.FromSeconds(2),
            TextSize = textSize,
        };
    }
}

public partial class Snackbar : Alert, ISnackbar
{
    public string ActionButtonText { get; private init; } = string.Empty;
    public Action Action { get; private init; }
    public SnackbarOptions VisualOptions { get; private init; } = new();
    public IView Anchor { get; private init; }

    public static ISnackbar Make(string message, Action action = null, string actionButtonText = "OK", TimeSpan? duration = null, SnackbarOptions visualOptions = null, IView anchor = null)
    {
        ArgumentNullException.ThrowIfNull(message);
        return new Snackbar
        {
            Text = message,
            Action = action,
            ActionButtonText = actionButtonText ?? string.Empty,
            Duration = duration ?? TimeSpan.FromSeconds(3),
            VisualOptions = visualOptions ?? new(),
            Anchor = anchor,
        };
    }
}
