using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace DravaRen.Helpers;

/// <summary>
/// Messages to the user: alerts and confirmations on the showing page, toasts
/// (SystemMessageHelper.Toast.cs).
/// </summary>
public static partial class SystemMessageHelper
{
    static Page CurrentPage => Shell.Current ?? Application.Current?.Windows.FirstOrDefault()?.Page;

    /// <summary>
    /// Runs the action on the UI dispatcher when there is one, else here.
    /// </summary>
    static Task OnUiAsync(Func<Task> action)
    {
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher == null || !dispatcher.IsDispatchRequired)
        {
            return action();
        }
        return dispatcher.DispatchAsync(action);
    }

    /// <summary>
    /// An alert with an OK button; without a page showing, the message is only traced.
    /// </summary>
    public static Task AlertMessage(string message, string title)
    {
        Trace.WriteLine($"{title}: {message}");
        var page = CurrentPage;
        return page == null ? Task.CompletedTask : OnUiAsync(() => page.DisplayAlert(title, message, "OK"));
    }

    /// <summary>
    /// A Yes/No question; true for Yes. Without a page showing, the answer is No.
    /// </summary>
    public static async Task<bool> ConfirmMessage(string title, string message)
    {
        var page = CurrentPage;
        if (page == null)
        {
            Trace.WriteLine($"{title}: {message} (no page, answered No)");
            return false;
        }
        bool answer = false;
        await OnUiAsync(async () => answer = await page.DisplayAlert(title, message, "Yes", "No"));
        return answer;
    }
}
