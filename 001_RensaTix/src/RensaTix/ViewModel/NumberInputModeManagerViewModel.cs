/*
 * Keeps the state of an eleven-slot number keypad and turns named command parameters into edits of
 * that state. A single NavigateCommand dispatches on its string parameter. Digit keys append to
 * KeyPadInputData and fill the first empty KeyPadData slot. TrimKeyEnd removes the last text
 * element, and the QR scan and speech paths pass their result to Set, which rebuilds the full
 * input and its first eleven slots. Slots are read and written by reflection on the generated
 * names KeyPadData1 to KeyPadData11, while exit and save requests leave as ViewActionMessage sends
 * keyed by this instance's hash code.
 */
#nullable enable
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Helpers;
using Syncfusion.Maui.Inputs;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Input;

namespace RensaTix.ViewModel;

public partial class NumberInputModeManagerViewModel : ObservableObject
{
    #region Observable Properties
    [ObservableProperty]
    private bool _isBusy = false;

    [ObservableProperty]
    private bool _isSpeakingViewActive = false;

    [ObservableProperty]
    private string _obroLixCode = string.Empty;

    /// <summary>
    /// Holds the whole entered text, which may be longer than eleven elements; the slot properties
    /// below show at most its first eleven text elements.
    /// </summary>
    [ObservableProperty]
    private string _keyPadInputData = string.Empty;

    /// <summary>
    /// The slot properties are reached by reflection under the generated names KeyPadData1 to
    /// KeyPadData11. Renaming these fields makes the digit keys and TrimKeyEnd throw on the missing
    /// property, while Set silently skips that slot.
    /// </summary>
    [ObservableProperty]
    private string _keyPadData1 = string.Empty;

    [ObservableProperty]
    private string _keyPadData2 = string.Empty;

    [ObservableProperty]
    private string _keyPadData3 = string.Empty;

    [ObservableProperty]
    private string _keyPadData4 = string.Empty;

    [ObservableProperty]
    private string _keyPadData5 = string.Empty;

    [ObservableProperty]
    private string _keyPadData6 = string.Empty;

    [ObservableProperty]
    private string _keyPadData7 = string.Empty;

    [ObservableProperty]
    private string _keyPadData8 = string.Empty;

    [ObservableProperty]
    private string _keyPadData9 = string.Empty;

    [ObservableProperty]
    private string _keyPadData10 = string.Empty;

    [ObservableProperty]
    private string _keyPadData11 = string.Empty;
    #endregion

    #region Constructor
    public NumberInputModeManagerViewModel()
    {
        // NavigateCommand is built here, so it exists as soon as the view model is constructed and
        // can be bound right away.
        initPage();
    }
    #endregion

    #region Command
    /// <summary>
    /// Assigned in initPage; the string parameter passed to it picks the action in the switch
    /// there.
    /// </summary>
    public ICommand NavigateCommand { get; set; }
    #endregion

