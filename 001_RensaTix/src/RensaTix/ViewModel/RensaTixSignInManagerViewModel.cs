using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// Sign-in page model: "SignIn" looks the entered ObroLix code up in the user table and hands the
/// user to the page (token: this view model's hash code); "GoToSignUp" asks for the sign-up page.
/// </summary>
public partial class RensaTixSignInManagerViewModel : ObservableObject
{
    [ObservableProperty]
    private string _obroLixCode = string.Empty;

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
        var code = ObroLixCode?.Trim();
        if (string.IsNullOrEmpty(code))
        {
            ShowError("ObroLix code?");
            return;
        }
        try
        {
            var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.ObroLixCode == code);
            if (entity == null)
                ShowError("No user has this ObroLix code.");
            else
                Send("SignInSuccess", entity);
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
