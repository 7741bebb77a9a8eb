/*
 * A Shell that loads its XAML layout and passes navigation events on to its AppShellViewModel. It
 * also rebroadcasts soft-keyboard and connectivity changes as MessageData on the "GlobalMessage"
 * token of WeakReferenceMessenger. Pages and view models receive these by registering for that
 * token and checking the Command string.
 */
using RensaTix.Controls;
using RensaTix.Helpers;
using RensaTix.ViewModel;
using RensaTix.Services;

using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System.Net;
using System.Windows.Input;

using Newtonsoft.Json;

using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.TableDataEntity;

using DravaRen.Helpers;


using System.Diagnostics;
using RensaTix.Models;
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Behaviors;
using DravaRen.Controls;
using System.Reflection;
using FormsView = Microsoft.Maui.Controls.View;
using Page = Microsoft.Maui.Controls.Page;
using RensaTix.Views.SelviMex;
using RensaTix.Views.PELTAVIAMessage;
namespace RensaTix;

public partial class AppShellDesktop : Shell
{
    public ICommand NavigateCommand { get; set; }

    PELTAVIAPlatformUserSignInItemEntity _ssUserSignInEntity = null;
    bool _isSignInCompleted = false;
    bool _isSignInStarted = false;

    ISoftKeyboardService? _keyboardService = null;

    private System.IO.Stream GetStreamFromFile(string filename)
    {
        // The resource is looked up in the assembly that defines App, which need not be the
        // assembly of this shell.
        var assembly = typeof(App).GetTypeInfo().Assembly;
        // The resource name is the namespace prefix plus the file name, so "logo.png" resolves to
        // "DravaRen.Assets.Raw.logo.png"; an unknown name returns a null stream.
        return assembly.GetManifestResourceStream("DravaRen.Assets.Raw." + filename);
    }

    private void OnKeyboardVisibilityChanged(object? sender, KeyboardVisibilityChangedEventArgs e)
    {
        Trace.WriteLine($"OnKeyboardVisibilityChanged IsVisible={e.IsVisible}, Height={e.Height}");
        // Subscribers get the visibility and height through Data and must match the Command text
        // exactly as spelled here, "UpdateSoftKeybordEvent".
        WeakReferenceMessenger.Default.Send(new MessageData()
        {
            Command = "UpdateSoftKeybordEvent",
            Data = e
        }, "GlobalMessage");
    }

    public AppShellDesktop()
    { 
        // When XAML loading throws, the error is logged and shown as a toast, and construction
        // carries on so the event handlers below are still attached.
        try
        {
            InitializeComponent();
        }
        catch (Exception exception)
        {
            LogHelper.CreateLogWithException("Error", this.GetType().Name, exception);
            // The toast is queued on the dispatcher, so it appears after the constructor returns
            // rather than in the middle of it.
            Dispatcher.Dispatch(async () =>
            {
                DravaRen.Helpers.SystemMessageHelper.ToastMessage($"AppShell Error ={exception.Message} {exception.InnerException?.Message} {exception.StackTrace}");
            });
        }

        Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

        Navigated += AppShell_Navigated;
        Navigating += AppShell_Navigating;
    }

    /// <summary>
    /// Navigation events are relayed only when BindingContext is an AppShellViewModel; with any
    /// other context they are dropped.
    /// </summary>
    void AppShell_Navigating(object? sender, ShellNavigatingEventArgs e)
    {
        (this.BindingContext as AppShellViewModel)?.OnNavigating(e);
    }

    void AppShell_Navigated(object? sender, ShellNavigatedEventArgs e)
    {
        (this.BindingContext as AppShellViewModel)?.OnNavigated(e);
    }
    protected override bool OnBackButtonPressed()
    {
        DravaRen.Helpers.SystemMessageHelper.ToastMessage($"OnBackButtonPressed");
        Trace.WriteLine($"OnBackButtonPressed");
        // Returning true marks the press as handled, so no page is popped; each press only shows a
        // toast and writes a trace line.
        return true; // Do not invoke the system default OnBackButtonPressed implementation
    }

    void Connectivity_ConnectivityChanged(object? sender, ConnectivityChangedEventArgs e)
    {
        // The message is sent before the profiles are examined, so subscribers get every change,
        // whatever profiles it reports.
        WeakReferenceMessenger.Default.Send(new MessageData()
        {
            Command = "NetworkConnectionChnaged",
            Data = e
        }, "GlobalMessage");

        var access = e.NetworkAccess;

        foreach (var profile in e.ConnectionProfiles)
        {
            switch (profile)
            {
                case ConnectionProfile.Bluetooth:
                    break;
                case ConnectionProfile.Cellular:
                    break;
                case ConnectionProfile.Ethernet:
                    break;
                case ConnectionProfile.WiFi:
                    break;
            }
        }
    }
}
