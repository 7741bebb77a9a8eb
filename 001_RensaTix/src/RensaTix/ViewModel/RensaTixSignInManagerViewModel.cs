using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// Sign-in page model: "SignIn" looks the entered ID up in the user table, compares the password as
/// the user editor stores it, refuses a blocked user as the shell's silent sign-in does, and hands the
/// user to the page (token: this view model's hash code); "GoToSignUp" asks for the sign-up page.
/// </summary>
public partial class RensaTixSignInManagerViewModel : ObservableObject
{
    [ObservableProperty]
    private string _userID = string.Empty;

    [ObservableProperty]
    private string _password = string.Empty;

    [ObservableProperty]
    private string _errorText = string.Empty;

    [ObservableProperty]
    private bool _hasError;

    public ICommand NavigateCommand { get; set; }

    public RensaTixSignInManagerViewModel()
    {
        NavigateCommand = new Command<string>(async (param) =>
        {
            Trace.WriteLine($"{GetType().Name} NavigateCommand = {param}");
            switch (param)
            {
                case "SignIn":
                    await SignInAsync();
                    break;
                case "GoToSignUp":
                    Send("GoToSignUp", null);
                    break;
            }
        });
    }

    async Task SignInAsync()
    {
        HasError = false;
        var id = UserID?.Trim();
        if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(Password))
        {
            ShowError("ID and password?");
            return;
        }
        try
        {
            var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.UserID == id);
            if (entity?.Password == null || !UserInfoEditorPageViewModel.IsPassword(entity, Password))
                ShowError("Wrong ID or password.");
            else if (entity.UserStatus == "Blocked")
                await Shell.Current.DisplayAlertAsync("계정 차단", $"(주)예시컴퍼니의 사용자 약관에 의거하여, 귀하의 사용자 계정이 차단되었습니다. 관리자에게 문의하세요.", "확인");
            else
            {
                // The shell keeps this page: after a log out it holds the ID, not the password.
                Password = string.Empty;
                Send("SignInSuccess", entity);
            }
        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException("Error", GetType().Name, ex);
            ShowError(ex.Message);
        }
    }

    void ShowError(string text)
    {
        ErrorText = text;
        HasError = true;
    }

    void Send(string command, object? data)
    {
        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = command, Data = data }), GetHashCode().ToString());
    }
}
