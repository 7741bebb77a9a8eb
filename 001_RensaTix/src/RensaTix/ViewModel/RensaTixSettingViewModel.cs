/*
 * Runs the settings page's commands from one string parameter: it fills the version text, closes
 * the page by message, opens the file box modally, scans a sign-in QR code, empties the cache
 * directory and registers for push. The QR path reads the scanned link's "code" query value onto
 * the signed-in user and saves that user, then reports the result. The clean-up path deletes
 * cached files off the UI thread and reports the megabytes freed. Both set IsBusy while they work
 * and clear it in a finally block.
 */
using System.Diagnostics;
using System.Web;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using RensaTix.Services;
using RensaTix.Views.Common;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel;

/// <summary>
/// The settings page's model: the app version, a desktop/web sign-in by QR code (the scanned
/// sign-in code is stored on the signed-in user for the other side to match), the file box, the
/// cache clean-up and push registration. "ExitPage" goes to the page (token: this view model's
/// hash code).
/// </summary>
public partial class RensaTixSettingViewModel : ObservableObject
{
    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private string _versionText = string.Empty;

    public ICommand NavigateCommand { get; set; }

    public RensaTixSettingViewModel()
    {
        // An exception from any case is caught below and only traced, so the page stays open and
        // no alert appears.
        NavigateCommand = new Command<string>(async (string param) =>
        {
            Trace.WriteLine($"{GetType().Name} NavigateCommand = {param}");
            try
            {
                switch (param)
                {
                    case "OnAppearing":
                        // A VersionString of "1.0" with a BuildString of "5" gives "1.0 (5)".
                        // CheckUpdate shows this text, so it stays empty until OnAppearing has
                        // run.
                        VersionText = $"{AppInfo.Current.VersionString} ({AppInfo.Current.BuildString})";
                        break;
                    case "ExitPage":
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), GetHashCode().ToString());
                        break;
                    case "QRSignIn":
                        await QRSignInAsync();
                        break;
                    case "OpenFileBox":
                        await Shell.Current.Navigation.PushModalAsync(new FileBoxManager());
                        break;
                    case "ClearCashDiskSpace":
                        await ClearCacheAsync();
                        break;
                    case "CheckUpdate":
                        await Shell.Current.DisplayAlertAsync("버전 정보", VersionText, "OK");
                        break;
                    case "RegPSN":
                        // The service is looked up at call time; when none is registered, nothing
                        // happens.
                        var registration = Application.Current?.Handler?.MauiContext?.Services.GetService<INotificationRegistrationService>();
                        if (registration is not null)
                            await registration.RegisterDeviceAsync();
                        break;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"{GetType().Name} {param} = {ex.Message}");
            }
        });
    }

    async Task QRSignInAsync()
    {
        var user = GlobalParameters.Instance.UserEntity;
        // Without a signed-in user the scanner is never opened.
        if (user is null)
            return;
        var reader = new QRCodeReader();
        await Shell.Current.Navigation.PushModalAsync(reader, false);
        var text = await reader.ResultTask;
        // Anything other than an absolute URI ends the flow silently.
        if (string.IsNullOrEmpty(text) || !Uri.TryCreate(text, UriKind.Absolute, out var uri))
            return;
        var code = HttpUtility.ParseQueryString(uri.Query).Get("code");
        if (string.IsNullOrEmpty(code))
            return;
        IsBusy = true;
        try
        {
            // These fields stay set on the in-memory user even when the save returns false.
            user.RemoteSignAccessCode = code;
            user.LastAccessDate = DateTimeOffset.UtcNow;
            var saved = await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(user);
            await Shell.Current.DisplayAlertAsync("알림", saved ? "QR 코드로 로그인했습니다." : "로그인에 실패했습니다.", "OK");
        }
        finally
        {
            // This also runs when the save throws; the exception then reaches the command's catch.
            IsBusy = false;
        }
    }

    /// <summary>Deletes what the app cached (files and folders under the cache directory).</summary>
    async Task ClearCacheAsync()
    {
        IsBusy = true;
        long freed = 0;
        try
        {
            // Both loops update freed from inside this closure.
            await Task.Run(() =>
            {
                var cache = new DirectoryInfo(FileSystem.CacheDirectory);
                if (!cache.Exists)
                    return;
                // Every file in every subfolder is deleted first; a file that raises IOException
                // is skipped and its size is not counted.
                foreach (var file in cache.EnumerateFiles("*", SearchOption.AllDirectories))
                {
                    try
                    {
                        long length = file.Length;
                        file.Delete();
                        freed += length;
                    }
                    catch (IOException)
                    {
                    }
                }
                // Only the top-level folders are then removed recursively, so the cache directory
                // itself remains.
                foreach (var dir in cache.EnumerateDirectories())
                {
                    try
                    {
                        dir.Delete(true);
                    }
                    catch (IOException)
                    {
                    }
                }
            });
        }
        finally
        {
            IsBusy = false;
        }
        // 3,145,728 freed bytes / 1,048,576 gives "3.0 MB". An exception other than IOException
        // skips this alert.
        await Shell.Current.DisplayAlertAsync("알림", $"{freed / (1024d * 1024d):0.0} MB 를 정리했습니다.", "OK");
    }
}
