/*
 * Builds a file box page that lists file items through a row template made in code, and sets
 * itself up according to which constructor is used. The parameterless constructor clears the
 * keyboard list, styles the status bar, takes the shared SQLite service and starts a countdown
 * label. The constructor taking a data set and a mode number chooses which buttons show and which
 * title appears. It loads files either through the view model's default load or from SQLite
 * FileModel rows. Both constructors call InitializeComponent before touching named controls such
 * as borderList or MainTitle. Both bind the page to the per-page view model field, while file
 * loading goes through FileBoxViewModel.Instance.
 */
using Azure.Messaging.WebPubSub.Clients;
using RensaTix.Services;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Views;
using FFImageLoading;
using FFImageLoading.Maui;
using Newtonsoft.Json;
using Syncfusion.Maui.TabView;
using System.Runtime.InteropServices.JavaScript;
using System.Xml.Serialization;
using Color = Microsoft.Maui.Graphics.Color;
using Rect = Microsoft.Maui.Graphics.Rect;
using Size = Microsoft.Maui.Graphics.Size;
using StatusBarStyle = RensaTix.Platforms.StatusBarStyle;

namespace RensaTix.Views.Common;

/// <summary>
/// FileBoxManager.xaml の相互作用ロジック
/// </summary>
public partial class FileBoxManager : ContentPage
{
    #region GestureManager インスタンス作成 
    GestureManager _gestureManager;
    #endregion

    #region SharePage インスタンス作成   
    ShareByPage _sharePage;
    #endregion

    #region FileViewModel インスタンス作成
    FileBoxViewModel _FileBoxViewModel = new FileBoxViewModel();
    #endregion

    #region SqliteService
    /// <summary>
    /// Set only in the parameterless constructor; the mode-based constructor leaves it null and
    /// reads SqliteService.Instance directly for mode 5003.
    /// </summary>
    SqliteService? _sqlite;
    #endregion

    #region Variables
    /// <summary>
    /// Filled only by the constructor that takes a data set; the parameterless constructor leaves
    /// it null.
    /// </summary>
    DataSet _dataset;
    bool _isFileCacheExist = false;
    /// <summary>
    /// Receives the value returned by SetTimeLimitAndShare, which is the message passed in, not the
    /// seconds text put on screen.
    /// </summary>
    string label;
    #endregion

    /// <summary>
    /// True marks the list layout as current; nothing here changes it, so both constructors shade
    /// the list button.
    /// </summary>
    bool isFileListOrGrid = true;

