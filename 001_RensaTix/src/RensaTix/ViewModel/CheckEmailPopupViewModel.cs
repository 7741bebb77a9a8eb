/*
 * View model for a popup that emails the user a six-digit code and checks what they type back.
 * NavigateCommand branches on a string parameter: "Opened" and "Retry" generate and send a fresh
 * code, "ConfirmEmail" compares the entry with it, "LaterConfirm" lets the user skip after a
 * prompt, and "ExitPage" closes. On success, skip or exit it sends a ViewActionMessage through
 * WeakReferenceMessenger, using this instance's hash code as the token. The expected code lives
 * only in a private field, and each send overwrites it.
 */
using CommunityToolkit.Mvvm.Input;
using DravaRen;
using DravaRen.Helpers;
using System.Net.Sockets;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.ViewModel;
public partial class CheckEmailPopupViewModel : ObservableObject
{
    /// <summary>
    /// Set only in the LaterConfirm branch, just before the Save message is sent, so a receiver can
    /// tell a skipped verification from a confirmed one.
    /// </summary>
    public bool SkipEmailVerification { get; set; }

    /// <summary>
    /// Both fields stay null when the parameterless constructor is used, and are copied as they are
    /// into the mail recipient entry.
    /// </summary>
    readonly string _useremail;
    readonly string _username;

    [ObservableProperty]
    bool isBusy = default;

    [ObservableProperty]
    public partial string VerificationCode { get; set; } = string.Empty;

    [ObservableProperty]
    public partial string VerificationErrorMsg { get; set; } = string.Empty;

    [ObservableProperty]
    public partial bool HasVerificationError { get; set; } = default;

    /// <summary>
    /// Empty until the first send, and ConfirmEmail rejects an empty expected code, so confirming
    /// before any code has been sent always fails.
    /// </summary>
    string _emailverificationcode = string.Empty;

    public CheckEmailPopupViewModel()
    {
        InitPage();
    }
    public CheckEmailPopupViewModel(string useremail, string username)
    {
        _useremail = useremail;
        _username = username;

        InitPage();
    }
    public ICommand NavigateCommand { get; set; } = default!;
    public ICommand ContentItemCommand { get; set; } = default!;

    void InitPage()
    {
        this.NavigateCommand = new Command<string>(async (param) =>
        {
            switch (param)
            {
                case "Opened":
                    {
                        IsBusy = true;
                        // IsBusy is already true during this one-second wait, so the busy state
                        // covers both the delay and the send.
                        await Task.Delay(1000);
                        await SendEmailVerificationCode();
                        IsBusy = false;
                        break;
                    }
                case "LaterConfirm":
                    {
                        if (!await Shell.Current.DisplayAlertAsync("확인", "이메일 인증을 나중에 확인하시겠습니까?. 이메일이 인증되지 않으면, 암호를 재설정할 수 없거나, 기타 서비스에 제한이 있을 수 있습니다.", "나중에 합니다.", "취소"))
                            break;
                        SkipEmailVerification = true;
                        HasVerificationError = false;
                        VerificationErrorMsg = string.Empty;
                        // The token is this instance's hash code as a string, so only a recipient
                        // registered with that same token receives Save or ExitPage.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }, null), this.GetHashCode().ToString()!);
                        break;
                    }
                case "Retry":
                    {
                        IsBusy = true;
                        HasVerificationError = false;
                        VerificationErrorMsg = string.Empty;
                        await Task.Delay(1000);
                        await SendEmailVerificationCode();
                        IsBusy = false;
                        break;
                    }
                case "ConfirmEmail":
                    {
                        // Ordinal string comparison with no trimming: an expected "012345" fails
                        // against an entry of "12345" or "012345 ".
                        if (string.IsNullOrEmpty(_emailverificationcode) || _emailverificationcode != VerificationCode)
                        {
                            HasVerificationError = true;
                            VerificationErrorMsg = "인증코드가 일치하지 않습니다. 다시 확인해주세요.";
                            // Returning here skips the trace line below, which every other branch
                            // reaches.
                            return;
                        }
                        else
                        {
                            await Shell.Current.DisplayAlertAsync("이메일 인증 성공", "이메일 인증이 완료되었습니다.", "확인");
                            HasVerificationError = false;
                            VerificationErrorMsg = string.Empty;
                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }, null), this.GetHashCode().ToString()!);
                            break;
                        }
                    }
                case "ExitPage": WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }, null), this.GetHashCode().ToString()!); break;
            }
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        }, (arg) => //조건은 항상 true
        {
            if (arg == "ExitSelviMex")
            {
                return true;
            }
            else
                return true;
        });
    }

    /// <summary>
    /// Each character is '0' plus a uniform value from 0 to 9 drawn with RandomNumberGenerator, so
    /// a draw of 7 gives '7'. Leading zeros are kept, as in "004512", and a length of zero or less
    /// throws.
    /// </summary>
    public string GenerateSecureDigits(int length)
    {
        if (length <= 0)
            throw new ArgumentOutOfRangeException(nameof(length));

        char[] chars = new char[length];
        for (int i = 0; i < length; i++)
        {
            chars[i] = (char)('0' + System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, 10));
        }
        return new string(chars);
    }

    async Task SendEmailVerificationCode()
    {
        // Overwriting the field makes any code emailed earlier stop matching, so after Retry only
        // the newest code is accepted.
        this._emailverificationcode = GenerateSecureDigits(6); // 6자리 숫자 인증코드 생성

        // Because the raw string uses $$, an expression needs double braces, so
        // {{_emailverificationcode}} is the only value inserted into the HTML.
        string _contentbody =
            $$"""
            <html><body>
            <div>
            <div style="text-align: center;width:100%;">
            <h3>예시챗 플랫폼의 이용자 가입을 위한 이메일 인증코드입니다.</h3>
            <div style="text-align: center;width:100%;">
            <div><img src="https://www.example-corp.example/images/applogo_sm.jpg" style="width:64px;height:64px;" alt="예시챗"><div></div>
            <p>이메일 6자리 인증코드는   <h1>{{_emailverificationcode}}</h1> 입니다. 가입창의 해당 입력란에 입력해주세요.</p>
            <br>
            </div>
            <div style="text-align: left;width:100%;">
            <hr>
            <p>
            <a href="https://www.example-corp.example">(주)예시회사 Example Co., Ltd</a>
            </p>
            <p>
            예시시 예시구 예시로 1 예시빌딩 100호
            </p>
            <p>Tel. 000-0000-0000  Contact e-mail: contact@example-corp.example</p></div></div></body></html>
            """;

        MailData _maildata = new()
        {
            senderAddress = "DoNotReply@example-corp.example",
            senderName = "예시챗",
            title = $"예시챗 플랫폼 이메일 인증",
            body = _contentbody,
            recipients = new(),
        };
        // The list holds one recipient, built from the constructor arguments and marked with type
        // "R".
        _maildata.recipients.Add(new()
        {
            address = this._useremail,
            name = this._username,
            type = "R"
        });

        // Awaited so that callers reset IsBusy only after the send call has completed.
        await SendEmailUsingNaverCloudService.SendMail(_maildata);
    }
}
