/*
 * Backs a page where a signed-in user edits their name, user ID, password and phone number, or
 * deletes the account. One user sign-in entity is passed to the constructor and copied into the
 * bindable properties. Each editing action changes that entity in place and then saves it through
 * ObroLixServiceManager. All user actions arrive through NavigateCommand as a string parameter and
 * are dispatched in one switch, while view-side reactions such as focusing a field or leaving the
 * page are sent through WeakReferenceMessenger. Changing the phone number takes two calls in
 * order: the first sends an SMS code and remembers the number, and the second compares the typed
 * code and saves that remembered number.
 */
using RensaTix.Views.UserManagement;
using PELTAVIAAgent.PELTAVIAData;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace RensaTix.ViewModel;

public partial class UserInfoEditorPageViewModel : ObservableObject
{
    [ObservableProperty]
    bool isBusy;
    [ObservableProperty]
    string userIDText = string.Empty;
    [ObservableProperty]
    string userNameText = string.Empty;
    [ObservableProperty]
    string userMobilephoneText = string.Empty;
    [ObservableProperty]
    string currentPwdText = string.Empty;
    [ObservableProperty]
    string newPwdText = string.Empty;
    [ObservableProperty]
    string retryNewPwdText = string.Empty;
    [ObservableProperty]
    bool isPasswordErrorVisible = false;
    [ObservableProperty]
    bool isPasswordRetryErrorVisible = false;
    [ObservableProperty]
    bool isChangeMobilePhoneCertifcationIDCheckLayoutVisible = false;
    [ObservableProperty]
    bool isCertificationIDErrorTextVisible = false;
    [ObservableProperty]
    string pwdErrorMsg = string.Empty;

    [ObservableProperty]
    string userMobilephoneCertificationKeyText = string.Empty;

