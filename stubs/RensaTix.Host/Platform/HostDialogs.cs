// Stand-in for the platform's dialogs (alerts, action sheets, prompts, file and photo pickers): each one is
// printed as the platform would show it and waits for the user's answer, given through Answer (the host's
// standard input in the start command, or a test's own call). The app's Page.DisplayAlertAsync /
// DisplayActionSheetAsync / DisplayPromptAsync reach it through the delegates MAUI's alert manager looks up
// among the window's services (ServiceFor).
using Microsoft.Maui.Controls.Internals;

namespace RensaTix.Host.Platform;

/// <summary>A dialog the app shows: its kind ("alert", "sheet", "prompt", "pick"), title, message, buttons.</summary>
public sealed class HostDialog(string kind, string title, string message, IReadOnlyList<string> buttons)
{
    internal readonly TaskCompletionSource<string> Reply = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public string Kind => kind;
    public string Title => title;
    public string Message => message;
    public IReadOnlyList<string> Buttons => buttons;

    public override string ToString() =>
        $"{kind}: {title}{(string.IsNullOrEmpty(message) ? "" : " - " + message)}{(buttons.Count == 0 ? "" : " [" + string.Join("] [", buttons) + "]")}";
}

public sealed class HostDialogs
{
    // The keys MAUI's alert manager looks up among the window's services for the platform's dialog delegates.
    const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";
    const string SheetKey = "Microsoft.Maui.Controls.DisplayActionSheet";
    const string PromptKey = "Microsoft.Maui.Controls.DisplayPrompt";

    readonly List<HostDialog> _open = new();
    readonly SemaphoreSlim _shown = new(0);

    /// <summary>
    /// Shows the dialog (prints it) and waits for its answer: the button's text, the typed text or the
    /// picked paths (null = cancel).
    /// </summary>
    public Task<string> Show(HostDialog dialog)
    {
        Console.WriteLine($"[host] {dialog}");
        Console.WriteLine(dialog.Kind switch
        {
            "alert" or "sheet" => "[host] answer: type a button's text (an empty line cancels)",
            "prompt" => "[host] answer: type the text (an empty line cancels)",
            _ => "[host] answer: type the file path(s), several separated by '|' (an empty line cancels)",
        });
        lock (_open)
            _open.Add(dialog);
        _shown.Release();
        return dialog.Reply.Task;
    }

    /// <summary>
    /// Waits (up to 15 s) for the next dialog not yet answered, answers it and returns it. An alert or sheet
    /// takes a button's text; a prompt the typed text; a picker the path(s), separated by '|'; null cancels.
    /// </summary>
    public async Task<HostDialog> Answer(string answer)
    {
        if (!await _shown.WaitAsync(TimeSpan.FromSeconds(15)))
            throw new TimeoutException("no dialog is showing");
        HostDialog dialog;
        lock (_open)
            dialog = _open[0];
        if (answer != null && dialog.Kind is "alert" or "sheet" && !dialog.Buttons.Contains(answer))
        {
            _shown.Release();
            throw new ArgumentException($"the {dialog.Kind} has no button \"{answer}\"", nameof(answer));
        }
        lock (_open)
            _open.Remove(dialog);
        dialog.Reply.SetResult(answer);
        return dialog;
    }

    /// <summary>The dialog delegate MAUI's alert manager asks the window's services for under the key, if any.</summary>
    internal object ServiceFor(object key) => key switch
    {
        AlertKey => (Func<Page, AlertArguments, Task<bool>>)(async (page, a) =>
            await Show(new HostDialog("alert", a.Title, a.Message, Present(a.Accept, a.Cancel))) is { } pressed && pressed == a.Accept),
        SheetKey => (Func<Page, ActionSheetArguments, Task<string>>)((page, a) =>
            Show(new HostDialog("sheet", a.Title, null, Present([.. a.Buttons ?? [], a.Destruction, a.Cancel])))),
        PromptKey => (Func<Page, PromptArguments, Task<string>>)((page, a) =>
            Show(new HostDialog("prompt", a.Title, a.Message, Present(a.Accept, a.Cancel)))),
        _ => null,
    };

    static string[] Present(params string[] buttons) => buttons.Where(b => !string.IsNullOrEmpty(b)).ToArray();
}
