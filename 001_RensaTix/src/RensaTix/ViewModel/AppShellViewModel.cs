/*
 * Acts as the shell's view model: it starts the Web PubSub clients, runs a one-time startup on the
 * "Loaded" command that tries silent sign-in from saved preferences and then compares the
 * installed version with the platform version, and routes sign-in, login, logout and
 * account-deletion messages. Each sign-in path (silent, the modal sign-in or sign-up views, or the
 * "SignIn" message) puts the user entity into GlobalParameters.Instance.UserEntity, saves it, and
 * sends a login-complete command under the "ShellEvent" token. The "ShellEvent" handler reacts by
 * logging, connecting Web PubSub, storing the preferences the next silent sign-in reads, and
 * recording the desktop device kind. Most UI work is queued to the main thread, and a set of
 * permission helpers check a status before asking for it.
 */
using RensaTix.Helpers;
using RensaTix.Services;
using RensaTix.Views.UserManagement;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The constructor registers each instance with WeakReferenceMessenger once under the "SignIn"
    /// token and once under the "ShellEvent" token, so a message sent under either token before
    /// construction is not seen here.
    /// </summary>
    public class AppShellViewModel : ObservableObject
    {
        /// <summary>
        /// Holds the user entity as the last sign-in path left it; every path that sets it also
        /// copies it into GlobalParameters.Instance.UserEntity, and the ShellEvent handler reads
        /// that copy instead of this field.
        /// </summary>
        VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity? _ssUserSignInEntity;

        /// <summary>
        /// Both sign-in flags are changed together by the "SignIn" message handler.
        /// </summary>
        bool _isSignInCompleted;
        bool _isSignInStarted;
        /// <summary>
        /// Resolved from the service provider during the "Loaded" command, so it is null until
        /// then, and stays null if no ISoftKeyboardService is registered.
        /// </summary>
        ISoftKeyboardService _keyboardService;
        readonly IBackgroundServiceController _backgroundservice;
        private bool _isloaded=false;
        /// <summary>
        /// Takes a string parameter: "Loaded" runs startup and "LogOut" signs out at once; any
        /// other value only reaches the trace line.
        /// </summary>
        public ICommand NavigateCommand { get; set; }

        private Stream? GetStreamFromFile(string filename)
        {
            // Resources are read from the assembly that defines App, and each name gets the fixed
            // prefix below; for example "intro.json" is looked up as
            // DravaRen.Assets.Raw.intro.json. A name that is not found gives null rather than an
            // exception.
            var assembly = typeof(App).GetTypeInfo().Assembly;
            return assembly.GetManifestResourceStream("DravaRen.Assets.Raw." + filename);
        }

        void OnKeyboardVisibilityChanged(object sender, KeyboardVisibilityChangedEventArgs e)
        {
            Trace.WriteLine($"OnKeyboardVisibilityChanged IsVisible={e.IsVisible}, Height={e.Height}");

            // The event args travel as Data under the "GlobalMessage" token, so receivers there
            // can read IsVisible and Height; they must match this command text exactly.
            WeakReferenceMessenger.Default.Send(new MessageData() { Command = "UpdateSoftKeybordEvent", Data = e }, "GlobalMessage");
        }

        /// <summary>
        /// Called from the constructor without being awaited: MicroPlatformPubSub is started first,
        /// and the constructor goes on while StartAsync may still be running. The connection for a
        /// specific user is made later, in the login-complete handler.
        /// </summary>
        async void IniiWebPubSub()
        {
            MicroPlatformPubSub.Instance.Start();
            await RensaTixWebPubSubManager.Instance.StartAsync();
        }

        /// <summary>
        /// Construction order: Web PubSub start, the command, the Temp folder, local data, then the
        /// two messenger registrations and the connectivity subscription.
        /// </summary>
        public AppShellViewModel()
        {
            IniiWebPubSub();

            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "Loaded":

                        // Startup is queued to the main thread because it shows alerts and
                        // navigates the shell.
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            try
                            {

                                if (_isloaded==false)
                                {
                                    // The guard is set before the first await, so a second
                                    // "Loaded" arriving during the 500 ms delay finds it true and
                                    // does nothing; startup runs once per instance.
                                    _isloaded = true;
                                    await Task.Delay(500);

                                    _keyboardService = IPlatformApplication.Current.Services.GetService<ISoftKeyboardService>();
                                    if (_keyboardService != null)
                                    {
                                        _keyboardService.VisibilityChanged += OnKeyboardVisibilityChanged;
                                        _keyboardService.StartListening();
                                    }
                                    // Track is called before IsFirstLaunchEver is read, because
                                    // the version history it reports comes from Track.
                                    VersionTracking.Track();
                                    var firstTime = VersionTracking.IsFirstLaunchEver;
                                    // Awaited before the preferences are read and the table lookup
                                    // runs, so the helper is initialised before any sign-in work
                                    // starts.
                                    await StringCryptoHelper.Instance.InitializeAsync();

                                    var oauth_kind = Preferences.Default.Get("oauth_kind", string.Empty);
                                    var oauth_State = Preferences.Default.Get("oauth_State", string.Empty);
                                    var oauth_token = Preferences.Default.Get("oauth_token", string.Empty);

                                    string oauth_obrolixcode = Preferences.Default.Get("oauth_obrolixcode", String.Empty);

                                    // The flag is stored as text, and this class writes only
                                    // "True" or "False", which bool.Parse accepts in any letter
                                    // case. Any other non-empty text throws, and the outer catch
                                    // logs it, so startup ends without navigating.
                                    var IsSilentSignIn = Preferences.Default.Get("IsSilentSignIn", String.Empty);
                                    if (!string.IsNullOrEmpty(IsSilentSignIn) && bool.Parse(IsSilentSignIn))
                                    {

                                        // This key is the code the login-complete handler saved
                                        // after the previous successful sign-in.
                                        string obrolixcode = Preferences.Default.Get("LastSignInObroLixCode", String.Empty);
                                        // Finds the stored user entity whose ObroLixCode equals
                                        // the saved code; a null result means no match and sends
                                        // the user to the sign-in route.
                                        _ssUserSignInEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity>(e => e.ObroLixCode == obrolixcode);

                                        if (_ssUserSignInEntity != null)
                                        {
                                            // A blocked account gets an alert and is logged out,
                                            // and the return also skips the version check further
                                            // down.
                                            if (_ssUserSignInEntity.UserStatus == "Blocked")
                                            {
                                                await Shell.Current.DisplayAlert("계정 차단", $"(주)예시컴퍼니의 사용자 약관에 의거하여, 귀하의 사용자 계정이 차단되었습니다. 관리자에게 문의하세요.", "확인");
                                                LogOut();
                                                return;
                                            }

                                            Preferences.Default.Set("IsSilentSignIn", "True");

                                            // LastAccessDate is stamped in UTC before the entity
                                            // is made global and saved, so the saved row carries
                                            // this launch's access time.
                                            _ssUserSignInEntity.LastAccessDate = DateTimeOffset.UtcNow; // To Update LastAccessDate 
                                            GlobalParameters.Instance.UserEntity = _ssUserSignInEntity;

                                            // The save is awaited before "SilentLoginComplete" is
                                            // sent, so the ShellEvent handler finds the entity
                                            // already stored and in GlobalParameters.
                                            await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(_ssUserSignInEntity);

                                            WeakReferenceMessenger.Default.Send(new MessageData() { Command = "SilentLoginComplete" }, "ShellEvent");
                                        }
                                        else
                                            await Shell.Current.GoToAsync($"//RensaTixSignInManager");
                                    }
                                    else
                                    {
                                        // With silent sign-in off or never set, startup goes
                                        // straight to the sign-in page, and the version check
                                        // below still runs.
                                        await Shell.Current.GoToAsync($"//RensaTixSignInManager");
                                    }

                                    // The version check runs after either sign-in outcome, except
                                    // the blocked-account return, and only when the platform data
                                    // loads as non-null.
                                    var datahelper = PlatformDataHelper.Instance;
                                    if (await datahelper.GetPlatformData() != null)
                                    {
                                        MainThread.BeginInvokeOnMainThread(async () =>
                                        {
                                            // This block has its own try, so a failure in the
                                            // version check never reaches the outer log.
                                            try
                                            {
                                                var currentVersion = VersionTracking.CurrentVersion;
                                                var platformversion = datahelper.GetVerion();

                                                Trace.WriteLine("currentVersion =" + currentVersion + "  playstoreversion = " + platformversion);
                                                // Both versions must be present; an empty value on
                                                // either side skips the prompt.
                                                if (string.IsNullOrEmpty(currentVersion) == false && string.IsNullOrEmpty(platformversion) == false)
                                                {
                                                    // Version needs two to four numeric parts; a string
                                                    // it cannot parse throws, and the inner catch ends
                                                    // the check without a prompt.
                                                    var psv = new Version(platformversion);
                                                    var cv = new Version(currentVersion);
                                                    // CompareTo works part by part from the major
                                                    // number: platform 1.3.0 against installed 1.2.5
                                                    // first differs at the minor part (3 > 2) and gives
                                                    // 1, so the prompt appears. Equal versions give 0
                                                    // and an older platform version gives -1, and
                                                    // neither shows a prompt.
                                                    var result = psv.CompareTo(cv);
                                                    Trace.WriteLine($"result ={result}  psv = {psv} cv = {cv}");
                                                    if (result == 1) //This version is greater than your version number
                                                    {
                                                        // Choosing the second button does nothing more; the
                                                        // prompt comes back only when startup runs again.
                                                        bool answer = await Shell.Current.DisplayAlert("업데이트 확인", $"새로운 AI Book 앱 {psv}으로 업데이트 되었습니다. 새로운  앱으로 업데이트 하세요", "예", "나중에");
                                                        if (answer == true)
                                                        {
                                                            // The store page opens in an external browser. Only
                                                            // Android and iOS get a link, so on other platforms
                                                            // the prompt is shown but nothing opens.
                                                            if (DeviceInfo.Platform == DevicePlatform.Android)
                                                            {
                                                                await Browser.OpenAsync("https://play.google.com/store/apps/details?id=com.dravaren.rensatix", BrowserLaunchMode.External);
                                                            }
                                                            else if (DeviceInfo.Platform == DevicePlatform.iOS)
                                                            {
                                                                var region = RegionInfo.CurrentRegion.Name.ToLower();
                                                                await Browser.OpenAsync($"https://apps.apple.com/kr/app/%EC%B1%97%EC%97%91%EC%8B%9C/id6746713297", BrowserLaunchMode.External);
                                                            }

                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {

                                            }

                                        });
                                    }
                                }



                            }
                            catch (Exception ex)
                            {
                                // Failures anywhere in the startup block, including the table
                                // lookup, the save and navigation, are logged under this class
                                // name.
                                LogHelper.CreateLogWithException("Error", this.GetType().Name ?? "", ex);
                            }
                        });
                        break;

                    case "LogOut":
                        // Signs out with no confirmation; the confirming path is the
                        // "LogOutRequest" message.
                        LogOut();
                        break;
                }

                // For "Loaded" this line can be written before the queued startup work has
                // finished.
                Trace.WriteLine(string.Format("NavigateCommand = {0}", param));

            }, (arg) =>
            {
                // The can-execute check returns true for every argument, so the command is never
                // disabled.
                var _localizedText = true;
                switch (arg)
                {
                    case "LogOut":
                        _localizedText = true;
                        break;
                    default:
                        _localizedText = true;
                        break;
                }
                return _localizedText;
            });


            try
            {

                // Makes sure a Temp folder exists under local application data; errors while
                // creating it are ignored and the constructor goes on.
                var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp");

                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
            }
            catch
            {

            }


            // Local storage is initialised here, before the message handlers that use it are
            // registered.
            LoadAppLocalData();

            // Each "SignIn" message is handled on the main thread inside its own try, and errors
            // are logged under this class name.
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "SignIn", (r, m) =>
               {
                   MainThread.BeginInvokeOnMainThread(async () =>
                     {
                         try
                         {
                             Trace.WriteLine(this.GetType().Name + " = " + m.Command);

                             switch (m.Command)
                             {
                                 case "SignInRetry":
                                     // A retry goes to the main tab's RensaTix page rather than
                                     // reopening sign-in.
                                     await Shell.Current.GoToAsync("//MainTab/RensaTix");
                                     break;
                                 case "RequestReSignIn":
                                     // Forgets the current user and resets both flags, so
                                     // CanLogOut returns false until the next "SignInSucess";
                                     // GlobalParameters.Instance.UserEntity is left as it is.
                                     _ssUserSignInEntity = null;
                                     LocalStorageController.Instance.GetCommonDataItem();
                                     _isSignInCompleted = false;
                                     _isSignInStarted = false;
                                     break;
                                 // Senders must use this exact command text. Data must be the user
                                 // entity; any other value fails the cast, and the message is then
                                 // ignored.
                                 case "SignInSucess":
                                     var data = m.Data as PELTAVIAPlatformUserSignInItemEntity;
                                     if (data != null)
                                     {
                                         _ssUserSignInEntity = data;
                                         _ssUserSignInEntity.LastAccessDate = DateTimeOffset.UtcNow; // To Update LastAccessDate
                                         _isSignInCompleted = true;
                                         _isSignInStarted = false;
                                         GlobalParameters.Instance.UserEntity = _ssUserSignInEntity;
                                         // Saved before "LoginComplete" is sent. The entity
                                         // travels both as Data and through GlobalParameters, and
                                         // the ShellEvent handler reads the GlobalParameters copy.
                                         await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(_ssUserSignInEntity);
                                         WeakReferenceMessenger.Default.Send(new MessageData() { Command = "LoginComplete", Data = data }, "ShellEvent");
                                     }

                                     break;
                             }


                         }
                         catch (Exception ex)
                         {
                             LogHelper.CreateLogWithException("Error", this.GetType().Name ?? "", ex);
                         }

                     });

               });



            // Commands under the "ShellEvent" token come from this class and from any other sender
            // using the same token; an exception thrown here is caught and dropped.
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "ShellEvent", (r, m) =>
            {
                try
                {
                    switch (m.Command)
                    {
                        case "LogException":
                            {
                                var data = m.Data as Exception;
                                // CommandParam and CommandOption fill the same positions as the
                                // "Error" and class-name arguments used elsewhere, with the
                                // exception cast from Data; a Data value that is not an Exception
                                // arrives as null.
                                LogHelper.CreateLogWithException(m.CommandParam, m.CommandOption, data);
                            }
                            break;
                        // Both login commands share one path. It reads the user from
                        // GlobalParameters, so senders set UserEntity before sending, and with no
                        // user set nothing happens.
                        case "LoginComplete":
                        case "SilentLoginComplete":
                            {
                                var entity = GlobalParameters.Instance.UserEntity;
                                if (entity != null)
                                {
                                    var iserid = GlobalParameters.Instance.UserEntity?.RowKey;
                                    // The last argument is a device summary of platform, model, OS
                                    // version, manufacturer and app version, each followed by a
                                    // semicolon.
                                    LogHelper.CreateLog(iserid, "Log", "LoginEvent", "RensaTix", "LoginComplete"
                                                                                          , $"{DeviceInfo.Platform.ToString()};{DeviceInfo.Model.ToString()};{DeviceInfo.Version.ToString()};{DeviceInfo.Manufacturer.ToString()};{VersionTracking.CurrentVersion.ToString()};"
                                                                                          );

                                    // Connecting, saving preferences and updating the device
                                    // fields run on the main thread under their own try, so a
                                    // failure there is logged and does not reach the outer catch.
                                    MainThread.BeginInvokeOnMainThread(async () =>
                                    {
                                        try
                                        {
                                        // The Web PubSub connection is awaited first. A failed
                                        // connect is logged, and the sign-in preferences below
                                        // are still saved.
                                        try
                                        {
                                            await RensaTixWebPubSubManager.Instance.Connect(entity.RowKey);
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.CreateLogWithException("Error", this.GetType().Name ?? "", ex);
                                        }

                                        // These two preferences are what the next startup reads
                                        // for silent sign-in: the code that looks the user up
                                        // again, and the flag that turns the lookup on.
                                        Preferences.Default.Set("LastSignInObroLixCode", GlobalParameters.Instance.UserEntity.ObroLixCode);
                                        Preferences.Default.Set("IsSilentSignIn", "True");

                                        var obrolixCode = Preferences.Default.Get("oauth_obrolixcode", GlobalParameters.Instance.UserEntity.ObroLixCode);

                                        // The device id is read before the switch; only the
                                        // MacCatalyst branches store it as DesktopDeviceID.
                                        var deviceInfoProvider = new banditoth.MAUI.DeviceId.DeviceIdProvider();
                                        string uniqueId = deviceInfoProvider.GetDeviceId();

                                        // Records the desktop platform the user signs in from. A
                                        // stored "WinUI" with a Mac sign-in becomes "MacCatalyst"
                                        // with this device id and is saved; a stored "MacCatalyst"
                                        // with a WinUI sign-in becomes "WinUI" and is saved; any
                                        // other stored value is saved every time. For example, an
                                        // empty kind on Android is saved unchanged, while on WinUI
                                        // it becomes "WinUI" before the save.
                                        switch (GlobalParameters.Instance.UserEntity.DesktopDeviceKind)
                                        {
                                            case "WinUI":
                                                if (DeviceInfo.Current.Platform == DevicePlatform.WinUI)
                                                {
                                                    GlobalParameters.Instance.UserEntity.DesktopDeviceKind = "WinUI";
                                                }
                                                else if (DeviceInfo.Current.Platform == DevicePlatform.MacCatalyst)
                                                {
                                                    GlobalParameters.Instance.UserEntity.DesktopDeviceKind = "MacCatalyst";
                                                    GlobalParameters.Instance.UserEntity.DesktopDeviceID = uniqueId;
                                                    await ObroLixServiceManager.Instance.SaveTableDataAsync(GlobalParameters.Instance.UserEntity);
                                                }
                                                break;
                                            case "MacCatalyst":
                                                if (DeviceInfo.Current.Platform == DevicePlatform.WinUI)
                                                {
                                                    GlobalParameters.Instance.UserEntity.DesktopDeviceKind = "WinUI";
                                                    // This branch changes only the kind; DesktopDeviceID
                                                    // keeps its earlier value.
                                                    await ObroLixServiceManager.Instance.SaveTableDataAsync(GlobalParameters.Instance.UserEntity);
                                                }
                                                else if (DeviceInfo.Current.Platform == DevicePlatform.MacCatalyst)
                                                {
                                                    GlobalParameters.Instance.UserEntity.DesktopDeviceKind = "MacCatalyst";
                                                }
                                                break;
                                            default:
                                                if (DeviceInfo.Current.Platform == DevicePlatform.WinUI)
                                                {
                                                    GlobalParameters.Instance.UserEntity.DesktopDeviceKind = "WinUI";
                                                }
                                                else if (DeviceInfo.Current.Platform == DevicePlatform.MacCatalyst)
                                                {
                                                    GlobalParameters.Instance.UserEntity.DesktopDeviceKind = "MacCatalyst";
                                                    GlobalParameters.Instance.UserEntity.DesktopDeviceID = uniqueId;
                                                }

                                                // The default branch saves on every platform,
                                                // including phones, where no field above was
                                                // changed.
                                                await ObroLixServiceManager.Instance.SaveTableDataAsync(GlobalParameters.Instance.UserEntity);
                                                break;
                                        }

                                        // Tells "GlobalMessage" listeners that the connect attempt
                                        // and the saves are done. It carries no Data, and its
                                        // different token keeps it from re-entering this handler,
                                        // which handles a command of the same name.
                                        WeakReferenceMessenger.Default.Send(new MessageData() { Command = "LoginComplete" }, "GlobalMessage");
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.CreateLogWithException("Error", this.GetType().Name ?? "", ex);
                                        }
                                    });
                                }
                            }
                            break;
                        case "DeleteAccountComplete":
                            // Once the completion alert is dismissed, the user is logged out with
                            // no further question.
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await Shell.Current.DisplayAlert("회원탈퇴완료", "회원탈퇴가 완료되었습니다.", "확인");
                                LogOut();
                            });
                            break;
                        case "LogOutRequest":
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                // Logging out happens only when the first button is chosen; the
                                // second leaves everything as it was.
                                var answer = await Shell.Current.DisplayAlert("로그아웃", "현재 사용자에서 로그아웃합니다. 계속할까요?", "예", "아니요");
                                if (answer)
                                {
                                    LogOut();
                                    // The logout log still gets the RowKey because LogOut does not
                                    // clear UserEntity.
                                    var iserid = GlobalParameters.Instance.UserEntity?.RowKey;
                                    LogHelper.CreateLog(iserid, "Log", "LogoutEvent", "RensaTix", "LogoutComplete"
                                                                                          , $"{DeviceInfo.Platform.ToString()};{DeviceInfo.Model.ToString()};{DeviceInfo.Version.ToString()}");
                                }
                            });
                            break;
                        case "GoToSignIn":
                            // Opens the modal sign-in flow. SignInStart sends this same command
                            // when sign-up is cancelled, which brings sign-in back.
                            SignInStart();
                            break;
                    }


                }
                catch (Exception ex)
                {

                }
            });


            // Network changes are forwarded as "NetworkConnectionChnaged" messages under
            // "GlobalMessage" with the event args as Data; receivers must match this spelling.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

            Application.Current.RequestedThemeChanged += (_, _) =>
            {
            };

        }

        private void Connectivity_ConnectivityChanged(object sender, Microsoft.Maui.Networking.ConnectivityChangedEventArgs e)
        {
            WeakReferenceMessenger.Default.Send(new MessageData() { Command = "NetworkConnectionChnaged", Data = e }, "GlobalMessage");
        }

        /// <summary>
        /// Sends the same message as the subscribed handler above, but takes only the event args.
        /// </summary>
        private void OnConnectivityChanged(ConnectivityChangedEventArgs e)
        {
            WeakReferenceMessenger.Default.Send(new MessageData() { Command = "NetworkConnectionChnaged", Data = e }, "GlobalMessage");
        }

        /// <summary>
        /// Each cache is cleared through a null-conditional call, so a missing cache skips Clear,
        /// and Save is still called on both managers.
        /// </summary>
        private void ClearPlatformData()
        {
            var _currentPreloadingData = PreloadingDataManager.Instance.CurrentPreloadingData;
            _currentPreloadingData?.Clear();
            PreloadingDataManager.Instance.Save();
            _currentPreloadingData = PreloadingFeedItemDataManager.Instance.CurrentPreloadingData;
            _currentPreloadingData?.Clear();
            PreloadingFeedItemDataManager.Instance.Save();
        }

        public void OnNavigated(ShellNavigatedEventArgs e)
        {
            // Work is queued to the main thread. Errors are traced and logged with the current
            // user's RowKey, which is null when no user is set.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    switch (e.Current?.Location.ToString())
                    {
                        case "//MainTab/PELTAVIAMessage":
                        case "//MainTab/RensaTixRobotManager":
                        case "//MainTab/More/MyRensaTixObjet":
                        case "//MainTab/More/PELTAVIAMessage":
                        case "//MainTab/More/MyData":
                        case "//MainTab/More/MyFriends":
                            if (Shell.Current?.Navigation?.ModalStack?.Count == 0)
                            {
                            }
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"AppShell OnNavigated Error = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");
                    var iserid = GlobalParameters.Instance.UserEntity?.RowKey;
                    LogHelper.CreateLog(iserid, "Error", "OnNavigated Error", "AppShell", "OnNavigated",
                            $"{ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");

                }
            });
        }

        public void OnNavigating(ShellNavigatingEventArgs args)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"OnNavigating Error = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");
            }
        }

        /// <summary>
        /// This sets the silent sign-in flag to "False", lets go of the open objet panels (the objet
        /// chats the next user would be offered), notifies listeners and returns to the sign-in route.
        /// It leaves UserEntity, LastSignInObroLixCode and the Web PubSub connection as they are.
        /// </summary>
        public async void LogOut()
        {
            // The flag is written first, so even if the app stops before navigation finishes, the
            // next startup does not sign in silently.
            Preferences.Default.Set("IsSilentSignIn", "False");
            GlobalParameters.Instance.GetActiveObroLixManagerViewlList().Clear();
            // The ShellEvent handler in this class has no case for "LogoutComplete", so only other
            // recipients of that token act on it.
            WeakReferenceMessenger.Default.Send(new MessageData() { Command = "LogoutComplete" }, "ShellEvent");
            // Navigation is the last step. Because LogOut is async void, callers continue as soon
            // as navigation begins, which is why the "LogOutRequest" path can log right after
            // calling it.
            await Shell.Current.GoToAsync($"//RensaTixSignInManager");
        }

        /// <summary>
        /// Returns the flag kept by the "SignIn" message handler: true after "SignInSucess" and
        /// false after "RequestReSignIn".
        /// </summary>
        public bool CanLogOut()
        {
            return _isSignInCompleted;
        }

        private void LoadAppLocalData()
        {
            // Init runs before the common data item is read.
            LocalStorageController.Instance.Init();

            var item = LocalStorageController.Instance.GetCommonDataItem();

            if (item != null)
            {
                // Logs the stored item's Guid and its SignInUserID property; the as-cast gives
                // null when that value is not a string.
                Trace.WriteLine(string.Format("_currentDataItems.Guid = {0}, SignInUserID = {1}", item.Guid, item.Properties.Get("SignInUserID") as string));
            }

        }

        /// <summary>
        /// The permission helpers here share one order: return at once when already granted, return
        /// a denied status on iOS without asking again, otherwise request and return whatever the
        /// platform reports.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestLocationPermission()
        {
            // Check if we have Location permission.
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

            if (status == PermissionStatus.Granted)
            {

                return status;
            }

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Prompt the user to turn on in settings
                // On iOS once a permission has been denied it may not be requested again from the application
                return status;
            }

            if (Permissions.ShouldShowRationale<Permissions.LocationWhenInUse>())
            {
                // Prompt the user with additional information as to why the permission is needed
            }


            // Request permission
            status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();


            return status;
        }

        /// <summary>
        /// Same check-then-request order for the microphone; a status other than Granted can still
        /// come back after the request, so callers check the result.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestMicrophonePermission()
        {
            // Check if we have Microphone permission.
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Microphone>();

            if (status == PermissionStatus.Granted)
            {

                return status;
            }

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Prompt the user to turn on in settings
                // On iOS once a permission has been denied it may not be requested again from the application
                return status;
            }

            if (Permissions.ShouldShowRationale<Permissions.Microphone>())
            {
                // Prompt the user with additional information as to why the permission is needed
            }


            // Request permission
            status = await Permissions.RequestAsync<Permissions.Microphone>();


            return status;
        }

        /// <summary>
        /// Same order for the camera; the returned status is the result of the request when one was
        /// made.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestCameraPermission()
        {
            // Check if we have Camera permission.

            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();


            if (status == PermissionStatus.Granted)
            {


                return status;
            }

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Prompt the user to turn on in settings
                // On iOS once a permission has been denied it may not be requested again from the application
                return status;
            }

            if (Permissions.ShouldShowRationale<Permissions.Camera>())
            {
                // Prompt the user with additional information as to why the permission is needed
            }


            status = await Permissions.RequestAsync<Permissions.Camera>();

            return status;
        }

        /// <summary>
        /// Same order for reading storage.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestStorageReadPermission()
        {

            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if (status == PermissionStatus.Granted)
            {


                return status;
            }

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Prompt the user to turn on in settings
                // On iOS once a permission has been denied it may not be requested again from the application
                return status;
            }

            if (Permissions.ShouldShowRationale<Permissions.StorageRead>())
            {
                // Prompt the user with additional information as to why the permission is needed
            }

            // Request permission
            status = await Permissions.RequestAsync<Permissions.StorageRead>();


            return status;
        }

        /// <summary>
        /// Same order for writing storage.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestStorageWritePermission()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            if (status == PermissionStatus.Granted)
            {


                return status;
            }

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Prompt the user to turn on in settings
                // On iOS once a permission has been denied it may not be requested again from the application
                return status;
            }

            if (Permissions.ShouldShowRationale<Permissions.StorageWrite>())
            {
                // Prompt the user with additional information as to why the permission is needed
            }

            // Request permission
            status = await Permissions.RequestAsync<Permissions.StorageWrite>();


            return status;
        }

        /// <summary>
        /// Same order for the media permission.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestMediaPermission()
        {
            // Check status
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Media>();



            if (status == PermissionStatus.Granted)
            {
                return status;
            }

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Prompt the user to turn on in settings
                // On iOS once a permission has been denied it may not be requested again from the application
                return status;
            }

            if (Permissions.ShouldShowRationale<Permissions.Media>())
            {
                // Prompt the user with additional information as to why the permission is needed
            }

            // Request permission
            status = await Permissions.RequestAsync<Permissions.Media>();


            return status;
        }

        /// <summary>
        /// Same order for the vibrate permission.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestVibratePermission()
        {
            // Check status
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Vibrate>();



            if (status == PermissionStatus.Granted)
            {


                return status;
            }

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Prompt the user to turn on in settings
                // On iOS once a permission has been denied it may not be requested again from the application
                return status;
            }

            if (Permissions.ShouldShowRationale<Permissions.Vibrate>())
            {
                // Prompt the user with additional information as to why the permission is needed
            }

            // Request permission
            status = await Permissions.RequestAsync<Permissions.Vibrate>();


            return status;
        }

        /// <summary>
        /// Generic form for any permission type with a public parameterless constructor. With
        /// requestIfNeeded false it only reports the current status; for example, a camera status
        /// of Unknown comes back as Unknown and no prompt is shown.
        /// </summary>
        public async Task<PermissionStatus> CheckPermissionIsGrantedAsync<T>(bool requestIfNeeded = true, Func<Task>? showRationaleAsync = null) where T : Permissions.BasePermission, new()
        {
            var status = await Permissions.CheckStatusAsync<T>();
            if (status == PermissionStatus.Granted)
            {
                return status;
            }

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Prompt the user to turn on in settings
                // On iOS once a permission has been denied it may not be requested again from the application
                return status;
            }


            // The rationale callback runs only when a request will follow, the platform says a
            // rationale should be shown, and a callback was given; it is awaited before the
            // request is made.
            if (requestIfNeeded && Permissions.ShouldShowRationale<T>() && showRationaleAsync != null)
            {
                await showRationaleAsync.Invoke();
            }

            if (requestIfNeeded)
                status = await Permissions.RequestAsync<T>();


            return status;
        }



        /// <summary>
        /// 앱 푸시 알림 권한을 요청합니다.
        /// </summary>
        /// <returns>알림 권한 부여 여부</returns>
        public async Task<bool> RequestNotificationPermissionAsync()
        {

            // Returns true without checking or requesting any platform permission.
            return await Task.FromResult(true);
        }

        public void Resume()
        {
        }

        /// <summary>
        /// Shows sign-in as a modal page and awaits its ResultTask. Only a result with Status "OK"
        /// leads anywhere; a null result or any other status ends the method without changes.
        /// </summary>
        async void SignInStart()
        {
            var signinview = new RensaTixSignInManager();
            await Shell.Current.Navigation.PushModalAsync(signinview);
            var result = await signinview.ResultTask;
            if (result != null)
            {
                if (result.Status == "OK")
                {
                    switch (result.Command)
                    {
                        case "SignInSuccess":
                            // The result's Data becomes the current user, and the steps that
                            // follow match silent sign-in: set the flag, stamp the time, make it
                            // global, save it, then send "SilentLoginComplete".
                            _ssUserSignInEntity = result.Data as PELTAVIAPlatformUserSignInItemEntity;
                            Preferences.Default.Set("IsSilentSignIn", "True");
                            // The OAuth object code is saved only here. It is what the ShellEvent
                            // handler later reads for "oauth_obrolixcode".
                            Preferences.Default.Set("oauth_obrolixcode", _ssUserSignInEntity.ObroLixCode);

                            _ssUserSignInEntity.LastAccessDate = DateTimeOffset.UtcNow; // To Update LastAccessDate 
                            GlobalParameters.Instance.UserEntity = _ssUserSignInEntity;

                            await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(_ssUserSignInEntity);
                            WeakReferenceMessenger.Default.Send(new MessageData() { Command = "SilentLoginComplete" }, "ShellEvent");
                            break;
                        case "GoToSignUp":
                            {
                                // Sign-up is awaited as a second modal page, and its ResultTask
                                // gives the new user entity directly.
                                RensaTixSignUpManager view = new RensaTixSignUpManager();
                                await Shell.Current.Navigation.PushModalAsync(view);
                                var tr = await view.ResultTask;
                                if (tr != null)
                                {
                                    // A completed sign-up is treated as a sign-in, with the same
                                    // flag, timestamp, save and message, but the OAuth code is not
                                    // saved on this path.
                                    Preferences.Default.Set("IsSilentSignIn", "True");
                                    _ssUserSignInEntity = tr;

                                    _ssUserSignInEntity.LastAccessDate = DateTimeOffset.UtcNow; // To Update LastAccessDate 
                                    GlobalParameters.Instance.UserEntity = _ssUserSignInEntity;

                                    await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(_ssUserSignInEntity);
                                    WeakReferenceMessenger.Default.Send(new MessageData() { Command = "SilentLoginComplete" }, "ShellEvent");
                                }
                                else
                                    WeakReferenceMessenger.Default.Send(new MessageData() { Command = "GoToSignIn" }, "ShellEvent");
                            }
                            break;
                        default:
                            break;
                    }
                }

            }
        }

        public async void ShowNotification(IDictionary<string, object> p)
        {

        }

    }
}
