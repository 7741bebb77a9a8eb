using System.Runtime.CompilerServices;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using PELTAVIAAgent.PELTAVIAData;
using RensaTix.AgentService;
using DravaRen.Helpers;
using RensaTix.Host.Platform;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.Tests;

/// <summary>
/// The app run over the host stand-in, for the tests of its jobs.
/// </summary>
static class AppHost
{
    /// <summary>
    /// The app's agent web API and text-message and mail routes for every test of the process, before any app start: the
    /// in-process stand-in.
    /// </summary>
    [ModuleInitializer]
    internal static void StartAgentService()
    {
        PELTAVIAAgentManager.AgentEndpoint = new AgentServer().Start();
        SMSToolKit.SmsEndpoint = PELTAVIAAgentManager.AgentEndpoint + "sms/send";
        SendEmailUsingNaverCloudService.MailEndpoint = PELTAVIAAgentManager.AgentEndpoint + "mail";
        RensaTix.Helpers.PELTAVIAPlatformWebApiHelper.PlatformApiEndpoint = PELTAVIAAgentManager.AgentEndpoint + "api/Book";
        RensaTix.Helpers.LocationService.GeocodeEndpoint = PELTAVIAAgentManager.AgentEndpoint + "geocode";
    }

    /// <summary>
    /// Starts the app in the host's folder and runs the script on its UI thread; ends when the script does, then
    /// lets go of the message handlers of its shell and pages (a later start's messages are its own).
    /// </summary>
    public static void Run(HostPlatform host, Func<Shell, Task> script)
    {
        host.InstallServices();
        using var stop = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        Exception failure = null;
        host.Dispatcher.Dispatch(async () =>
        {
            try { await script((Shell)host.StartApp().Page); }
            catch (Exception ex) { failure = ex; }
            finally { stop.Cancel(); }
        });
        var ui = new Thread(() => host.Dispatcher.Run(stop.Token));
        ui.Start();
        ui.Join();
        if (host.Window?.Page is Shell shell)
            foreach (var page in shell.Navigation.ModalStack.Prepend(shell))
                foreach (var element in page.GetVisualTreeDescendants().OfType<Element>())
                {
                    WeakReferenceMessenger.Default.UnregisterAll(element);
                    if (element.BindingContext != null)
                        WeakReferenceMessenger.Default.UnregisterAll(element.BindingContext);
                }
        if (failure != null)
            throw failure;
    }

    /// <summary>
    /// Once the start has reached the sign-in page, signs the user in and goes to the tab at the route; the
    /// tab page's view model.
    /// </summary>
    public static async Task<TViewModel> OpenTabSignedIn<TViewModel>(Shell shell, PELTAVIAPlatformUserSignInItemEntity user, string route)
    {
        await Until(() => shell.CurrentState?.Location.OriginalString == "//RensaTixSignInManager" ? "" : null);
        GlobalParameters.Instance.UserEntity = user;
        await shell.GoToAsync(route);
        return (TViewModel)((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent().BindingContext;
    }

    /// <summary>Whether the element and every element above it, up to its page, is visible.</summary>
    public static bool Shown(Element e) => e is null or Page || (e is not VisualElement v || v.IsVisible) && Shown(e.Parent);

    /// <summary>
    /// Taps, once it is shown and enabled, the control under the root that sends the parameter: a button (clicked, so
    /// its Clicked handlers run too), another view's command, or a gesture recognizer's or behaviour's command.
    /// </summary>
    public static async Task Tap(Element root, object parameter)
    {
        // Found by name: some controls shadow Command with their own property.
        static object Get(object o, string name) => o.GetType().GetProperties().FirstOrDefault(p => p.Name == name)?.GetValue(o);
        var sender = await Until(() => root.GetVisualTreeDescendants().OfType<VisualElement>().Where(e => Shown(e) && e.IsEnabled)
            .SelectMany(e => new object[] { e }.Concat(e is View v ? v.GestureRecognizers : []).Concat(e.Behaviors))
            .FirstOrDefault(o => Get(o, "Command") is ICommand && Equals(Get(o, "CommandParameter"), parameter)));
        if (sender is Button button)
            button.SendClicked();
        else
            ((ICommand)Get(sender, "Command")).Execute(parameter);
    }

    /// <summary>The popup (or modal page) of the type once the app shows it on top.</summary>
    public static Task<T> Popup<T>(Shell shell) where T : Element
        => Until(() => shell.Navigation.ModalStack.LastOrDefault()?.GetVisualTreeDescendants().OfType<T>().FirstOrDefault());

    /// <summary>Types the code on the number keypad once the app shows it, key by key, and confirms it.</summary>
    public static async Task TypeOnKeypad(Shell shell, string code)
    {
        var keypad = await Popup<RensaTix.Views.Common.NumberInputModeManager>(shell);
        foreach (var digit in code)
            await Tap(keypad, "KeyPad" + digit);
        await Tap(keypad, "SaveKeyPadResult");
    }

    /// <summary>The folder the app's album saves go to (Utility.SaveImageToAlbumAsync).</summary>
    public static string Album => Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) is { Length: > 0 } pictures
        ? pictures : Path.Combine(FileSystem.AppDataDirectory, "Album");

    /// <summary>Waits (up to 15 s) until the value is there.</summary>
    public static async Task<T> Until<T>(Func<T> get) where T : class
    {
        for (var i = 0; i < 300; i++, await Task.Delay(50))
            if (get() is T value)
                return value;
        throw new TimeoutException(typeof(T).Name);
    }
}
