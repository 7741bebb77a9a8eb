/*
 * Application root for a MAUI app. At construction it builds the single shell window, sets the
 * process-wide culture and Syncfusion localization, and wires logging for unhandled exceptions.
 * The lifecycle overrides record the app state in the shared GlobalParameters singleton. On resume
 * or sleep they also stamp and save the current agent robot entity when one is set. Each lifecycle
 * override ends by broadcasting a MessageData command on the "GlobalMessage" channel of the
 * default weak-reference messenger, so pages can react without holding a reference to the app.
 */
using System.Diagnostics;
using System.Globalization;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using Microsoft.Maui.ApplicationModel;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Syncfusion.Licensing;
using Syncfusion.Maui.Core.Localization;
using RensaTix.Helpers;
using RensaTix.Services;

namespace RensaTix
{
    public partial class App : Application
    {
        /// <summary>
        /// Set only by the constructor that takes a service; it stays null when the parameterless
        /// constructor runs.
        /// </summary>
        readonly IPushRensaTixNotificationActionService _actionService;
        public static bool IsAndroid => DeviceInfo.Current.Platform == DevicePlatform.Android;
        protected override Window CreateWindow(IActivationState? activationState)
        {
            Trace.WriteLine($"CreateWindow: {activationState}");

            return new Window(new AppShell());
        }
        /// <summary>
        /// Handles the push service's ActionTriggered event by showing an alert that names the
        /// action. The alert is posted to the main thread because Shell UI work must run there, and
        /// its task is not awaited, so the handler returns at once.
        /// </summary>
        private void NotificationActionTriggered(object sender, Model.PushRensaTixAction e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Shell.Current.DisplayAlertAsync("Push notifications demo", $"{e} action received.", "OK").ContinueWith((task) =>
                {
                    // A failed alert task is logged inside the continuation, not on the caller.
                    if (task.IsFaulted)
                    {
                        LogHelper.CreateLogWithException("Error", "NotificationActionTriggered", task.Exception);
                    }
                });
            });
        }
        public App(IPushRensaTixNotificationActionService service)
        {
            InitializeComponent();
            _actionService = service;
            _actionService.ActionTriggered += NotificationActionTriggered;
            Trace.WriteLine("App start...");

            // InstalledUICulture is the operating system's install language. It is applied to the
            // current thread and also as the default for threads created later, so formatting is
            // the same on every thread.
            CultureInfo currentCulture = CultureInfo.InstalledUICulture;
            CultureInfo.CurrentCulture = currentCulture;
            CultureInfo.CurrentUICulture = currentCulture;
            CultureInfo.DefaultThreadCurrentCulture = currentCulture;
            CultureInfo.DefaultThreadCurrentUICulture = currentCulture;

            LocalizationResourceAccessor.ResourceManager = new System.Resources.ResourceManager("RensaTix.Resources.SfImageEditor", Current.GetType().Assembly);
            LocalizationResourceAccessor.ResourceManager = new System.Resources.ResourceManager("RensaTix.Resources.SfDateTimePicker", Current.GetType().Assembly);
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            // Any user set earlier in the process is cleared, so every launch starts with no user
            // in GlobalParameters.
            GlobalParameters.Instance.UserEntity = null;

            // Both the exception message and its inner message are traced before logging. A
            // non-Exception ExceptionObject casts to null, and the null-conditional accesses then
            // trace empty text instead of throwing.
            MauiExceptions.UnhandledException += (sender, args) =>
            {
                var exception = args.ExceptionObject as Exception;
                Trace.WriteLine($"Unhandled Exception: {exception?.Message} {exception?.InnerException?.Message}");
                LogHelper.CreateLogWithException("Unhandled Exception", sender?.GetType().Name ?? "", args.ExceptionObject as Exception);
            };
        }
        /// <summary>
        /// Runs the same startup as the other constructor but takes no notification service, so
        /// push actions never raise an alert on this path.
        /// </summary>
        public App()
        {
            InitializeComponent();
            Trace.WriteLine("App start...");

            CultureInfo currentCulture = CultureInfo.InstalledUICulture;
            CultureInfo.CurrentCulture = currentCulture;
            CultureInfo.CurrentUICulture = currentCulture;
            CultureInfo.DefaultThreadCurrentCulture = currentCulture;
            CultureInfo.DefaultThreadCurrentUICulture = currentCulture;

            LocalizationResourceAccessor.ResourceManager = new System.Resources.ResourceManager("RensaTix.Resources.SfImageEditor", Current.GetType().Assembly);
            LocalizationResourceAccessor.ResourceManager = new System.Resources.ResourceManager("RensaTix.Resources.SfDateTimePicker", Current.GetType().Assembly);
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            GlobalParameters.Instance.UserEntity = null;

            MauiExceptions.UnhandledException += (sender, args) =>
            {
                var exception = args.ExceptionObject as Exception;
                Trace.WriteLine($"Unhandled Exception: {exception?.Message} {exception?.InnerException?.Message}");
                LogHelper.CreateLogWithException("Unhandled Exception", sender?.GetType().Name ?? "", args.ExceptionObject as Exception);
            };
        }
        static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = e.ExceptionObject as Exception;
            LogHelper.CreateLogWithException("Error", e.ExceptionObject?.ToString() ?? "", exception);
        }

        /// <summary>
        /// SetObserved marks the task exception as handled, so the runtime does not escalate it.
        /// </summary>
        static void OnUnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            var ex = e.Exception;
            e.SetObserved();
        }

        protected override void OnStart()
        {
            base.OnStart();
            GlobalParameters.Instance.CurrentAppState = "Start";
            // This Send overload takes a string token and delivers only to recipients registered
            // under "GlobalMessage".
            WeakReferenceMessenger.Default.Send<MessageData, string>(new MessageData() { Command = "Start" }, "GlobalMessage");
        }
        /// <summary>
        /// Nothing awaits an async void override, so a failed save is caught and logged here rather
        /// than surfacing as an unhandled exception. The Resume message is sent only after the save
        /// has finished or failed.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            GlobalParameters.Instance.CurrentAppState = "Resume";

            // With no current agent robot entity the save is skipped, but the app state and the
            // broadcast still go ahead.
            if (GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity != null)
            {
                try
                {
                    GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity.DesktopPlatformStatus = "Active";
                    GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity.LastDesktopAccessTimeStamp = DateTimeOffset.UtcNow;
                    await ObroLixServiceManager.Instance.SaveTableDataAsync(GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity);
                }
                catch (Exception ex)
                {
                    LogHelper.CreateLogWithException("Error", "OnResume", ex);
                }
            }
            WeakReferenceMessenger.Default.Send<MessageData, string>(new MessageData() { Command = "Resume" }, "GlobalMessage");
        }
        protected override async void OnSleep()
        {
            base.OnSleep();
            GlobalParameters.Instance.CurrentAppState = "Sleep";
            // LastAppSleepTimestamp is recorded in UTC before the save is attempted, so it is set
            // even when saving fails.
            GlobalParameters.Instance.LastAppSleepTimestamp = DateTimeOffset.UtcNow;
            if (GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity != null)
            {
                try
                {
                    GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity.DesktopPlatformStatus = "Sleep";
                    GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity.LastDesktopAccessTimeStamp = DateTimeOffset.UtcNow;
                    await ObroLixServiceManager.Instance.SaveTableDataAsync(GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity);
                }
                catch (Exception ex)
                {
                    LogHelper.CreateLogWithException("Error", "OnSleep", ex);
                }
            }
            WeakReferenceMessenger.Default.Send<MessageData, string>(new MessageData() { Command = "Sleep" }, "GlobalMessage");
        }
    }
}
