// Stand-in for CommunityToolkit.Maui's PopupExtensions: ShowPopupAsync on a Page or Shell, waiting for the popup's result.
using CommunityToolkit.Maui.Views;

namespace CommunityToolkit.Maui.Extensions;

public static partial class PopupExtensions
{
    public static async Task<IPopupResult> ShowPopupAsync(this Page page, View view, IPopupOptions options = null, CancellationToken token = default)
        => await ShowAsync(page, view, options, null, token);

    public static async Task<IPopupResult<T>> ShowPopupAsync<T>(this Page page, View view, IPopupOptions options = null, CancellationToken token = default)
        => AsResult<T>(await ShowAsync(page, view, options, null, token));

    public static async Task<IPopupResult> ShowPopupAsync(this Shell shell, View view, IPopupOptions options = null, IDictionary<string, object> shellParameters = null, CancellationToken token = default)
        => await ShowAsync(shell, view, options, shellParameters, token);

    public static async Task<IPopupResult<T>> ShowPopupAsync<T>(this Shell shell, View view, IPopupOptions options = null, IDictionary<string, object> shellParameters = null, CancellationToken token = default)
        => AsResult<T>(await ShowAsync(shell, view, options, shellParameters, token));

    static IPopupResult<T> AsResult<T>(IPopupResult result)
        => result as IPopupResult<T> ?? new PopupResult<T>(default, result.WasDismissedByTappingOutsideOfPopup);

    static async Task<IPopupResult> ShowAsync(Page page, View view, IPopupOptions options, IDictionary<string, object> shellParameters, CancellationToken token)
    {
        ArgumentNullException.ThrowIfNull(page);
        ArgumentNullException.ThrowIfNull(view);
        token.ThrowIfCancellationRequested();

        var popup = view as Popup ?? new Popup { Content = view, BindingContext = view.BindingContext };
        // Shell parameters are handed straight to the popup and its binding context through
        // IQueryAttributable before a modal push, whereas the toolkit navigates the Shell to a
        // route it registers for the popup page and passes them with that navigation.
        if (shellParameters is not null)
        {
            (popup.BindingContext as IQueryAttributable)?.ApplyQueryAttributes(shellParameters);
            (popup as IQueryAttributable)?.ApplyQueryAttributes(shellParameters);
        }

        var host = new PopupPage(popup, options ?? new PopupOptions()) { Opener = page };
        await page.Navigation.PushModalAsync(host, false);
        popup.OnOpened();
        return await host.Result.WaitAsync(token);
    }
}
