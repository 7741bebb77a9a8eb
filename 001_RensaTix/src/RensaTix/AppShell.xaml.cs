/*
 * Hosts the app's Shell and relays platform events to the rest of the app. The constructor builds
 * the XAML-defined shell, then subscribes to connectivity and navigation events. Navigation events
 * go to an AppShellViewModel when one is the BindingContext. Connectivity and soft-keyboard
 * changes are broadcast through WeakReferenceMessenger on the "GlobalMessage" token, each tagged
 * with a command string so recipients can tell them apart.
 */
using RensaTix.ViewModel;
using RensaTix.Views.SelviMex;
using RensaTix.Views.PELTAVIAMessage;
using CommunityToolkit.Maui.Alerts;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Diagnostics;
using System.Windows.Input;

using System.Reflection;
using RensaTix.Helpers;
using RensaTix.Services;
using DravaRen.Helpers;
using RensaTix.Views.Common;
using RensaTix.Views.UserManagement;
using Microsoft.Maui.Controls;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Networking;
using System.Globalization;
using System.Resources;

namespace RensaTix
{
    public partial class AppShell : Microsoft.Maui.Controls.Shell
    {
        private PELTAVIAPlatformUserSignInItemEntity? _ssUserSignInEntity = null;
        private bool _isSignInCompleted = false;
        private bool _isSignInStarted;
        public ICommand NavigateCommand { get; set; }
        private ISoftKeyboardService? _keyboardService = null;
        readonly INotificationRegistrationService _notificationRegistrationService;
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(RensaTix.App).GetTypeInfo().Assembly;
            // The resource name is the fixed prefix plus the file name, so "a.json" looks up
            // "DravaRen.Assets.Raw.a.json". GetManifestResourceStream returns null when no
            // resource has that exact name.
            return assembly.GetManifestResourceStream("DravaRen.Assets.Raw." + filename);
        }
        private void OnKeyboardVisibilityChanged(object? sender, KeyboardVisibilityChangedEventArgs e)
        {
            // The raw event args travel as Data, so recipients registered on "GlobalMessage" must
            // check Command before casting Data; the messenger holds recipients through weak
            // references, so a page that never unregisters can still be collected.
            WeakReferenceMessenger.Default.Send(new MessageData { Command = "UpdateSoftKeybordEvent", Data = e }, "GlobalMessage");
        }

        public AppShell()
        {
            try
            {
                // InitializeComponent builds the shell from its XAML; if it throws, the catch logs
                // the error and construction still goes on to the event subscriptions below.
                InitializeComponent();

                var culName = CultureInfo.CurrentCulture.Name;
                var uiculName = CultureInfo.CurrentUICulture.Name;
            }
            catch (Exception ex)
            {
                LogHelper.CreateLogWithException("Error", this.GetType().Name, ex);
                // Dispatch queues the toast on the UI thread, so it appears only after the
                // constructor has returned.
                Dispatcher.Dispatch(async () =>
                {
                    SystemMessageHelper.ToastMessage(
                            toastMessage: $"AppShell Error ={ex.Message} {ex.InnerException?.Message} {ex.StackTrace}",
                            duration: CommunityToolkit.Maui.Core.ToastDuration.Long, textSize: 14);
                    return;

                });

            }

            // These subscriptions sit outside the try, so they are made even when XAML loading
            // failed; the static ConnectivityChanged event keeps this shell reachable while it is
            // subscribed.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            this.Navigated += AppShell_Navigated;
            this.Navigating += AppShell_Navigating;

        }
        private async void ConnectPSN()
        {
            // The continuation runs once registration finishes, whether it succeeded or faulted,
            // and reads the stored "FcmToken" preference, which falls back to an empty string when
            // absent; awaiting the continuation does not rethrow a registration exception.
            await _notificationRegistrationService.RegisterDeviceAsync().ContinueWith(task =>
            {
                var token = Preferences.Get("FcmToken", string.Empty);

            });
        }
        private void AppShell_Navigating(object? sender, ShellNavigatingEventArgs e)
        {
            // The type check turns this handler and the Navigated handler into no-ops when
            // BindingContext is null or some other type.
            if (BindingContext is AppShellViewModel vm)
            {
                vm.OnNavigating(e);
            }
        }
        private void AppShell_Navigated(object? sender, ShellNavigatedEventArgs e)
        {
            if (BindingContext is AppShellViewModel vm)
            {
                vm.OnNavigated(e);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            Trace.WriteLine($"OnBackButtonPressed");
            // The trace only records the press; returning the base result keeps Shell's default
            // back-navigation behaviour.
            return base.OnBackButtonPressed();
        }


        void Connectivity_ConnectivityChanged(object? sender, ConnectivityChangedEventArgs e)
        {
            // The broadcast comes before the switch, so subscribers get every change with the full
            // args, including NetworkAccess and the full ConnectionProfiles list.
            WeakReferenceMessenger.Default.Send(new MessageData { Command = "NetworkConnectionChnaged", Data = e }, "GlobalMessage");
            switch (e.NetworkAccess)
            {
                case NetworkAccess.None:
                    break;
                case NetworkAccess.Local:
                    break;
                case NetworkAccess.ConstrainedInternet:
                    break;
                case NetworkAccess.Internet:
                    break;
                case NetworkAccess.Unknown:
                    break;
                default:
                    break;
            }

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
                    default:
                        break;
                }
            }
        }
  
    }
}