    #region ファイル項目テンプレート
    /// <summary>
    /// One row per item: icon on the left, name above date and size in the middle, selection check
    /// box on the right, with a single TouchBehavior covering the whole row.
    /// </summary>
    public static DataTemplate FileItemTemplate { get; } = new DataTemplate(() =>
    {
        var touch = new TouchBehavior();
        // Tap and long press both run the item's Command and differ only in parameter, so the
        // command tells them apart by CommandParam versus LongPressCommandParam.
        touch.SetBinding(TouchBehavior.CommandProperty, nameof(FileBoxItemViewModel.Command));
        touch.SetBinding(TouchBehavior.CommandParameterProperty, nameof(FileBoxItemViewModel.CommandParam));
        touch.SetBinding(TouchBehavior.LongPressCommandProperty, nameof(FileBoxItemViewModel.Command));
        touch.SetBinding(TouchBehavior.LongPressCommandParameterProperty, nameof(FileBoxItemViewModel.LongPressCommandParam));

        var icon = new Image { WidthRequest = 40, HeightRequest = 40 };
        icon.SetBinding(Image.SourceProperty, nameof(FileBoxItemViewModel.FileIcon));

        var fileName = new Label { VerticalTextAlignment = TextAlignment.Center };
        // The name and the date/size line both hide when HasFileInfo is false, leaving only icon
        // and check box.
        fileName.SetBinding(VisualElement.IsVisibleProperty, nameof(FileBoxItemViewModel.HasFileInfo));
        fileName.SetBinding(Label.TextProperty, nameof(FileBoxItemViewModel.FileName));

        var fileDate = new Label { FontSize = 12 };
        fileDate.SetBinding(Label.TextProperty, nameof(FileBoxItemViewModel.FileDate));

        var fileSize = new Label { FontSize = 12 };
        fileSize.SetBinding(Label.TextProperty, nameof(FileBoxItemViewModel.FileSize));

        var fileInfo = new HorizontalStackLayout { Spacing = 8, Children = { fileDate, fileSize } };
        fileInfo.SetBinding(VisualElement.IsVisibleProperty, nameof(FileBoxItemViewModel.HasFileInfo));

        var selected = new CheckBox();
        selected.SetBinding(CheckBox.IsCheckedProperty, nameof(FileBoxItemViewModel.IsSelected));

        var texts = new VerticalStackLayout { Children = { fileName, fileInfo } };

        // Auto, Star, Auto columns give the text whatever width remains between the icon and the
        // check box.
        var grid = new Grid
        {
            Padding = 4,
            ColumnSpacing = 8,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        grid.Add(icon, 0);
        grid.Add(texts, 1);
        grid.Add(selected, 2);
        grid.Behaviors.Add(touch);

        return grid;
    });
    #endregion

    public FileBoxManager()
	{
        // A failure while clearing keyboards is logged and swallowed, so the page still builds.
        try
        {
            #region KeyBoardList初期化
            KeyboardViewModel.Instance.RemoveAllKeyboards();
            #endregion
        }
        catch (Exception ex)
        {
            LogService.Instance.ErrorLog($"MainPage_InitializeComponent.RemoveAllKeyboards: {ex.ToString()}");
        }

        #region 開始画面のユーザーインターフェイスを隠す

        doHideGCSInterRestartFrame();

        #endregion

        InitializeComponent();

        #region 初期化
        _sqlite = SqliteService.Instance;
        _sharePage = new ShareByPage();
        _gestureManager = new GestureManager();
        #endregion


        #region Set time limit (and character each time )
        // Four steps of 4000 ms: the label reads 16, 12, 8 and then 4 seconds, each step 4 s after
        // the previous one.
        label = SetTimeLimitAndShare(4, 4000, Traduction.TimeLeft);
        #endregion

        #region グリッド・リスト　ボタン背景色設定
        // The grey fill marks the active layout button; the other button keeps its XAML colour.
        if (isFileListOrGrid) borderList.BackgroundColor = Color.FromArgb("#CCCCCC");
        else borderGrid.BackgroundColor = Color.FromArgb("#CCCCCC");
        #endregion

        this.BindingContext = _FileBoxViewModel;

    }

    public FileBoxManager(DataSet? data, int mode)
    {
        InitializeComponent();

        _dataset = new DataSet(data);

        #region グリッド・リスト　ボタン背景色設定
        if (isFileListOrGrid) borderList.BackgroundColor = Color.FromArgb("#CCCCCC");
        else borderGrid.BackgroundColor = Color.FromArgb("#CCCCCC");
        #endregion

        #region ファイルボックス読み込み
        // Mode 5003 skips the default load because the switch below loads from SQLite rows
        // instead.
        if (mode != 5003) LoadFileBox();
        #endregion

        #region Set Buttons
        btn_GpsUrl.IsVisible = false;
        // Move shows only on 8999, upload on 8000 to 8998, and both delete buttons on 5000 to
        // 5998.
        btn_MoveFileOnBoard.IsVisible = (mode == 8999)  ? true : false;
        btn_CaptureImage.IsVisible = false;
        btn_UploadFileOnLocalPC.IsVisible = (mode >= 8000 && mode < 8999) ? true : false;
        btn_DeleteFileOnBoard.IsVisible = ( (mode >= 5000 && mode < 5999) )? true : false;
        btn_DeleteFileOnLocalPC.IsVisible = ((mode >= 5000 && mode < 5999)) ? true : false;
        btn_FileBoxManager.IsVisible = true;
        //////
        btn_ViewFile.IsVisible = false;
        btn_DownloadFile.IsVisible = false;
        //////
        switch (mode)
        {
            case 5000:
                LoadFileBox();
                this.MainTitle.Text = Traduction.title_FileManager + Traduction.FilesOnMyBoard;
                break;
            case 5001:
                this.MainTitle.Text = Traduction.title_FileManager + Traduction.FilesOnMyLocalPC;
                break;
            case 5003:
                // Hands FileModel rows read through the SQLite service to the view model instead
                // of the default load.
                LoadFileBox(SqliteService.Instance.GetModelsFromTable<FileModel>());
                this.MainTitle.Text = Traduction.title_FileManager + Traduction.FilesOnMyBoard;
                break;
            // Mode 8000 overrides the range rule above and hides upload, so upload appears only on
            // 8001 to 8998; modes not listed in this switch keep the XAML title.
            case 8000:
                btn_UploadFileOnLocalPC.IsVisible = false;
                this.MainTitle.Text = Traduction.DownloadFilesFromLocalPC;
                break;
            case 8999:
                this.MainTitle.Text = Traduction.title_FileManager + Traduction.SendFilesFromLocalPC;
                break;
            default:
                break;
        }
        #endregion

        this.BindingContext = _FileBoxViewModel;
    }


    #region 開始画面
    // 開始画面のユーザーインターフェイスを隠す
    void doHideGCSInterRestartFrame()
    {
        // Goes through MainThread so the status bar style is applied on the UI thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            StatusBarStyle.SetStatusBarStyle(StatusBarStyle.WhiteTextDarkStatusBar, this);
        });
    }
    #endregion

    #region FileBoxManager
    //ファイルボックスを表示する
    async void LoadFileBox(List<FileModel>? modelItems = null)
    {
        // async void lets the synchronous constructors start the load without awaiting it; a null
        // list is passed on unchanged to the view model.
        await FileBoxViewModel.Instance.LoadFileBox(modelItems);
    }

    // ビジネスロジック

    string SetTimeLimitAndShare(int numberOfItems, int delay, string message)
    {
        // Recursion ends at zero, and that last call writes no text, so the label keeps the final
        // seconds value.
        if (numberOfItems > 0)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Remaining time is items times delay: with 3 items and 4000 ms the label reads
                // the message followed by 12sec.
                lblExpired.Text = message + TimeSpan.FromMilliseconds(numberOfItems * delay).TotalSeconds + "sec.";
                await Task.Delay(delay);
                // Runs once the delay ends, with one item fewer; each call posts a new step
                // instead of looping.
                SetTimeLimitAndShare(numberOfItems - 1, delay, message);
            });

            // Each post queues the next step only after its delay; the string returned is the
            // plain message.
            return message;
        }
        else return message;
    }

    #endregion

}
