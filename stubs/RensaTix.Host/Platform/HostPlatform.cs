// Stand-in for the platform's part in starting a MAUI app: it installs the UI-thread dispatcher and the
// Essentials services through Essentials' own SetDefault/SetCurrent hooks, then has the app build itself
// (MauiProgram.CreateMauiApp), create its window (App.CreateWindow) and start it (Created/Activated).
using System.Diagnostics;
using System.Reflection;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;

namespace RensaTix.Host.Platform;

public sealed class HostPlatform : IPlatformApplication
{
    public IServiceProvider Services { get; private set; }
    public IApplication Application { get; private set; }
    public Window Window { get; private set; }
    public HostDispatcher Dispatcher { get; } = new();
    public HostDialogs Dialogs { get; } = new();
    public string Folder { get; }

    /// <summary>The device log's listener: one for the process, however many hosts install their services.</summary>
    static readonly TraceListener DeviceLog = new TextWriterTraceListener(Console.Error) { TraceOutputOptions = TraceOptions.None };

    public HostPlatform(string folder)
    {
        Folder = Directory.CreateDirectory(folder).FullName;
    }

    /// <summary>
    /// Installs the dispatcher (also as Essentials' main thread) and the Essentials services (the host's
    /// local folder keeps their data; the pickers ask through the host's dialogs).
    /// </summary>
    public void InstallServices()
    {
        // The app's trace output goes where a phone's device log would: here, standard error.
        if (!Trace.Listeners.Contains(DeviceLog))
            Trace.Listeners.Add(DeviceLog);
        Trace.AutoFlush = true;
        DispatcherProvider.SetCurrent(Dispatcher);
        SetHook(typeof(MainThread), "SetCustomImplementation",
            (Func<bool>)(() => !Dispatcher.IsDispatchRequired), (Action<Action>)(action => Dispatcher.Dispatch(action)));
        SetHook(typeof(Preferences), "SetDefault", new HostPreferences(Folder));
        SetHook(typeof(SecureStorage), "SetDefault", new HostSecureStorage(Folder));
        SetHook(typeof(FileSystem), "SetCurrent", new HostFileSystem(Folder));
        SetHook(typeof(Connectivity), "SetCurrent", new HostConnectivity());
        SetHook(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        SetHook(typeof(AppInfo), "SetCurrent", new HostAppInfo(typeof(global::RensaTix.MauiProgram).Assembly));
        SetHook(typeof(Share), "SetDefault", new HostShare());
        SetHook(typeof(Clipboard), "SetDefault", new HostClipboard());
        SetHook(typeof(Launcher), "SetDefault", new HostLauncher());
        SetHook(typeof(Geolocation), "SetDefault", new HostGeolocation());
        SetHook(typeof(FilePicker), "SetDefault", new HostFilePicker(Dialogs));
        SetHook(typeof(MediaPicker), "SetDefault", new HostMediaPicker(Dialogs));
        HostFilePicker.InstallFiles();
        HostPermissions.Install();
        HostViewCapture.Install();
        HostWebView.Install();
        DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new HostFontNamedSize());
    }

    /// <summary>
    /// The app's own start, as the platform runs it: build, create the window, start it. Runs on the
    /// UI thread.
    /// </summary>
    public Window StartApp()
    {
        var mauiApp = global::RensaTix.MauiProgram.CreateMauiApp();
        Services = mauiApp.Services;
        IPlatformApplication.Current = this;
        Application = Services.GetRequiredService<IApplication>();
        var context = new HostMauiContext(new MauiContext(Services), Services, Dialogs);
        Window = (Window)Application.CreateWindow(new ActivationState(context));
        var handler = new HostWindowHandler();
        handler.SetMauiContext(context);
        Window.Handler = handler;
        ((IWindow)Window).Created();
        ((IWindow)Window).Activated();
        return Window;
    }

    static void SetHook(Type essentials, string hook, params object[] implementation)
    {
        var method = essentials.GetMethod(hook, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new MissingMethodException(essentials.FullName, hook);
        method.Invoke(null, implementation);
    }
}