    /// <summary>
    /// The one entity this page edits; every save case writes its changes into it and saves the
    /// whole entity, and the constructor dereferences it at once, so it must not be null.
    /// </summary>
    readonly PELTAVIAPlatformUserSignInItemEntity _ssUserSignInEntity;
    public UserInfoEditorPageViewModel(PELTAVIAPlatformUserSignInItemEntity usernetity)
    {
        _ssUserSignInEntity = usernetity;
        InitPage();
    }
    /// <summary>
    /// Copies the entity's ID, name and phone number into the bound text properties and builds
    /// NavigateCommand, whose parameter string selects the action to run.
    /// </summary>
    void InitPage()
    {
        UserIDText = _ssUserSignInEntity.UserID;
        UserNameText = _ssUserSignInEntity.UserName;
        UserMobilephoneText = _ssUserSignInEntity.UserPhoneNumberID;

        NavigateCommand = new Command<string>(
            async (param) =>
            {
                switch (param)
                {
                    case "ExitPage":
                        // The token is this instance's hash code as text, so only a recipient
                        // registered under that same token gets the message.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), GetHashCode().ToString() ?? "");
                        break;
                    case "UpdateName":
                        // The entity is changed before the save, so after a failed save it still
                        // holds the edited name.
                        _ssUserSignInEntity.UserName = UserNameText;
                        if (await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(_ssUserSignInEntity))
                        {
                            InvalidateCommand();
                            await Shell.Current.DisplayAlertAsync("변경확인", "새로운 이름으로 변경되었습니다.", "확인");
                        }
                        else
                        {
                            await Shell.Current.DisplayAlertAsync("변경확인", "오류가 발생하여 새로운 이름으로 변경되지 않았습니다.", "확인");
                        }

                        break;

                    case "UpdateUserID":
                        // An empty ID skips the popup and leaves the entity unchanged.
                        if (!string.IsNullOrEmpty(UserIDText))
                        {
                            CheckEmailPopup checkEmailPopup = new CheckEmailPopup(new CheckEmailPopupViewModel(UserIDText, UserNameText));
                            var result = await Shell.Current.ShowPopupAsync<bool>(checkEmailPopup);
                            // The change counts only when the popup returned true and was not
                            // closed by a tap outside it.
                            if (!result.WasDismissedByTappingOutsideOfPopup && result.Result == true)
                            {
                                // The new ID is also stored as the email address with status
                                // "Confirm", so the ID and the address are equal after this
                                // change.
                                _ssUserSignInEntity.UserID = UserIDText;
                                _ssUserSignInEntity.UserEmailAddress = UserIDText;
                                _ssUserSignInEntity.UserEmailAddressStatus = "Confirm";
                                if (await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(_ssUserSignInEntity))
                                {
                                    InvalidateCommand();
                                    await Shell.Current.DisplayAlertAsync("변경확인", "새로운 아이디로 변경되었습니다.", "확인");
                                }
                                else
                                {
                                    await Shell.Current.DisplayAlertAsync("변경확인", "오류가 발생하여 새로운 아이디로 변경되지 않았습니다.", "확인");
                                }
                            }
                        }
                        break;

                    case "ChangePWD":
                        // Each empty field sends a message naming that field and ends the action;
                        // the fields are checked in the order current, new, repeat.
                        if (string.IsNullOrEmpty(CurrentPwdText))
                        {

                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "currentPwdText" }), GetHashCode().ToString() ?? "");
                            return;
                        }

                        if (string.IsNullOrEmpty(NewPwdText))
                        {
                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "newPwdText" }), GetHashCode().ToString() ?? "");
                            return;
                        }
                        if (string.IsNullOrEmpty(RetryNewPwdText))
                        {
                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "retryNewPwdText" }), GetHashCode().ToString() ?? "");
                            return;
                        }

                        // A wrong current password raises the error flag without touching
                        // PwdErrorMsg; the validation step below reuses the same flag with its own
                        // message.
                        if (IsPassword(_ssUserSignInEntity, CurrentPwdText))
                        {
                            IsPasswordErrorVisible = false;
                            string errorMessage = string.Empty;
                            if (!ValidatePassword(NewPwdText, out errorMessage))
                            {
                                IsPasswordErrorVisible = true;
                                PwdErrorMsg = errorMessage;
                                break;
                            }
                            else
                            {
                                IsPasswordErrorVisible = false;
                                // On success ValidatePassword still returns a success text, so
                                // PwdErrorMsg is replaced with it rather than cleared.
                                PwdErrorMsg = errorMessage;
                            }

                            // This is an ordinal comparison, so the repeat must match the new
                            // password exactly, including case.
                            if (!string.Equals(NewPwdText, RetryNewPwdText))
                            {
                                IsPasswordRetryErrorVisible = true;
                                break;
                            }
                            else
                            {
                                IsPasswordRetryErrorVisible = false;
                            }

                            // The password is stored in the SHA-256 form, so later IsPassword
                            // checks take its 44-character branch.
                            _ssUserSignInEntity.Password = HashPassword(NewPwdText);

                            if (await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(_ssUserSignInEntity))
                            {
                                InvalidateCommand();
                                await Shell.Current.DisplayAlertAsync("변경확인", "새로운 암호로 변경되었습니다.", "확인");
                            }
                            else
                            {
                                await Shell.Current.DisplayAlertAsync("변경확인", "오류가 발생하여 새로운 암호로 변경되지 않았습니다.", "확인");
                            }

                        }
                        else
                        {
                            IsPasswordErrorVisible = true;
                        }

                        break;
                    case "MemberShipWithdrawal":
                        if (await Shell.Current.DisplayAlertAsync("회원탈퇴", "정말 회원탈퇴를 진행하시겠습니까? 탈퇴 후에는 계정 복구가 불가능하며, 보유하신 모든 데이터가 삭제됩니다.", "예", "아니요"))
                        {
                            // IsBusy frames the delete request and is cleared after success and
                            // after both error alerts.
                            IsBusy = true;

                            // A null result and any status other than "OK" both lead to the same
                            // error alert.
                            var result = await PELTAVIAAgentManager.DeleteCurrentAccount(_ssUserSignInEntity.RowKey, _ssUserSignInEntity.CertificationID);
                            if (result != null)
                            {
                                if (result.Status == "OK")
                                {
                                    // The completion message is posted to the main thread so the
                                    // view's handler can act on the UI.
                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "DeleteAccountComplete" }), GetHashCode().ToString() ?? "");
                                    });
                                }
                                else
                                {
                                    await Shell.Current.DisplayAlertAsync("회원탈퇴", "오류가 발생하여 회원탈퇴가 완료되지 않았습니다. 잠시 후 다시 시도해주세요.", "확인");
                                }
                            }
                            else
                            {
                                await Shell.Current.DisplayAlertAsync("회원탈퇴", "오류가 발생하여 회원탈퇴가 완료되지 않았습니다. 잠시 후 다시 시도해주세요.", "확인");
                            }

                            IsBusy = false;
                        }
                        break;


                    case "ChangeMobilePhone":
                        // The code and the number are captured before the prompt, so the number
                        // saved later is the one shown now, even if the text field is edited
                        // afterwards.
                        PhoneVerificationCode = gen_Digits(6);
                        PhoneNumber = UserMobilephoneText;

                        if (await Shell.Current.DisplayAlertAsync("인증코드 전송", $"인증확인을 위해, {PhoneNumber} 번호로 인증코드를 문자메세지로 전송합니다. 계속할까요?", "예", "아니요"))
                        {
                            var result = await SMSToolKit.SendSMS(
                                           $"마이크로 플랫폼 인증번호:  [{PhoneVerificationCode}] - {PhoneNumber} 고객님의 변경확인 인증번호입니다.",
                                           PhoneNumber);

                            // Only a successful send shows the code entry layout; a refusal or a
                            // failed send leaves it as it was.
                            if (result)
                            {
                                IsChangeMobilePhoneCertifcationIDCheckLayoutVisible = true;
                            }
                        }

                        InvalidateCommand();
                        break;


                    case "CheckMobilePhoneNumber":
                        // Before any code has been sent, PhoneVerificationCode is null and this
                        // comparison is false, so this path fails until ChangeMobilePhone has run.
                        if (string.Equals(PhoneVerificationCode, UserMobilephoneCertificationKeyText))
                        {
                            // Saves the number remembered when the code was sent, not the current
                            // text of the phone field.
                            _ssUserSignInEntity.UserPhoneNumberID = PhoneNumber;

                            if (await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(_ssUserSignInEntity))
                            {
                                await Shell.Current.DisplayAlertAsync("변경확인", "새로운 휴대폰 번호로 변경되었습니다.", "확인");
                            }
                            else
                            {
                                await Shell.Current.DisplayAlertAsync("변경확인", "오류가 발생하여 휴대폰 번호로 변경되지 않았습니다.", "확인");
                            }

                            // The entry layout is hidden after the save, whether the save
                            // succeeded or not.
                            IsChangeMobilePhoneCertifcationIDCheckLayoutVisible = false;
                            IsCertificationIDErrorTextVisible = false;
                        }
                        else
                        {
                            IsChangeMobilePhoneCertifcationIDCheckLayoutVisible = true;
                            IsCertificationIDErrorTextVisible = true;
                            // An empty entry also sends a message under the "ShellEvent" token
                            // naming the key field, unlike the other field messages, which use
                            // this instance's token.
                            if (string.IsNullOrEmpty(UserMobilephoneCertificationKeyText))
                            {
                                WeakReferenceMessenger.Default.Send(new MessageData { Command = "userMobilephoneCertificationKeyText" }, "ShellEvent");
                            }
                        }

                        InvalidateCommand();
                        break;
                }

            },
                (arg) =>
                {
                    bool _enabledWhenLoggedOut = false;

                    Trace.WriteLine("canExecute");
                    switch (arg)
                    {
                        case "ChangePWD":
                        case "MemberShipWithdrawal":
                            _enabledWhenLoggedOut = true;
                            break;
                        default:
                            _enabledWhenLoggedOut = true;
                            break;
                    }


                    return _enabledWhenLoggedOut;
                });
    }


    /// <summary>The password as the user table stores it: Base64 of its SHA-256.</summary>
    internal static string HashPassword(string password) => Convert.ToBase64String(GetSHA256(password));

    /// <summary>
    /// The password matches the user's stored one (SHA-256, or SHA-1 for a stored value of another length).
    /// </summary>
    internal static bool IsPassword(PELTAVIAPlatformUserSignInItemEntity user, string password)
    {
        // 44 characters is the Base64 length of a 32-byte SHA-256 digest (ceil(32/3)*4 = 44),
        // while a 20-byte SHA-1 digest gives 28. The stored length therefore picks which hash the
        // typed password goes through before the exact comparison.
        string _originPwd = user.Password.Length == 44 ? HashPassword(password) : Convert.ToBase64String(GetSHA1(password));
        return string.Equals(_originPwd, user.Password);
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of the text, the same encoding GetSHA256 uses, so the two stored
    /// forms differ only in the algorithm.
    /// </summary>
    private static byte[] GetSHA1(string password)
    {
        using (var sha1 = SHA1.Create())
        {
            return sha1.ComputeHash(Encoding.UTF8.GetBytes(password));
        }
    }

    private static byte[] GetSHA256(string password)
    {
        using (var sha256 = SHA256.Create())
        {
            return sha256.ComputeHash(Encoding.UTF8.GetBytes(password));
        }
    }

    /// <summary>
    /// Set by the ChangeMobilePhone case and read by CheckMobilePhoneNumber; between those two
    /// calls they hold the sent code and the number it went to.
    /// </summary>
    private string PhoneVerificationCode { get; set; }
    private string PhoneNumber { get; set; }
    /// <summary>
    /// Repeats "0123456789" length times, orders those characters by random GUID keys and takes the
    /// first length of them. For a length of 6 the pool has 60 characters, six of each digit, so
    /// results with repeated digits or a leading zero, such as 011235, are possible.
    /// </summary>
    public static string gen_Digits(int length)
    {
        var str = new StringBuilder().Insert(0, "0123456789", length);
        return string.Join("", str.ToString().ToCharArray().OrderBy(o => Guid.NewGuid()).Take(length));
    }


    public ICommand NavigateCommand { get; set; }

    public void InvalidateCommand()
    {
    }

   

    /// <summary>
    /// Checks run in order and stop at the first failure: at least one ASCII letter of either case,
    /// then at least six characters, then at least one digit. For example, "abc12" fails on length,
    /// "abcdef" fails on the digit and "abc123" passes. Blank or whitespace-only input returns the
    /// letter message.
    /// </summary>
    internal static bool ValidatePassword(string password, out string ErrorMessage)
    {
        var input = password;
        ErrorMessage = string.Empty;

        if (string.IsNullOrWhiteSpace(input))
        {
            ErrorMessage = "암호는 적어도 영문자 하나를 포함해야 합니다.";
            return false;
        }

        var hasNumber = new Regex(@"[0-9]+");
        var hasUpperChar = new Regex(@"[A-Z]+");
        var hasMiniMaxChars = new Regex(@".{6,}");
        var hasLowerChar = new Regex(@"[a-z]+");
        var hasSymbols = new Regex(@"[!@#$%^&*()_+=\[{\]};:<>|./?,-]");

        if (!(hasLowerChar.IsMatch(input) || hasUpperChar.IsMatch(input)))
        {
            ErrorMessage = "암호는 적어도 영문자 하나를 포함해야 합니다.";
            return false;
        }
        else if (!hasMiniMaxChars.IsMatch(input))
        {
            ErrorMessage = "암호는 적어도 6자리이상이 필요합니다";
            return false;
        }
        else if (!hasNumber.IsMatch(input))
        {
            ErrorMessage = "암호는 적어도 하나이상의 숫자가 필요합니다.";
            return false;
        }

        ErrorMessage = "사용가능한 암호입니다.";
        return true;
    }
}
