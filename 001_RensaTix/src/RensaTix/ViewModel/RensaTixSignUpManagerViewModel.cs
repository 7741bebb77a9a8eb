using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using RensaTix.Helpers;
using RensaTix.Views.UserManagement;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// Sign-up page model: each of the three agreements (EULA, service terms, privacy policy) is shown
/// in the agreement popup when its box is checked and stays checked only when accepted; "SignUp"
/// needs a name and all three, draws a new ObroLix code and hands the new user to the page as
/// "Save" (token: this view model's hash code); "ExitPage" hands back nothing.
/// </summary>
public partial class RensaTixSignUpManagerViewModel : ObservableObject
{
    const string EulaUrl = "https://www.selvimex.example/eula";
    const string ServiceAgreementUrl = "https://www.selvimex.example/service";
    const string PrivacyPolicyUrl = "https://www.selvimex.example/privacy";

    [ObservableProperty]
    private string _userName = string.Empty;

    [ObservableProperty]
    private string _userEmailAddress = string.Empty;

    [ObservableProperty]
    private bool _isEulaChecked;

    [ObservableProperty]
    private bool _isServiceAgreementChecked;

    [ObservableProperty]
    private bool _isPrivacyChecked;

    [ObservableProperty]
    private bool _isContractAgreed;

    [ObservableProperty]
    private string _errorText = string.Empty;

    [ObservableProperty]
    private bool _hasError;

    [ObservableProperty]
    private bool _isBusy;

    public ICommand NavigateCommand { get; set; }

    public RensaTixSignUpManagerViewModel()
    {
        NavigateCommand = new Command<string>(async (param) =>
        {
            Trace.WriteLine($"{GetType().Name} NavigateCommand = {param}");
            switch (param)
            {
                case "SignUp":
                    await SignUpAsync();
                    break;
                case "ExitPage":
                    Send("ExitPage", null);
                    break;
            }
        });
    }

    public async Task ShowEula()
    {
        IsEulaChecked = await ShowAgreementAsync("최종 사용자 라이선스 계약", EulaUrl);
        UpdateContractAgreement();
    }

    public async Task ShowServiceAgrment()
    {
        IsServiceAgreementChecked = await ShowAgreementAsync("서비스 이용약관", ServiceAgreementUrl);
        UpdateContractAgreement();
    }

    public async Task ShowPrivacyPolicy()
    {
        IsPrivacyChecked = await ShowAgreementAsync("개인정보 처리방침", PrivacyPolicyUrl);
        UpdateContractAgreement();
    }

    public Task ClearContractAgreement()
    {
        IsContractAgreed = false;
        return Task.CompletedTask;
    }

    async Task<bool> ShowAgreementAsync(string title, string url)
    {
        try
        {
            var popup = new ContractAgreementPopup(title, url);
            var result = await Shell.Current.ShowPopupAsync<bool>(popup);
            return result.Result;
        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException("Error", GetType().Name, ex);
            return false;
        }
    }

    void UpdateContractAgreement()
    {
        IsContractAgreed = IsEulaChecked && IsServiceAgreementChecked && IsPrivacyChecked;
    }

    async Task SignUpAsync()
    {
        HasError = false;
        var name = UserName?.Trim();
        if (string.IsNullOrEmpty(name))
        {
            ShowError("이름을 입력하세요.");
            return;
        }
        if (!IsContractAgreed)
        {
            ShowError("약관에 모두 동의해야 가입할 수 있습니다.");
            return;
        }
        IsBusy = true;
        try
        {
            var code = await MicroPlatformHelper.CreatePELTAVIAIndexing(ObroLixIndexingDataEntity.PELTAVIAChatObjet);
            var entity = new PELTAVIAPlatformUserSignInItemEntity(Guid.NewGuid().ToString().ToUpper(), "PELTAVIAUser")
            {
                ObroLixClassCode = code.ClassCode,
                ObroLixCode = code.ObroLixCode,
                AuthMode = "EMAIL",
                UserName = name,
                UserEmailAddress = UserEmailAddress?.Trim(),
                UserKind = "PELTAVIAUser",
                FirstRegisteredDate = DateTimeOffset.UtcNow,
            };
            Send("Save", entity);
        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException("Error", GetType().Name, ex);
            ShowError(ex.Message);
        }
        finally
        {
            IsBusy = false;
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
