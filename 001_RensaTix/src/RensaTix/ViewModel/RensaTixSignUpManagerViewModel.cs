/*
 * Collects the new user's fields and three contract agreements, then checks them in a fixed order
 * and stops at the first failure, showing its text through ErrorText and HasError. Each agreement
 * is set only by the outcome of its contract popup, and an error in a popup leaves that agreement
 * false. The password rule and the stored password form come from UserInfoEditorPageViewModel, so
 * sign-in compares against the same form. Nothing is written to the table here: the built entity
 * goes to the page through the messenger.
 */
using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Helpers;
using RensaTix.Views.UserManagement;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// Sign-up page model: the three contract boxes (each opens its contract; the document addresses
/// are the settings EulaUrl, ServiceAgreementUrl, PrivacyPolicyUrl), then "Save" builds the new
/// user (ObroLix code and ID, its e-mail, not yet taken; the password confirmed and stored as the user
/// editor reads it) and hands it to the page; "ExitPage" hands back nothing.
/// Messages go with this view model's hash code as token.
/// </summary>
public partial class RensaTixSignUpManagerViewModel : ObservableObject
{
    [ObservableProperty]
    private string _userName = string.Empty;

    [ObservableProperty]
    private string _userEmailAddress = string.Empty;

    [ObservableProperty]
    private string _obroLixCode = string.Empty;

    [ObservableProperty]
    private string _password = string.Empty;

    [ObservableProperty]
    private string _passwordConfirm = string.Empty;

    [ObservableProperty]
    private bool _isEulaAgreed;

    [ObservableProperty]
    private bool _isServiceAgreed;

    [ObservableProperty]
    private bool _isPrivacyAgreed;

    [ObservableProperty]
    private string _errorText = string.Empty;

    [ObservableProperty]
    private bool _hasError;

    public ICommand NavigateCommand { get; set; }

    public RensaTixSignUpManagerViewModel()
    {
        NavigateCommand = new Command<string>(async (param) =>
        {
            Trace.WriteLine($"{GetType().Name} NavigateCommand = {param}");
            switch (param)
            {
                case "Save":
                    await SaveAsync();
                    break;
                case "ExitPage":
                    Send("ExitPage", null);
                    break;
            }
        });
    }

    public Task ShowEula() => ShowContract("EULA", "EulaUrl", v => IsEulaAgreed = v);

    public Task ShowServiceAgrment() => ShowContract("Service agreement", "ServiceAgreementUrl", v => IsServiceAgreed = v);

    public Task ShowPrivacyPolicy() => ShowContract("Privacy policy", "PrivacyPolicyUrl", v => IsPrivacyAgreed = v);

    /// <summary>
    /// One box unchecked: the sign-up is no longer agreed, and the error shown for it goes.
    /// </summary>
    public Task ClearContractAgreement()
    {
        HasError = false;
        ErrorText = string.Empty;
        return Task.CompletedTask;
    }

    async Task ShowContract(string title, string urlSetting, Action<bool> setAgreed)
    {
        try
        {
            // A missing setting gives the popup an empty address rather than failing here.
            var popup = new ContractAgreementPopup(title, Preferences.Default.Get(urlSetting, string.Empty));
            var result = await Shell.Current.ShowPopupAsync<bool>(popup, new PopupOptions());
            // The popup's answer replaces any earlier agreement, so reopening an agreed contract
            // can withdraw it.
            setAgreed(result.Result);
        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException("Error", GetType().Name, ex);
            // An error while showing the popup counts as not agreed, so SaveAsync refuses until
            // the contract is shown again.
            setAgreed(false);
        }
    }

    async Task SaveAsync()
    {
        // Clears the previous error so only this attempt's failure, if any, is shown.
        HasError = false;
        var code = ObroLixCode?.Trim();
        var name = UserName?.Trim();
        // The e-mail is also the sign-in ID; trimming means " a@b " and "a@b" count as the same ID
        // in the lookup below.
        var id = UserEmailAddress?.Trim();
        // Agreement is checked before the fields, so an empty form with an unchecked box reports
        // the contracts first.
        if (!(IsEulaAgreed && IsServiceAgreed && IsPrivacyAgreed))
        {
            ShowError("Agree to all three contracts first.");
            return;
        }
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(code) || string.IsNullOrEmpty(id) || string.IsNullOrEmpty(Password))
        {
            ShowError("Name, e-mail (ID), ObroLix code and password?");
            return;
        }
        // The rule check comes before the confirmation, so a weak password is reported even when
        // both boxes match.
        if (!UserInfoEditorPageViewModel.ValidatePassword(Password, out var reason))
        {
            ShowError(reason);
            return;
        }
        if (Password != PasswordConfirm)
        {
            ShowError("The password and its confirmation differ.");
            return;
        }
        try
        {
            // One lookup covers both keys: a row holding either the code or the ID refuses the
            // sign-up, and the message does not say which.
            var taken = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.ObroLixCode == code || e.UserID == id);
            if (taken != null)
            {
                ShowError("This ObroLix code or ID is taken.");
                return;
            }
            // The new row gets a fresh Guid string; first registration and last access start at
            // the same UTC moment.
            var entity = new PELTAVIAPlatformUserSignInItemEntity(Guid.NewGuid().ToString(), "PELTAVIAUser")
            {
                UserKind = "PELTAVIAUser",
                UserName = name,
                UserEmailAddress = id,
                UserID = id,
                Password = UserInfoEditorPageViewModel.HashPassword(Password),
                ObroLixCode = code,
                AuthMode = "USERID",
                FirstRegisteredDate = DateTimeOffset.UtcNow,
                LastAccessDate = DateTimeOffset.UtcNow,
            };
            // Only an entity that passed every check reaches the page; storing it is left to the
            // recipient.
            Send("Save", entity);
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
        // The token is this instance's hash code as text, so only a recipient registered with that
        // same string gets the message.
        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = command, Data = data }), GetHashCode().ToString());
    }
}
