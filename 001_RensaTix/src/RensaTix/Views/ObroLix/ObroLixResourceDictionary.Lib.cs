/*
 * Builds the card shown for each ObroLixViewModel item and acts on taps on an item's image by
 * numeric command code. CreateObroLixCard assembles the card in code: a cover image under a header
 * badge, a body area and a shaded footer, each wired through touch behaviors to the item's
 * Command, plus LoadedCommand on load. OnImageEventSourceClicked parses the tap parameter and
 * records a Segue with the item's SquareMasterId. It then switches on the code to vibrate, open
 * popups, navigate with Shell, or dial, text or browse using the item's ObroLixCode. Several
 * branches read or write shared statics on App and OwnerId, so AppSetRandObroLixViewAsync changes
 * where later μSCRUM navigations go.
 */
using RensaTix.Models;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using RestSharp;
using System.Xml.Serialization;
using static RensaTix.Views.Authentication.PasswordChange;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Does nothing unless the sender is an Image whose BindingContext is an ObroLixViewModel.
    /// e.Parameter must be present and numeric: int.Parse throws FormatException for other text and
    /// OverflowException beyond the int range, and ToString on a null parameter throws. Because the
    /// handler is async void, such exceptions are not returned to the tap source.
    /// </summary>
    private async void OnImageEventSourceClicked(object? sender, TappedEventArgs e)
    {
        if (sender is not Image img) return;
        if (img.BindingContext is not ObroLixViewModel objetViewModel) return;

        int result = int.Parse(e.Parameter.ToString());

        // Code 0 stops before the Segue is posted. Every other code posts one, including codes
        // that end in the default alert.
        if (result == 0) return;

        // The Segue post is awaited, so the chosen branch runs only after it completes. If the
        // post throws, no branch runs.
        Segue segue = new(objetViewModel.SquareMasterId);
        await App.MemoAPIService.PostSeguesAsync(segue);

        switch (result)
        {
            //  PELTAVIA 코드 감지됨

            //  지정된 기간 동안 진동합니다.
            case 900001:
                // The five codes 900001 through 900005 all behave the same way: the VIBRATETIME
                // setting is parsed into Interval by member name or numeric text. Enum.Parse
                // throws on a null or unknown value, and an Interval that Vibrate does not handle
                // produces no vibration.
                Interval itvvalue1 = (Interval)Enum.Parse(typeof(Interval), VariableConfigDict.Instance.Get(Constants.VIBRATETIME, null));
                Vibrate(itvvalue1);
                break;
            case 900002:
                Interval itvvalue2 = (Interval)Enum.Parse(typeof(Interval), VariableConfigDict.Instance.Get(Constants.VIBRATETIME, null));
                Vibrate(itvvalue2);
                break;
            case 900003:
                Interval itvvalue3 = (Interval)Enum.Parse(typeof(Interval), VariableConfigDict.Instance.Get(Constants.VIBRATETIME, null));
                Vibrate(itvvalue3);
                break;
            case 900004:
                Interval itvvalue4 = (Interval)Enum.Parse(typeof(Interval), VariableConfigDict.Instance.Get(Constants.VIBRATETIME, null));
                Vibrate(itvvalue4);
                break;
            case 900005:
                Interval itvvalue5 = (Interval)Enum.Parse(typeof(Interval), VariableConfigDict.Instance.Get(Constants.VIBRATETIME, null));
                Vibrate(itvvalue5);
                break;

            //  비지니스 로직 명령어

            //  출결
            case 1000001:
                // The attendance codes vibrate for a fixed 2 seconds before the popup opens, so
                // the feedback comes at once. The await then lasts until the popup closes.
                TimeSpan timeSpan11 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan11);
                await AttendanceAsync();//  출근
                break;
            case 1000002:
                TimeSpan timeSpan12 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan12);
                await HomeLogoutAsync();//  퇴근
                break;
            case 1000003:
                TimeSpan timeSpan13 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan13);
                await SickOrVacaAsync();//  병가/휴가 신청
                break;

            //  지자체 공문서 서식 연동 리스트 조회 (menuid 10014900)
            case 1000900:
            case 1000901:
            case 1000902:
            case 1000903:
            case 1000904:
            case 1000905:
            case 1000906:
            case 1000907:
            case 1000908:
            case 1000909:
            case 1000910:
            case 1000911:
            case 1000912:
            case 1000913:
            case 1000914:
            case 1000915:
            case 1000916:
            case 1000917:
            case 1000918:
            case 1000919:
            case 1000920:
            case 1000921:
            case 1000922:
            case 1000923:
            case 1000924:
            case 1000925:
            case 1000926:
            case 1000927:
            case 1000928:
            case 1000929:
            case 1000930:
            case 1000931:
            case 1000932:
            case 1000933:
            case 1000934:
            case 1000935:
            case 1000936:
            case 1000937:
            case 1000938:
            case 1000939:
            case 1000940:
            case 1000941:
            case 1000942:
            case 1000943:
            case 1000944:
            case 1000945:
            case 1000946:
            case 1000947:
            case 1000948:
            case 1000949:
            case 1000950:
            case 1000951:
            case 1000952:
            case 1000953:
            case 1000954:
            case 1000955:
            case 1000956:
            case 1000957:
            case 1000958:
            case 1000959:
            case 1000960:
            case 1000961:
            case 1000962:
            case 1000963:
            case 1000964:
            case 1000965:
            case 1000966:
            case 1000967:
            case 1000968:
            case 1000969:
            case 1000970:
            case 1000971:
            case 1000972:
            case 1000973:
            case 1000974:
            case 1000975:
            case 1000976:
            case 1000977:
            case 1000978:
            case 1000979:
            case 1000980:
            case 1000981:
            case 1000982:
            case 1000983:
            case 1000984:
            case 1000985:
            case 1000986:
            case 1000987:
            case 1000988:
            case 1000989:
            case 1000990:
            case 1000991:
            case 1000992:
            case 1000993:
            case 1000994:
            case 1000995:
            case 1000996:
            case 1000997:
            case 1000998:
            case 1000999:
                // The parameter object goes through the navigation dictionary under "Data", so it
                // reaches the page as an object rather than as query-string text.
                Lgov300300Param? lgov300300Param = new Lgov300300Param(result, objetViewModel.ObroLixCode, "PELTAVIA Mobile");
                await Shell.Current.GoToAsync($"{nameof(Views.LGOV300300View)}", true, new Dictionary<string, object>
                {
                    ["Data"] = lgov300300Param
                });
                break;

            //  급식소 급식 원스톱 지원서비스 키오스크 접속 정보
            case 1001000:
                // Vibration comes first, then KioskAsync, which shows either the kiosk popup or a
                // message saying no kiosk data is registered.
                TimeSpan timeSpan14 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan14);
                await KioskAsync();//   급식소 급식 원스톱 지원서비스 키오스크 접속 정보 확인
                break;

            case 1001101:
                TimeSpan timeSpan15 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan15);
                // The sleep record is posted with all measurements set to zero, and the result
                // message is shown from the main thread.
                await SleepDataUpdateAsync();//    수면분석차트등록
                break;


            //  스크럼 카드
            case 2000100:
                // Codes 2000100 and 2000200 open ObroLixView with an int SquareMasterId parsed
                // from an OwnerId field, which matches the int cast in
                // ObroLixViewModel.ApplyQueryAttributes. int.Parse throws if the field does not
                // hold an integer that fits in an int.
                await Shell.Current.GoToAsync($"{nameof(Views.ObroLixView)}", true, new Dictionary<string, object>
                {
                    ["SquareMasterId"] = int.Parse(OwnerId.SCRUM_RAND_AF)
                });
                break;

            case 2000200:
                await Shell.Current.GoToAsync($"{nameof(Views.ObroLixView)}", true, new Dictionary<string, object>
                {
                    ["SquareMasterId"] = int.Parse(OwnerId.SCRUM_ALONE_AF)
                });
                break;

            // μSCRUM
            case 2000300:
                // In the μSCRUM branches the navigation or popup is awaited first and the
                // vibration follows, the reverse of the attendance branches. ProjectCodeScanPage
                // is opened here without parameters.
                await Shell.Current.GoToAsync($"{nameof(Views.ProjectCodeScanPage)}", true);
                TimeSpan timeSpan1 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan1);
                break;
            case 2000400:
                await MicroScrumNewObroLixViewAsync();
                TimeSpan timeSpan2 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan2);
                break;
            case 2000401:
                // The item's SquareMasterId is appended as query parameter Param1; for example, 15
                // gives ProjectTicketScanPage?Param1=15.
                await Shell.Current.GoToAsync($"{nameof(Views.ProjectTicketScanPage)}{"?Param1="}{objetViewModel.SquareMasterId}", true);
                TimeSpan timeSpan3 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan3);
                break;
            case 2000402:
                await BarCodeTicketObroLixViewAsync();
                TimeSpan timeSpan4 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan4);
                break;
            case 2000403:
                // AppSetRandObroLixViewAsync overwrites OwnerId.SCRUM_MICRO_NEW before it
                // navigates, which also changes the id used by codes 2000400 and 2000402 from then
                // on.
                await AppSetRandObroLixViewAsync();//영업관리
                TimeSpan timeSpan5 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan5);
                break;
            case 2000404:
                await PlusAcceptRandObroLixViewAsync();//수금관리
                TimeSpan timeSpan6 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan6);
                break;

            //  PELTAVIA Full QR 코드

            //  etc
            case 3001000:
                TimeSpan timeSpan21 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan21);
                // Codes 3001000 through 3001003 each use ObroLixCode as raw input: as search text,
                // a URL, a phone number or an SMS recipient.
                await FindTelAddress(objetViewModel.ObroLixCode);
                break;
            case 3001001:
                TimeSpan timeSpan22 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan22);
                // OpenUrl and MakeCall run synchronously and SendSms is async void, so these three
                // branches break without awaiting anything. Their errors are caught inside the
                // helpers and shown with MessageBox.
                OpenUrl(objetViewModel.ObroLixCode);
                break;
            case 3001002:
                TimeSpan timeSpan23 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan23);
                MakeCall(objetViewModel.ObroLixCode);
                break;
            case 3001003:
                TimeSpan timeSpan24 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan24);
                SendSms(objetViewModel.ObroLixCode);
                break;

            //  지자체 공문서 연동

            case 10014900:
            case 10014901:
            case 10014902:
            case 10014903:
            case 10014904:
            case 10014905:
            case 10014906:
            case 10014907:
            case 10014908:
            case 10014909:
            case 10014910:
            case 10014911:
            case 10014912:
            case 10014913:
            case 10014914:
            case 10014915:
            case 10014916:
            case 10014917:
            case 10014918:
            case 10014919:
            case 10014920:
            case 10014921:
            case 10014922:
            case 10014923:
            case 10014924:
            case 10014925:
            case 10014926:
            case 10014927:
            case 10014928:
            case 10014929:
            case 10014930:
            case 10014931:
            case 10014932:
            case 10014933:
            case 10014934:
            case 10014935:
            case 10014936:
            case 10014937:
            case 10014938:
            case 10014939:
            case 10014940:
            case 10014941:
            case 10014942:
            case 10014943:
            case 10014944:
            case 10014945:
            case 10014946:
            case 10014947:
            case 10014948:
            case 10014949:
            case 10014950:
            case 10014951:
            case 10014952:
            case 10014953:
            case 10014954:
            case 10014955:
            case 10014956:
            case 10014957:
            case 10014958:
            case 10014959:
            case 10014960:
            case 10014961:
            case 10014962:
            case 10014963:
            case 10014964:
            case 10014965:
            case 10014966:
            case 10014967:
            case 10014968:
            case 10014969:
            case 10014970:
            case 10014971:
            case 10014972:
            case 10014973:
            case 10014974:
            case 10014975:
            case 10014976:
            case 10014977:
            case 10014978:
            case 10014979:
            case 10014980:
            case 10014981:
            case 10014982:
            case 10014983:
            case 10014984:
            case 10014985:
            case 10014986:
            case 10014987:
            case 10014988:
            case 10014989:
            case 10014990:
            case 10014991:
            case 10014992:
            case 10014993:
            case 10014994:
            case 10014995:
            case 10014996:
            case 10014997:
            case 10014998:
            case 10014999:
                Lgov300300ByNationInitParam lgov300300ByNationInitParam = new()
                {
                    Docform = objetViewModel.ObroLixCode,
                    Menuid = result.ToString()
                };
                // Unlike the 1000900 range, this branch passes four entries through the navigation
                // dictionary, including the fixed OwnerId.LGOV300300_CONST and the init parameters
                // built above.
                await Shell.Current.GoToAsync($"{nameof(Views.LGOV300300View)}", true, new Dictionary<string, object>
                {
                    ["SquareMasterId"] = objetViewModel.SquareMasterId,
                    ["OwnerId"] = OwnerId.LGOV300300_CONST,
                    ["InputCode"] = objetViewModel.ObroLixCode,//  문서서식코드
                    ["Params"] = lgov300300ByNationInitParam
                });
                break;

            case 19000100:
                // No parameters and no animation flag are passed with this navigation.
                await Shell.Current.GoToAsync($"{nameof(Views.ObroLixView)}");
                TimeSpan timeSpan31 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan31);
                break;
            case 19000200:
                await RandObroLixViewAsync();//  일반 주제
                TimeSpan timeSpan32 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan32);
                break;
            case 19000300:
                // This passes the object name, not the code, and ObroLixName is nullable, so a
                // null name yields an empty textUrl value.
                await WebPageOpenAsync(objetViewModel.ObroLixName);//  도메인 URL 웹사이트 열기
                TimeSpan timeSpanx = TimeSpan.FromSeconds(2);
                Vibrate(timeSpanx);
                break;
            case 20000000:
                // ObroLixCode is handed to MapPageOpenAsync as the address to search for.
                await MapPageOpenAsync(objetViewModel.ObroLixCode);//  주소 검색창 열기
                TimeSpan timeSpany = TimeSpan.FromSeconds(2);
                Vibrate(timeSpany);
                break;
            case 21000000:
                // The code is escaped before it is inserted into the query string, so characters
                // such as '&' or '?' in it stay part of Param1.
                await Shell.Current.GoToAsync($"{nameof(Views.SearchPage)}{"?Param1="}{Uri.EscapeDataString(objetViewModel.ObroLixCode ?? string.Empty)}", true);
                break;
            case 22000000:
                // Codes 22000000 and 23000000 only navigate to a fixed page and then vibrate for 2
                // seconds.
                await Shell.Current.GoToAsync($"{nameof(Views.HomeTaxesView)}", true);
                TimeSpan timeSpan33 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan33);
                break;
            case 23000000:
                await Shell.Current.GoToAsync($"{nameof(Views.TaxCardView)}", true);
                TimeSpan timeSpan34 = TimeSpan.FromSeconds(2);
                Vibrate(timeSpan34);
                break;

            default:
                // Unknown codes show an alert listing the item code and the number, for example
                // "A12 | 42". A null ObroLixCode gives " | 42", because string concatenation
                // treats null as empty.
                await App.Current.MainPage.DisplayAlert("OnImageClicked Null", objetViewModel.ObroLixCode + " | " + result, "OK");
                break;
        }
    }

    // interval법 진동을 발생합니다.
    public void Vibrate(Interval itvValue)
    {
        //Repeating by interval
        switch (itvValue)
        {
            // 0.5 second
            case Interval.Sec05:
                // Each Interval member maps to a fixed duration: Sec05 to 500 ms, Sec1 to 1000 ms,
                // Sec15 to 1500 ms and Sec2 to 2000 ms. Any other value falls through the switch
                // with no vibration.
                TimeSpan timeSpan1 = TimeSpan.FromMilliseconds(500);
                Vibration.Default.Vibrate(timeSpan1);
                break;

            // 1 second
            case Interval.Sec1:
                TimeSpan timeSpan2 = TimeSpan.FromMilliseconds(1000);
                Vibration.Default.Vibrate(timeSpan2);
                break;

            // 1.5 second
            case Interval.Sec15:
                TimeSpan timeSpan3 = TimeSpan.FromMilliseconds(1500);
                Vibration.Default.Vibrate(timeSpan3);
                break;

            // 2 second
            case Interval.Sec2:
                TimeSpan timeSpan4 = TimeSpan.FromMilliseconds(2000);
                Vibration.Default.Vibrate(timeSpan4);
                break;
        }
    }

    // 출근
    public async Task AttendanceAsync()
    {
        // The tenant and user ids come from the App statics at the moment of the tap.
        // AttendanceAsync, HomeLogoutAsync and SickOrVacaAsync differ only in the parameter type
        // they pass to AttendancePopup.
        CheckInParamData checkInParamData = new()
        {
            tenant_id = App.TenantID,
            USER_ID = App.UserID,
        };

        // The popup is sized to 80% of the device width and 90% of its height; for example, 400 ×
        // 800 gives 320 × 720. The await returns when the popup closes.
        AttendancePopup popup = new(checkInParamData)
        {
            Size = new Size(0.8 * App.DeviceWidth, 0.9 * App.DeviceHeight)
        };

        await App.Current.MainPage.ShowPopupAsync(popup);
    }

    // 퇴근
    public async Task HomeLogoutAsync()
    {
        // The check-out data carries the same tenant and user ids as check-in, and it opens the
        // same popup type at the same size.
        CheckOutParamData checkOutParamData = new()
        {
            tenant_id = App.TenantID,
            USER_ID = App.UserID,
        };

        AttendancePopup popup = new(checkOutParamData)
        {
            Size = new Size(0.8 * App.DeviceWidth, 0.9 * App.DeviceHeight)
        };

        await App.Current.MainPage.ShowPopupAsync(popup);
    }

    //병가/휴가
    public async Task SickOrVacaAsync()
    {
        // The sick or vacation request also uses AttendancePopup, with the same size rule as
        // check-in and check-out.
        CheckSickVacationParamData checkSickVacationParamData = new()
        {
            tenant_id = App.TenantID,
            USER_ID = App.UserID,
        };
        AttendancePopup popup = new(checkSickVacationParamData)
        {
            Size = new Size(0.8 * App.DeviceWidth, 0.9 * App.DeviceHeight)
        };
        await App.Current.MainPage.ShowPopupAsync(popup);
    }

    // 급식소 급식 원스톱 지원서비스 키오스크 접속 정보 확인
    public async Task KioskAsync()
    {
        //  기관 코드를 받아서 조회후 확인
        //  응대자 성명 및 연락처가 표시된다.

        List<KioskParamResModel> kioskParamResModels = await App.MemoAPIService.GetKioskInfoAsync(App.TenantID, App.UserID, ObroLixResourceDictionary.OrganizationCode);

        // A null or empty result shows the not-registered message instead of an empty popup.
        // OrganizationCode is a static of this class, so every card queries with the same value.
        if (kioskParamResModels is not null && kioskParamResModels.Count > 0)
        {
            // Tapping outside does not close this popup; it can only be closed from the popup
            // itself or by code.
            KioskPopup popup = new(kioskParamResModels)
            {
                CanBeDismissedByTappingOutsideOfPopup = false
            };

            var result = await Shell.Current.ShowPopupAsync(popup);
        }
        else
        {
            MessageBox("키오스크 정보가 등록되지 않았습니다.");
        }
    }

    // 수면분석데이터 입력
    public async Task SleepDataUpdateAsync()
    {
        //SleepData	    타입:NUMBER    설명:수면시간
        //REMSleepData	타입:NUMBER    설명:REM수면시간
        //DeepData	    타입:NUMBER    설명:깊은수면시간
        //LightData	    타입:NUMBER    설명:얕은수면시간
        //StepData	    타입:NUMBER    설명:걸음수
        //SpoData       타입:NUMBER    설명:산소포화도
        //HeartBeats	타입:NUMBER    설명:심박수
        //PulseRate	    타입:NUMBER    설명:맥박
        //CALData	    타입:VARCHAR2    설명:소모칼로리
        //BpData	    타입:NUMBER    설명:혈압

        var param = new
        {
            tenant_id = App.TenantID,
            USER_NO = App.UserNo,
            USER_ID = App.UserID,
            SleepData = 0,
            REMSleepData = 0,
            DeepData = 0,
            LightData = 0,
            StepData = 0,
            SpoData = 0,
            HeartBeats = 0,
            PulseRate = 0,
            CALData = 0,
            BpData = 0
        };

        // Every measurement is sent as 0, together with the tenant, user number and user id.
        // System.Text.Json keeps the property names as written, for example tenant_id and USER_NO.
        var json = System.Text.Json.JsonSerializer.Serialize(param);

        // A result above 0 counts as success; 0 or less shows the connection error message.
        var result = await App.InsertSleepMobileAsync(json);

        if (result > 0)
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Both messages are posted to the main thread because code after the await may
                // resume on another thread, and UI work must run on the main thread.
                MessageBox("스마트뷰티 보건관리 수면분석데이터 입력이 완료되었습니다.");
            });
        else
            MainThread.BeginInvokeOnMainThread(() =>
            {
                MessageBox("스마트뷰티 보건관리 수면분석데이터 서버 인터넷 연결이 오류입니다.");
            });
    }

    //  스크럼 일반 주제
    public async Task RandObroLixViewAsync()
    {
        // SCRUM_RAND is passed as a query string value, unlike ObroLixViewAsync, which passes an
        // int through the navigation dictionary.
        await Shell.Current.GoToAsync($"{nameof(Views.ObroLixView)}{"?squareMasterId="}{OwnerId.SCRUM_RAND}");
    }

    //  스크럼 일반 주제
    public async Task ObroLixViewAsync(string squareMasterId)
    {
        // squareMasterId must parse as an int: "12" becomes 12, other text throws FormatException
        // and larger numbers throw OverflowException. The int value matches the cast in
        // ApplyQueryAttributes.
        await Shell.Current.GoToAsync($"{nameof(Views.ObroLixView)}", true, new Dictionary<string, object>
        {
            ["SquareMasterId"] = int.Parse(squareMasterId)
        });
    }

    //  μSCRUM 주제 → 슈퍼앱
    public async Task MicroScrumNewObroLixViewAsync()
    {
        // SCRUM_MICRO_NEW is a writable static, so this route uses whatever value it holds at call
        // time, including one set by AppSetRandObroLixViewAsync.
        await Shell.Current.GoToAsync($"{nameof(Views.ObroLixView)}{"?squareMasterId="}{OwnerId.SCRUM_MICRO_NEW}");
    }

    //  μSCRUM 바코드 입력
    public async Task BarCodeTicketObroLixViewAsync()
    {
        // 바코드 또는 QR코드를 눌렀을때 티겟스캔 발행 포트를 호출하는 루틴
        await Shell.Current.GoToAsync($"{nameof(Views.ProjectTicketScanPage)}{"?Param1="}{OwnerId.SCRUM_MICRO_NEW}");
    }

    //  μSCRUM 영업관리
    public async Task AppSetRandObroLixViewAsync()
    {
        // Writes the app id and client id preferences and replaces OwnerId.SCRUM_MICRO_NEW. The
        // new value stays in effect for later calls to MicroScrumNewObroLixViewAsync and
        // BarCodeTicketObroLixViewAsync.
        Preferences.Set(Constants.KEY_APPID, "YOUR_APP_ID");
        OwnerId.SCRUM_MICRO_NEW = "829304713082146821";
        Preferences.Set(Constants.KEY_CLIENTID, "YOUR_CLIENT_ID");
        // The id written just above does not fit in an int, so it goes as a query string value,
        // as MicroScrumNewObroLixViewAsync passes it.
        await MicroScrumNewObroLixViewAsync();
    }

    //  μSCRUM 수금관리 수신동의
    public async Task PlusAcceptRandObroLixViewAsync()
    {
        // Navigates by route name alone, with no parameters and no animation flag.
        await Shell.Current.GoToAsync($"{nameof(PlusPolicyPage)}");
    }

    //  Phone Navigation, Phone, SMS 등 AXI코드 응용을 위해서는 PELTAVIAObject 모델 중간 처리 필요한 모바일 표준API
    private void OpenUrl(string url)
    {
        try
        {
            // The catch covers Uri parsing: a relative string such as "example" throws
            // UriFormatException and null throws ArgumentNullException, and both are shown with
            // their message. The task from OpenAsync is not awaited, so the method returns as soon
            // as the launch starts.
            Uri uri = new Uri(url);
            Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception ex)
        {
            MessageBox($"지원되지 않는 URL({url}) 형식입니다." + "\n" + "\n" + ex.Message);
        }
    }

    //성명(이름, 전화번호, 소재지) → 전화번호, 소재지 검색
    private async Task FindTelAddress(string findtext)
    {
        // The same text fills both constructor arguments of the popup, which is sized like the
        // attendance popups at 80% by 90% of the device.
        FindTelAddressPopup popup = new(findtext, findtext)
        {
            Size = new Size(0.8 * App.DeviceWidth, 0.9 * App.DeviceHeight)
        };

        await Shell.Current.ShowPopupAsync(popup);
    }

    private async Task GetUnifedWebSiteAddress(string findtext)  //  도메인 URL 웹사이트 열기
    {
        // Domain entries are fetched under OwnerId.SPEED_RAND, and the first one whose TEXT
        // contains findtext is used. String.Contains compares ordinally and case-sensitively, a
        // null TEXT is skipped by the ?. check, and when nothing matches, url stays empty.
        List<DomainURLModel>? domainURLModels = await App.MemoAPIService.GetDomainURLAsync(OwnerId.SPEED_RAND);

        if (domainURLModels != null && domainURLModels.Count > 0)
        {
            string url = "";

            foreach (DomainURLModel urlModel in domainURLModels)
            {
                if (urlModel.TEXT?.Contains(findtext) == true)
                {
                    url = urlModel.TEXT;
                    break;
                }
            }
            // Trim removes any whitespace stored around the entry before it is opened in an
            // external browser.
            await Browser.OpenAsync(url.Trim(), BrowserLaunchMode.External);
        }
    }

    public async Task WebPageOpenAsync(string findtext)
    {
        // Escaping keeps characters such as '&' or '#' inside the single textUrl parameter.
        await Shell.Current.GoToAsync($"{nameof(Views.WebPage)}{"?textUrl="}{Uri.EscapeDataString(findtext ?? string.Empty)}");
    }


    //전화 걸기
    private void MakeCall(string number)
    {
        // When the dialer is not supported, nothing happens and no message is shown. The catches
        // give separate messages for a null or blank number, an unsupported device and any other
        // error.
        try
        {
            // The number is passed to the dialer once, as it was scanned.
            if (PhoneDialer.Default.IsSupported)
                PhoneDialer.Default.Open(number);
        }
        catch (ArgumentNullException anEx)
        {
            // Number was null or white space
            MessageBox($"Unable to dial, number was null: {anEx.Message}.");
        }
        catch (FeatureNotSupportedException ex)
        {
            // Phone Dialer is not supported on this device.
            MessageBox($"Unable to dial, phone dialer is not supported at this device.");
        }
        catch (Exception ex)
        {
            // Other error has occurred.
            MessageBox($"Unable to dial, phone dialer is not supported. Exception: {ex.Message}");
        }
    }

    //문자 쓰기
    private async void SendSms(string message)
    {
        // The default phone application may appear after a short delay. To hide latency, you may consider
        // informing user about default application launch.
        bool isComposeSupported = Microsoft.Maui.ApplicationModel.Communication.Sms.Default.IsComposeSupported;
        // The body is the product name, a CRLF, then the version and build joined by a comma, for
        // example "1.2.3,45". The scanned code is used only as the single recipient.
        string messageText = App.ProductName + "\r\n" + $"{AppInfo.Current.VersionString + "," + AppInfo.Current.BuildString}";

        try
        {
            // If composing is not supported, the method ends without any message.
            if (isComposeSupported)
            {
                await Microsoft.Maui.ApplicationModel.Communication.Sms.Default.ComposeAsync(new SmsMessage(messageText, new[] { message }));
            }
        }
        catch (ArgumentNullException anEx)
        {
            // Message was null
            MessageBox($"Unable to send sms, message was null -: {anEx.Message}");
        }
        catch (FeatureNotSupportedException ex)
        {
            // Sms is not supported on this device.
            MessageBox($"Unable to send sms, sms is not supported on this device.");
        }
        catch (Exception ex)
        {
            // Other error has occurred.
            MessageBox($"Unable to send sms. Exception: {ex.Message}");
        }

    }

    // 오브젯 카드 템플릿 : 커버 이미지, 코드 배지, 오브젯명, 제목/설명/날짜, 소유자 및 기능 아이콘
    public DataTemplate ObroLixCardTemplate => new(CreateObroLixCard);

    /// <summary>
    /// Looks in this dictionary first, then in the application's resources, and returns null when
    /// neither has the key. Callers cast the result with as, so a missing converter leaves a
    /// binding without conversion and a missing color leaves the default background.
    /// </summary>
    private object? GetStaticResource(string key)
    {
        if (TryGetValue(key, out var value))
            return value;

        if (Application.Current is not null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        return null;
    }

    /// <summary>
    /// Called by the DataTemplate once per card, and each call builds a fresh tree whose root,
    /// containerGrid, receives the item as its BindingContext. Behaviors do not inherit
    /// BindingContext from the element they are attached to, so each behavior below binds its
    /// BindingContext to the container's before its command bindings can resolve.
    /// </summary>
    private object CreateObroLixCard()
    {
        Grid containerGrid = new()
        {
            StyleId = "containerGrid",
            Padding = new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start
        };

        EventToCommandBehavior loadedBehavior = new()
        {
            EventName = "Loaded"
        };
        loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        // Loaded on each card fires the item's LoadedCommand, so every card that loads runs its
        // own token request.
        loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "LoadedCommand");
        containerGrid.Behaviors.Add(loadedBehavior);

        Border cardBorder = new()
        {
            Margin = new Thickness(1),
            Padding = new Thickness(0),
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = new SolidColorBrush(Color.FromArgb("#E0E0E0")),
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) }
        };

        // The rows are a 44-unit header, a star body and an auto footer. The cover spans all
        // three, and because later children draw on top, the header, body and footer overlay the
        // image.
        Grid cardGrid = new()
        {
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.Fill,
            RowDefinitions = { new RowDefinition(new GridLength(44)), new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto) },
            VerticalOptions = LayoutOptions.Fill
        };

        //  커버 이미지
        Grid coverGrid = new();
        Grid.SetRow(coverGrid, 0);
        Grid.SetRowSpan(coverGrid, 3);

        Image coverImageControl = new()
        {
            StyleId = "coverImageControl",
            Aspect = Aspect.AspectFill,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            IsOpaque = true
        };
        coverImageControl.SetBinding(Image.SourceProperty, "CoverImage");
        RensaTix.Controls.AspectRatioBehavior aspectRatioBehavior = new();
        aspectRatioBehavior.SetValue(RensaTix.Controls.AspectRatioBehavior.RatioProperty, 0.7);
        coverImageControl.Behaviors.Add(aspectRatioBehavior);
        coverGrid.Children.Add(coverImageControl);
        cardGrid.Children.Add(coverGrid);

        //  PELTAVIA 코드 배지
        Grid headerGrid = new()
        {
            Margin = new Thickness(4, 4, 4, 8),
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }
        };

        Border codeBorder = new()
        {
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Start,
            Stroke = Brush.WhiteSmoke,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
        };
        Grid.SetRow(codeBorder, 0);

        // The code badge has no press animation (duration 0) and reacts only to taps: no
        // long-press command is bound, so the 1000 ms long press does nothing here.
        TouchBehavior codeTouchBehavior = new()
        {
            DefaultAnimationDuration = 0,
            DefaultAnimationEasing = Easing.CubicInOut,
            LongPressDuration = 1000,
            PressedOpacity = 1,
            PressedScale = 0.98,
            ShouldMakeChildrenInputTransparent = false
        };
        codeTouchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        codeTouchBehavior.SetBinding(TouchBehavior.CommandProperty, "Command");
        // Tapping the code badge sends ObroLixCodeMneuCommandParam, while the body and footer
        // send CommandParam.
        codeTouchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, "ObroLixCodeMneuCommandParam");
        codeBorder.Behaviors.Add(codeTouchBehavior);

        Grid obroLixCodeGrid = new()
        {
            StyleId = "obrolixcode",
            Padding = new Thickness(12, 0, 12, 0),
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto) },
            ColumnSpacing = 0,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        // Column 0 holds this icon and also the hidden class-code border, which has no column set.
        // Column 1 holds the code value.
        obroLixCodeGrid.Children.Add(new Image
        {
            HeightRequest = 16,
            Source = ImageSource.FromFile("numbers_c_96.png"),
            WidthRequest = 16
        });

        Label classCodeLabel = new()
        {
            Margin = new Thickness(4, 8, 4, 8),
            FontAttributes = FontAttributes.Bold,
            FontFamily = "digital7",
            FontSize = 12,
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        classCodeLabel.SetBinding(Label.TextProperty, "ObroLixClassCode");

        // The class-code border starts hidden, and nothing in the card binds its visibility.
        Border classCodeBorder = new()
        {
            BackgroundColor = Colors.Transparent,
            IsVisible = false,
            Stroke = Brush.Transparent,
            StrokeThickness = 1,
            WidthRequest = 24,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
            Content = classCodeLabel
        };
        obroLixCodeGrid.Children.Add(classCodeBorder);

        Label codeLabel = new()
        {
            Margin = new Thickness(8, 4, 8, 4),
            FontAttributes = FontAttributes.Bold,
            FontFamily = "digital7",
            FontSize = 20,
            HorizontalOptions = LayoutOptions.Start,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center
        };
        // The code text passes through the obrolixcodevalueconverter resource when it exists;
        // otherwise the raw ObroLixCode is shown.
        codeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixCode", converter: GetStaticResource("obrolixcodevalueconverter") as IValueConverter));

        Border codeValueBorder = new()
        {
            BackgroundColor = Colors.Transparent,
            Stroke = Brush.Transparent,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
            Content = codeLabel
        };
        Grid.SetColumn(codeValueBorder, 1);
        obroLixCodeGrid.Children.Add(codeValueBorder);

        codeBorder.Content = obroLixCodeGrid;
        headerGrid.Children.Add(codeBorder);

        //  선택 표시
        Border selectedBorder = new()
        {
            BackgroundColor = GetStaticResource("SecondaryColor") as Color,
            HorizontalOptions = LayoutOptions.Center,
            Stroke = Brush.LightGray,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = new Image
            {
                WidthRequest = 16,
                HeightRequest = 16,
                Source = ImageSource.FromFile("check_g_96.png"),
                Margin = new Thickness(6)
            }
        };
        // Sits in column 1 of the header, to the right of the code badge, and shows the check mark
        // only while IsSelected is true.
        Grid.SetColumn(selectedBorder, 1);
        selectedBorder.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
        headerGrid.Children.Add(selectedBorder);

        cardGrid.Children.Add(headerGrid);

        //  본문 영역
        Grid bodyGrid = new()
        {
            Margin = new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(bodyGrid, 1);

        // Taps on the body send CommandParam to Command with a 250 ms press animation; no
        // long-press command is bound here.
        TouchBehavior bodyTouchBehavior = new()
        {
            DefaultAnimationDuration = 250,
            DefaultAnimationEasing = Easing.CubicInOut,
            LongPressDuration = 1000,
            PressedOpacity = 1,
            PressedScale = 0.98,
            ShouldMakeChildrenInputTransparent = false
        };
        bodyTouchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        bodyTouchBehavior.SetBinding(TouchBehavior.CommandProperty, "Command");
        bodyTouchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, "CommandParam");
        bodyGrid.Behaviors.Add(bodyTouchBehavior);

        Grid nameGrid = new()
        {
            Margin = new Thickness(0, 8, 0, 0),
            RowDefinitions = { new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(32)) },
            RowSpacing = 0
        };

        Span nameSpan = new()
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 12,
            TextColor = Colors.White
        };
        // ObjetNameText is bound here and again in the footer. This copy sits in a border that
        // starts hidden, so the footer pill is the one that appears.
        nameSpan.SetBinding(Span.TextProperty, "ObjetNameText");

        Label nameLabel = new()
        {
            LineBreakMode = LineBreakMode.NoWrap,
            VerticalOptions = LayoutOptions.Center,
            FormattedText = new FormattedString { Spans = { nameSpan } }
        };
        Grid.SetColumn(nameLabel, 1);

        Grid nameLabelGrid = new()
        {
            Margin = new Thickness(12, 4, 12, 4),
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
            ColumnSpacing = 4
        };
        nameLabelGrid.Children.Add(new Image
        {
            HeightRequest = 16,
            Source = ImageSource.FromFile("objetlabel_96.png"),
            WidthRequest = 16
        });
        nameLabelGrid.Children.Add(nameLabel);

        Border nameBorder = new()
        {
            IsVisible = false,
            BackgroundColor = GetStaticResource("SecondaryColor") as Color,
            HorizontalOptions = LayoutOptions.Center,
            Stroke = Brush.LightGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = nameLabelGrid
        };
        Grid.SetRow(nameBorder, 1);
        nameGrid.Children.Add(nameBorder);
        bodyGrid.Children.Add(nameGrid);

        Image badgeImage = new();
        badgeImage.SetBinding(Image.SourceProperty, "ObroLixBadgeIcon");

        Border badgeBorder = new()
        {
            Margin = new Thickness(4),
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Start,
            Stroke = Brush.White,
            StrokeThickness = 0,
            Padding = new Thickness(0),
            VerticalOptions = LayoutOptions.Start,
            WidthRequest = 64,
            HeightRequest = 64,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = badgeImage
        };
        // The badge is hidden when ObroLixBadgeIcon is null or empty, so no black circle appears
        // without an icon.
        badgeBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("ObroLixBadgeIcon", converter: GetStaticResource("IsNotNullOrEmptyConverter") as IValueConverter));
        bodyGrid.Children.Add(badgeBorder);

        cardGrid.Children.Add(bodyGrid);

        //  하단 정보 영역
        Grid footerGrid = new()
        {
            Margin = new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(), new RowDefinition(GridLength.Auto) }
        };
        Grid.SetRow(footerGrid, 2);

        TouchBehavior footerTouchBehavior = new()
        {
            DefaultAnimationDuration = 250,
            DefaultAnimationEasing = Easing.CubicInOut,
            LongPressDuration = 1000,
            PressedOpacity = 1,
            PressedScale = 0.98,
            ShouldMakeChildrenInputTransparent = false
        };
        footerTouchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        // These bindings are OneTime: their values are read when the behavior receives its binding
        // context, not on later property changes of the item.
        footerTouchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command", BindingMode.OneTime));
        footerTouchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam", BindingMode.OneTime));
        // A long press also goes to Command, the tap handler, but with LongPressCommandParam
        // instead of CommandParam. The item's LongPressCommand is not bound anywhere in the card.
        footerTouchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command", BindingMode.OneTime));
        footerTouchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam", BindingMode.OneTime));
        footerGrid.Behaviors.Add(footerTouchBehavior);

        // A vertical gradient from fully transparent at the top (offset 0) to nearly opaque black
        // at the bottom (offset 1), darkening the cover under the white footer text.
        Grid shadeGrid = new()
        {
            Background = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(0, 1),
                GradientStops =
                {
                    new GradientStop(Color.FromArgb("#F0000000"), 1f),
                    new GradientStop(Color.FromArgb("#A0000000"), 0.5f),
                    new GradientStop(Color.FromArgb("#40000000"), 0.25f),
                    new GradientStop(Color.FromArgb("#00000000"), 0f)
                }
            }
        };
        // Because it spans all three footer rows and is added first, the shade sits behind every
        // other footer child.
        Grid.SetRowSpan(shadeGrid, 3);
        footerGrid.Children.Add(shadeGrid);

        Span objetNameSpan = new()
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 14,
            TextColor = Colors.White
        };
        objetNameSpan.SetBinding(Span.TextProperty, "ObjetNameText");

        Label objetNameLabel = new()
        {
            LineBreakMode = LineBreakMode.NoWrap,
            VerticalOptions = LayoutOptions.Center,
            FormattedText = new FormattedString { Spans = { objetNameSpan } }
        };
        Grid.SetColumn(objetNameLabel, 1);

        Grid objetNameGrid = new()
        {
            Margin = new Thickness(12, 8, 12, 8),
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
            ColumnSpacing = 4
        };
        objetNameGrid.Children.Add(new Image
        {
            HeightRequest = 16,
            Source = ImageSource.FromFile("objetlabel_96.png"),
            WidthRequest = 16
        });
        objetNameGrid.Children.Add(objetNameLabel);

        Border objetNameBorder = new()
        {
            Margin = new Thickness(12, 4, 0, 0),
            BackgroundColor = GetStaticResource("SecondaryColor") as Color,
            HorizontalOptions = LayoutOptions.Start,
            Stroke = Brush.LightGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = objetNameGrid
        };
        Grid.SetRow(objetNameBorder, 0);
        // The name pill is hidden while ObjetNameText is null or empty, using the
        // IsNotNullOrEmptyConverter resource.
        objetNameBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("ObjetNameText", converter: GetStaticResource("IsNotNullOrEmptyConverter") as IValueConverter));
        footerGrid.Children.Add(objetNameBorder);

        //  제목, 날짜, 설명
        Grid textGrid = new()
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }
        };
        // Row 1 of the footer has no size given, so it takes star height between the name pill and
        // the owner row.
        Grid.SetRow(textGrid, 1);

        Grid infoGrid = new()
        {
            Margin = new Thickness(12, 4, 12, 0),
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
            RowSpacing = 4
        };
        Grid.SetRow(infoGrid, 0);

        Span titleSpan = new()
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            TextColor = Colors.White
        };
        titleSpan.SetBinding(Span.TextProperty, "TitleText");

        Label titleLabel = new()
        {
            LineBreakMode = LineBreakMode.TailTruncation,
            MaxLines = 1,
            TextColor = Colors.White,
            FormattedText = new FormattedString { Spans = { titleSpan } }
        };
        Grid.SetRow(titleLabel, 1);

        Grid titleGrid = new();
        titleGrid.Children.Add(titleLabel);
        // titleGrid has no row set, so it occupies row 0 of infoGrid; the date and description
        // take rows 2 and 3, leaving row 1 empty.
        infoGrid.Children.Add(titleGrid);

        Span descriptionSpan = new()
        {
            FontSize = 12,
            TextColor = Colors.White,
            FontFamily = "PretendardLight"
        };
        descriptionSpan.SetBinding(Span.TextProperty, "DescriptionText");

        // The description is cut to two lines with an ellipsis, while the title keeps a single
        // line.
        Label descriptionLabel = new()
        {
            LineBreakMode = LineBreakMode.TailTruncation,
            MaxLines = 2,
            TextColor = Colors.White,
            FormattedText = new FormattedString { Spans = { descriptionSpan } }
        };
        Grid.SetRow(descriptionLabel, 3);
        infoGrid.Children.Add(descriptionLabel);

        Span dateSpan = new()
        {
            FontAttributes = FontAttributes.None,
            FontSize = 9,
            TextColor = Colors.WhiteSmoke,
            FontFamily = "PretendardLight"
        };
        dateSpan.SetBinding(Span.TextProperty, "Date");

        // The date wraps at any character instead of being truncated.
        Label dateLabel = new()
        {
            HorizontalOptions = LayoutOptions.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            FormattedText = new FormattedString { Spans = { dateSpan } }
        };

        Grid dateGrid = new()
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }
        };
        Grid.SetRow(dateGrid, 2);
        dateGrid.Children.Add(dateLabel);
        infoGrid.Children.Add(dateGrid);

        textGrid.Children.Add(infoGrid);
        footerGrid.Children.Add(textGrid);

        //  소유자, 접근권한, 기능 아이콘
        Grid ownerGrid = new()
        {
            Margin = new Thickness(4, 12, 4, 4),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 8
        };
        // Owner row columns: 0 is the owner pill, 1 the story chat icon, 2 the access control
        // label (the only star column), and 3 to 5 the function icons.
        Grid.SetRow(ownerGrid, 2);

        Image ownerImage = new()
        {
            Aspect = Aspect.AspectFill,
            HeightRequest = 32,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 32
        };
        ownerImage.SetBinding(Image.SourceProperty, "ObjetOwnerTImage");

        Grid ownerImageGrid = new();
        ownerImageGrid.Children.Add(ownerImage);

        // A corner radius of 32 on a 32-unit image makes the owner picture a circle with a light
        // gray outline.
        Border ownerImageBorder = new()
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Center,
            Stroke = Brush.LightGray,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = ownerImageGrid
        };

        Label ownerLabel = new()
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 14,
            LineBreakMode = LineBreakMode.TailTruncation,
            TextColor = Colors.White
        };
        // The owner name and owner kind stack in two rows next to the picture, and both truncate
        // at the end when too long.
        ownerLabel.SetBinding(Label.TextProperty, "ObjetOwner");

        Label ownerKindLabel = new()
        {
            FontSize = 11,
            LineBreakMode = LineBreakMode.TailTruncation,
            TextColor = Colors.White
        };
        Grid.SetRow(ownerKindLabel, 1);
        ownerKindLabel.SetBinding(Label.TextProperty, "ObjetOwnerKind");

        Grid ownerTextGrid = new()
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
            RowSpacing = 0
        };
        Grid.SetColumn(ownerTextGrid, 1);
        ownerTextGrid.Children.Add(ownerLabel);
        ownerTextGrid.Children.Add(ownerKindLabel);

        Grid ownerInfoGrid = new()
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
            ColumnSpacing = 8
        };
        ownerInfoGrid.Children.Add(ownerImageBorder);
        ownerInfoGrid.Children.Add(ownerTextGrid);

        Border ownerBorder = new()
        {
            Padding = new Thickness(2, 0, 4, 0),
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Start,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = ownerInfoGrid
        };
        ownerGrid.Children.Add(ownerBorder);

        Border storyChatBorder = new()
        {
            Margin = new Thickness(0),
            BackgroundColor = Colors.Transparent,
            HeightRequest = 24,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.DarkGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 24,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
            Content = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("comment_w_64.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20
            }
        };
        Grid.SetColumn(storyChatBorder, 1);
        // The chat icon appears only when IsActiveStoryChat is true.
        storyChatBorder.SetBinding(VisualElement.IsVisibleProperty, "IsActiveStoryChat");
        ownerGrid.Children.Add(storyChatBorder);

        Label accessControlLabel = new()
        {
            FontSize = 11,
            Margin = new Thickness(12, 4, 12, 4),
            TextColor = Colors.Black
        };
        // AccessControlText is shown in black on a white pill, so it stays readable over the dark
        // footer shade.
        accessControlLabel.SetBinding(Label.TextProperty, "AccessControlText");

        Border accessControlBorder = new()
        {
            Margin = new Thickness(2),
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Center,
            Stroke = Brush.Black,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = accessControlLabel
        };
        Grid.SetColumn(accessControlBorder, 2);
        ownerGrid.Children.Add(accessControlBorder);

        Image funcGroupImage = new()
        {
            Aspect = Aspect.AspectFill,
            HeightRequest = 22,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 22
        };
        Grid.SetColumn(funcGroupImage, 3);
        // The three function icons are fixed at 22 units, and each is filled from its own image
        // property of the item.
        funcGroupImage.SetBinding(Image.SourceProperty, "IconFuncGroup");
        ownerGrid.Children.Add(funcGroupImage);

        Image funcGeoImage = new()
        {
            Aspect = Aspect.AspectFill,
            HeightRequest = 22,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 22
        };
        Grid.SetColumn(funcGeoImage, 4);
        funcGeoImage.SetBinding(Image.SourceProperty, "IconFuncGeoGeo");
        ownerGrid.Children.Add(funcGeoImage);

        Image funcKindImage = new()
        {
            Aspect = Aspect.AspectFill,
            HeightRequest = 22,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 22
        };
        Grid.SetColumn(funcKindImage, 5);
        funcKindImage.SetBinding(Image.SourceProperty, "IconFuncKind");
        ownerGrid.Children.Add(funcKindImage);

        footerGrid.Children.Add(ownerGrid);
        cardGrid.Children.Add(footerGrid);

        cardBorder.Content = cardGrid;
        containerGrid.Children.Add(cardBorder);

        // The container, not the border, is returned, so it is the element that receives the item
        // as BindingContext and that every behavior binds through.
        return containerGrid;
    }
}
