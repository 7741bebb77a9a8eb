/*
 * Holds the data for one card in the item list: its code, name, phone, address and selection flag.
 * It also exposes the three commands that the card template binds to. A tap shows a two-second
 * snackbar with the command parameter. A long press shows the same snackbar, then splits the
 * parameter on 'B' to decide between showing a message and running OnItemtaped. LoadedCommand
 * requests a session token each time a card loads, and ApplyQueryAttributes copies SquareMasterId
 * from Shell navigation into the item.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;

namespace RensaTix.ViewModel;

public partial class ObroLixViewModel : ObservableObject, IQueryAttributable
{
    readonly IAlertService alertService;

    //  공통 세그 ID
    public int SquareMasterId { get; set; }	/*	공개테이블명	*/

    //  정보검색 페이지 세그 ID
    public string ObjetSquareMasterId { get; set; }	/*	공개테이블명	*/

    // AXI코드 주소록 형식의 코드 정보
    public string ObroLixClassCode { get; set; }  /*	객체소속코드	*/
    public string ObroLixCode { get; set; } /*	객체코드	*/
    public string? ObroLixName { get; set; }    /*	객체명	*/
    public string ObroLixTelNo { get; set; }    /*	객체전화번호	*/
    public string ObroLixAddress { get; set; }  /*	객체주소	*/

    // ListView 에 Object 형식의 객체에 바인딩된 선택자 옵션
    public bool IsSelected { get; set; }

    public ICommand Command { get; set; }
    public ICommand LongPressCommand { get; }
    public ICommand LoadedCommand { get; }

    /// <summary>
    /// The commands are created once here, and the tap and long-press handlers both take the string
    /// parameter bound on the card. The alert service is kept in a read-only field.
    /// </summary>
    public ObroLixViewModel(IAlertService alertService)
    {
        Command = new Command<string>(OnChatItemTapped);
        LongPressCommand = new Command<string>(OnChatItemTappedLongPress);
        LoadedCommand = new Command(GetPhoenixSign);
        this.alertService = alertService;
    }

    // 공통 처리 함수 PhoenixSign 세션 서명 발행 키 요청 및 수신 처리
    private async void GetPhoenixSign()
    {
        await GetPhoenixSignTokenVercel();
    }

    /// <summary>
    /// This is async void because it serves as a command handler, so exceptions from Snackbar.Show
    /// are not returned to the caller. The snackbar has a transparent background, red text and no
    /// action button.
    /// </summary>
    private async void OnChatItemTapped(string param)
    {
        SnackbarOptions snackbarOptions = new()
        {
            BackgroundColor = Colors.Transparent,
            TextColor = Color.FromArgb("#FF0000"),
            ActionButtonTextColor = Color.FromArgb("#123CA5"),
            CornerRadius = new CornerRadius(16),
            Font = Microsoft.Maui.Font.SystemFontOfSize(14),
            ActionButtonFont = Microsoft.Maui.Font.SystemFontOfSize(14),
            CharacterSpacing = 0.5
        };

        string text = $"Selected Chat Item Text: {param}";
        var snackbar = Snackbar.Make(message: text, actionButtonText: string.Empty, duration: TimeSpan.FromSeconds(2), visualOptions: snackbarOptions);
        await snackbar.Show();
    }

    private async void OnChatItemTappedLongPress(string param)
    {
        SnackbarOptions snackbarOptions = new()
        {
            BackgroundColor = Colors.Transparent,
            TextColor = Color.FromArgb("#FF0000"),
            ActionButtonTextColor = Color.FromArgb("#123CA5"),
            CornerRadius = new CornerRadius(16),
            Font = Microsoft.Maui.Font.SystemFontOfSize(14),
            ActionButtonFont = Microsoft.Maui.Font.SystemFontOfSize(14),
            CharacterSpacing = 0.5
        };

        string text = $"Selected Chat Item Text: {param}";
        var snackbar = Snackbar.Make(message: text, actionButtonText: string.Empty, duration: TimeSpan.FromSeconds(2), visualOptions: snackbarOptions);
        await snackbar.Show();

        string squarefunccode = ""; // 큐알 이미지 아이디
        string squareitemcode = ""; // 큐알 이미지 코드

        string[] temp;

        // param must not be null, because Length is read first. For example, "12B34" has its first
        // 'B' at index 2, so the codes become "12" and "34", while "1B2B3" keeps only "1" and "2".
        // "B34" (with 'B' at index 0) and "" both fall through to the branches that use SPEED_RAND
        // as the item code.
        if (param.Length > 0)
        {
            if (param.IndexOf("B") > 0)
            {
                temp = param.Split('B');
                squarefunccode = temp[0];
                squareitemcode = temp[1];
            }
            else
            {
                squarefunccode = param;
                squareitemcode = OwnerId.SPEED_RAND;
            }
        }
        else
        {
            squarefunccode = param;
            squareitemcode = OwnerId.SPEED_RAND;
        }

        // Every input without a 'B' after its first character ends here. So OnItemtaped is reached
        // only for split codes whose second part is neither SPEED_RAND nor SCRUM_RAND.
        if (squareitemcode.Equals(OwnerId.SPEED_RAND))
        {
            MessageBox(squarefunccode);
            return;
        }

        //  일반 주제 → 처리 대상 아님
        if (squareitemcode.Equals(OwnerId.SCRUM_RAND))
        {
            MessageBox(squarefunccode);
            return;
        }

        if (squarefunccode.Length > 0)
        {
            OnItemtaped(null, squarefunccode);
        }
        else
        {
            var text2 = $"Not Defined Detect Command Code: {param}";
            var snackbar2 = Snackbar.Make(message: text2, actionButtonText: string.Empty, duration: TimeSpan.FromSeconds(2), visualOptions: snackbarOptions);
            await snackbar2.Show();
        }
    }

    // IQueryAttributable 인터페이스의 메서드를 구현
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // 전달된 매개변수에서 세그 ID를 가져옴
        if (query.TryGetValue("SquareMasterId", out object masterid))
        {
            // The stored value must be a boxed int, the way ObroLixViewAsync passes it; a string
            // value throws InvalidCastException. When the key is absent, SquareMasterId keeps its
            // previous value.
            this.SquareMasterId = (int)masterid;
        }
    }
}
