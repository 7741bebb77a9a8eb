/*
 * Lets the user pick one of four image sources through one string-parameter command. A pick stores
 * the parameter in Command and closes the popup with true, while "ExitPage" closes it with false,
 * so a caller should check the bool result before reading Command.
 */
using CommunityToolkit.Maui.Views;
using System.Windows.Input;

using X.Web.MetaExtractor;

namespace RensaTix.Views.Common;

public partial class ImageKindSelectorPopup : Popup<bool>
{
    public ImageKindSelectorPopup()
    {
        InitializeComponent();

        InitPage();
    }

    public string Command { get; set; }

    public ICommand NavigateCommand { get; set; }
    private void InitPage()
    {
        NavigateCommand = new Command<string>(async(param) =>
        {
            switch (param)
            {
                case "CreateInkPhoto":
                case "CapturePhoto":
                case "SelectAlbumn":
                case "SelectFromFileBox":
                    // Command is only set on a pick, so after an exit it keeps its earlier value,
                    // which is null on first use.
                    Command = param;
                    
                    #region 이벤트 닫기
                    // The close is given a token that cancels after five seconds.
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cts.Token);
                    #endregion
                    break;
                case "ExitPage":
                    #region 이벤트 닫기
                    var cts2 = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cts2.Token);
                    #endregion
                    break;
            }


        }, (arg) =>
        {
            // Every argument can execute, since the switch never changes enable.
            bool enable = true;

            switch (arg)
            {
                case "ExitPage":
                default:
                    break;
            }
            
            return enable;
        });

        // This is set after NavigateCommand is assigned, so the XAML bindings find the command on
        // this instance.
        BindingContext = this;

    }
}