    void initPage()
    {
        try
        {
            NavigateCommand = new Command<string>(async (param) =>
            {
                // Each string parameter names one action; GoHelp and any unknown parameter do
                // nothing.
                switch (param)
                {
                    case "ExitSpeakingView":
                        // The speaking view is hidden before speech is stopped, so the view
                        // changes even while StopSpeaking is still pending.
                        IsSpeakingViewActive = false;
                        await TTSHelper.Instance.StopSpeaking();
                        break;
                    case "ExitInputMode":
                        {
                            var msg = new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" });
                            // The token is this instance's hash code as a string, so only a
                            // recipient registered under that same token gets the message.
                            WeakReferenceMessenger.Default.Send(msg, GetHashCode().ToString() ?? "");
                            break;
                        }
                    case "SaveKeyPadResult":
                        {
                            // ObroLixCode is copied before the Save message is sent, so a
                            // recipient that reads ObroLixCode sees the current input.
                            ObroLixCode = KeyPadInputData;
                            var msg = new ViewActionMessage(new CommandParamData() { CommandParam = "Save" });
                            WeakReferenceMessenger.Default.Send(msg, GetHashCode().ToString() ?? "");

                        }
                        break;

                    case "GoHelp":
                        break;

                    case "KeyPad0":
                        // The digit is always appended to the full input, but a slot takes it only
                        // while one is empty, scanning from slot 1 up. Example: with slots 1 and 2
                        // holding "1" and "2", KeyPad3 fills slot 3; with all eleven filled, only
                        // KeyPadInputData grows. Every digit case below works the same way.
                        KeyPadInputData += "0";
                        for (int i = 1; i <= 11; i++)
                        {
                            if (string.IsNullOrEmpty((string)GetType().GetProperty($"KeyPadData{i}")!.GetValue(this)!))
                            {
                                GetType().GetProperty($"KeyPadData{i}")!.SetValue(this, "0");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad1":
                        KeyPadInputData += "1";
                        for (int i = 1; i <= 11; i++)
                        {
                            if (string.IsNullOrEmpty((string)GetType().GetProperty($"KeyPadData{i}")!.GetValue(this)!))
                            {
                                GetType().GetProperty($"KeyPadData{i}")!.SetValue(this, "1");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad2":
                        KeyPadInputData += "2";
                        for (int i = 1; i <= 11; i++)
                        {
                            if (string.IsNullOrEmpty((string)GetType().GetProperty($"KeyPadData{i}")!.GetValue(this)!))
                            {
                                GetType().GetProperty($"KeyPadData{i}")!.SetValue(this, "2");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad3":
                        KeyPadInputData += "3";
                        for (int i = 1; i <= 11; i++)
                        {
                            if (string.IsNullOrEmpty((string)GetType().GetProperty($"KeyPadData{i}")!.GetValue(this)!))
                            {
                                GetType().GetProperty($"KeyPadData{i}")!.SetValue(this, "3");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad4":
                        KeyPadInputData += "4";
                        for (int i = 1; i <= 11; i++)
                        {
                            if (string.IsNullOrEmpty((string)GetType().GetProperty($"KeyPadData{i}")!.GetValue(this)!))
                            {
                                GetType().GetProperty($"KeyPadData{i}")!.SetValue(this, "4");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad5":
                        KeyPadInputData += "5";
                        for (int i = 1; i <= 11; i++)
                        {
                            if (string.IsNullOrEmpty((string)GetType().GetProperty($"KeyPadData{i}")!.GetValue(this)!))
                            {
                                GetType().GetProperty($"KeyPadData{i}")!.SetValue(this, "5");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad6":
                        KeyPadInputData += "6";
                        for (int i = 1; i <= 11; i++)
                        {
                            if (string.IsNullOrEmpty((string)GetType().GetProperty($"KeyPadData{i}")!.GetValue(this)!))
                            {
                                GetType().GetProperty($"KeyPadData{i}")!.SetValue(this, "6");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad7":
                        KeyPadInputData += "7";
                        for (int i = 1; i <= 11; i++)
                        {
                            if (string.IsNullOrEmpty((string)GetType().GetProperty($"KeyPadData{i}")!.GetValue(this)!))
                            {
                                GetType().GetProperty($"KeyPadData{i}")!.SetValue(this, "7");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad8":
                        KeyPadInputData += "8";
                        for (int i = 1; i <= 11; i++)
                        {
                            if (string.IsNullOrEmpty((string)GetType().GetProperty($"KeyPadData{i}")!.GetValue(this)!))
                            {
                                GetType().GetProperty($"KeyPadData{i}")!.SetValue(this, "8");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad9":
                        KeyPadInputData += "9";
                        for (int i = 1; i <= 11; i++)
                        {
                            if (string.IsNullOrEmpty((string)GetType().GetProperty($"KeyPadData{i}")!.GetValue(this)!))
                            {
                                GetType().GetProperty($"KeyPadData{i}")!.SetValue(this, "9");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "TrimKeyEnd":
                        // ParseCombiningCharacters returns an empty array for an empty string, so
                        // without this guard the index below would be -1 and throw.
                        if (string.IsNullOrEmpty(KeyPadInputData))
                            break;

                        // The last text element is cut whole, so a surrogate pair set by Set leaves
                        // no broken half behind.
                        var elementStarts = StringInfo.ParseCombiningCharacters(KeyPadInputData);
                        KeyPadInputData = KeyPadInputData.Substring(0, elementStarts[elementStarts.Length - 1]);

                        // While fewer than eleven digits remain, this scans from slot 11 down, so the rightmost filled slot is cleared.
                        // That matches the element just cut from the end of KeyPadInputData. With
                        // eleven or more left, the slots already show the first eleven and stay.
                        if (elementStarts.Length - 1 < 11)
                        for (int i = 11; i >= 1; i--)
                        {
                            if (!string.IsNullOrEmpty((string)GetType().GetProperty($"KeyPadData{i}")!.GetValue(this)!))
                            {
                                // Set the current property to null or an appropriate value
                                GetType().GetProperty($"KeyPadData{i}")!.SetValue(this, string.Empty);
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "ResetKeyPadInput":
                        // Clears the full input and every slot in one step.
                        clearKeyPadInputData();
                        break;

                    case "ScanQRCodeForObroLix":
                        try
                        {
                            RensaTix.Views.Common.QRCodeReader? reader = new RensaTix.Views.Common.QRCodeReader();
                            // The reader page is shown modally without animation, and its
                            // ResultTask is awaited for the scanned text; a null result skips
                            // parsing.
                            await Shell.Current.Navigation.PushModalAsync(reader, false);

                            var qrDataResultText = await reader.ResultTask;
                            if (qrDataResultText != null)
                            {
                                // 약간의 딜레이 후 Uri 유효성 검사
                                await Task.Delay(500);
                                try
                                {
                                    // new Uri needs an absolute URI; any other text throws here
                                    // and is only traced below, so the current input stays as it
                                    // was.
                                    var uri = new Uri(qrDataResultText);
                                    var queryParams = System.Web.HttpUtility.ParseQueryString(uri.Query);
                                    // The "code" parameter wins. "obrolixcode" is read only when
                                    // "code" is missing or empty. For example, the query
                                    // ?code=123&obrolixcode=9 gives "123".
                                    var qrCode = queryParams.Get("code");
                                    if (string.IsNullOrEmpty(qrCode))
                                    {
                                        qrCode = queryParams.Get("obrolixcode");
                                    }

                                    Trace.WriteLine("QRRecogintion code ="+ qrCode);
                                    // When neither parameter is present, Set receives an empty
                                    // string and clears the input and every slot.
                                    Set(qrCode ?? "");
                                }
                                catch(Exception ex)
                                {

                                    Trace.WriteLine($"QRRecogintion Exception = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");
                                }

                            }
                            reader = null;
                            qrDataResultText = null;
                        }
                        catch (Exception ex)
                        {
                            // Any failure in showing the reader or awaiting its result is shown to
                            // the user as an alert instead of being thrown.
                            await Shell.Current.DisplayAlertAsync("Erorr", $"{GetType().Name} : QRRecogintion = {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}", "OK");
                        }
                        break;

                    case "SpeechRecoginiztionForObroLixIndexing":
                        // The speaking view is shown first so it is visible for the whole
                        // recognition.
                        IsSpeakingViewActive = true;
                        // AfterSpeechRecoginiztion is passed as the callback that receives the
                        // status and the recognized text.
                        await PELTAVIAChatSpeechRecognizerHelper.Instance.PeformVoiceRecoginition(AfterSpeechRecoginiztion);
                        break;
                    default:
                        break;
                }
            }, (arg) =>
            {
                // Every argument, including ExitSelviMex, yields true, so the command is always
                // executable.
                var enableButton = true;
                if (arg == "ExitSelviMex")
                {
                    enableButton = true;
                }
                return enableButton;
            });
        }
        catch (Exception)
        {
        }
    }

    private void clearKeyPadInputData()
    {
        // Each assignment goes through the generated setter, so bound views are notified for the
        // input and for each of the eleven slots.
        KeyPadInputData = string.Empty;
        KeyPadData1 = string.Empty;
        KeyPadData2 = string.Empty;
        KeyPadData3 = string.Empty;
        KeyPadData4 = string.Empty;
        KeyPadData5 = string.Empty;
        KeyPadData6 = string.Empty;
        KeyPadData7 = string.Empty;
        KeyPadData8 = string.Empty;
        KeyPadData9 = string.Empty;
        KeyPadData10 = string.Empty;
        KeyPadData11 = string.Empty;
    }

    private void updateKeyPadInputData()
    {
    }

    /// <summary>
    /// Resets the keypad to the empty state, the same state that Set leaves for an empty string.
    /// </summary>
    public void Cleanup()
    {
        clearKeyPadInputData();
    }

    public void Set(string str)
    {
        try
        {
            // All slots are cleared first so no digit from earlier input survives in slots past
            // the new length.
            clearKeyPadInputData();
            // Null becomes empty. Example: "1234567890123" keeps all thirteen characters here,
            // while slots 1 to 11 get 1 through 9, then 0 and 1.
            KeyPadInputData = str ?? string.Empty;
            // Splitting by text element keeps a surrogate pair or combining sequence in one slot,
            // matching the units TrimKeyEnd cuts by.
            var inputDataNumberString = GetTextElements(KeyPadInputData).Take(11).ToArray();
            for (int i = 0; i < inputDataNumberString.Length; i++)
            {
                // The null-conditional call skips a slot whose property name is not found instead
                // of throwing.
                GetType().GetProperty($"KeyPadData{i + 1}")?.SetValue(this, inputDataNumberString[i]);
            }

            updateKeyPadInputData();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Yields the text elements of s in order; null or empty input yields nothing.
    /// </summary>
    private static IEnumerable<string> GetTextElements(string s)
    {
        if (string.IsNullOrEmpty(s))
            yield break;

        var enumerator = StringInfo.GetTextElementEnumerator(s);
        while (enumerator.MoveNext())
            yield return enumerator.GetTextElement();
    }

    async void AfterSpeechRecoginiztion(bool status, string result)
    {
        // The work is posted to the main thread because it changes bound properties.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // The input is replaced only when recognition reports success and returns text; in
            // every case the speaking view is hidden afterwards.
            if (string.IsNullOrEmpty(result) == false)
            {
                if (status == true)
                {
                    Set(result);
                }
            }
            IsSpeakingViewActive = false;
        });
    }
}
