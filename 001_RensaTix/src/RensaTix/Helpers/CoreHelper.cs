using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;

namespace RensaTix.Helpers;

/// <summary>
/// Alerts and popups shown over the shell's current page, for view models that have no page of
/// their own.
/// </summary>
public class CoreHelper
{
    static readonly Lazy<CoreHelper> instance = new(() => new CoreHelper());
    public static CoreHelper Instance => instance.Value;

    Page CurrentPage => Shell.Current?.CurrentPage ?? Application.Current?.Windows.FirstOrDefault()?.Page;

    public Task DisplayAlertAsync(string title, string message, string cancel)
    {
        return CurrentPage?.DisplayAlertAsync(title, message, cancel) ?? Task.CompletedTask;
    }

    public Task<IPopupResult<T>> ShowPopupAsync<T>(View popup)
    {
        return CurrentPage.ShowPopupAsync<T>(popup);
    }
}
