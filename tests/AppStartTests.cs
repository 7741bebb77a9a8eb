using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using RensaTix.Host.Platform;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The app's start as the platform runs it (the host stand-in): MauiProgram.CreateMauiApp, App.CreateWindow
/// (the shell), the window's start (App.OnStart), the shell's first load.
/// </summary>
public class AppStartTests
{
    [Fact]
    public void TheAppStartsIntoItsShellAndGoesToSignInWithNoSavedSignIn()
    {
        // A fresh local folder: no saved sign-in.
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-start-" + Guid.NewGuid().ToString("N")));
        host.InstallServices();
        using var stop = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        string[] tabs = null;
        string appState = null;
        string location = null;
        Page shown = null;
        host.Dispatcher.Dispatch(() =>
        {
            var shell = (Shell)host.StartApp().Page;
            tabs = shell.Items.OfType<TabBar>().SelectMany(t => t.Items).Select(s => s.CurrentItem.Route).ToArray();
            appState = GlobalParameters.Instance.CurrentAppState;
            // The platform shows the page of each new shell state (and so builds a templated one).
            shell.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(Shell.CurrentState))
                    return;
                location = shell.CurrentState.Location.OriginalString;
                shown = ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
                stop.Cancel();
            };
        });

        // The dispatcher's loop runs on a thread of its own, which stands for the UI thread.
        var ui = new Thread(() => host.Dispatcher.Run(stop.Token));
        ui.Start();
        ui.Join();
        // The shell's pages let go of their message handlers too (a later start's sign-in is its own).
        foreach (var element in host.Window.Page.GetVisualTreeDescendants().OfType<Element>())
        {
            WeakReferenceMessenger.Default.UnregisterAll(element);
            if (element.BindingContext != null)
                WeakReferenceMessenger.Default.UnregisterAll(element.BindingContext);
        }

        Assert.Equal(new[] { "RensaTixRobotManager", "ObroLixCollection", "SelviMex", "ChattingManager", "ObroLixFeed" }, tabs);
        Assert.Equal("Start", appState);
        Assert.Equal("//RensaTixSignInManager", location);
        Assert.IsType<RensaTix.Views.UserManagement.RensaTixSignInManager>(shown);
    }
}
