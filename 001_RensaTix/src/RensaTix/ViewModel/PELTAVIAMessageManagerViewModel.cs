/*
 * Keeps a message list page in step with table storage for the signed-in user and turns page and
 * row gestures into actions. LoadPELTAVIAMessageList is the one path that fills
 * PELTAVIAMessageList, and it is called from the OnAppearing action, the refresh command, the add
 * action and a 30 second background timer. The refresh command and the timer post their loads to
 * the main thread. Row commands set an exclusive IsSelected flag on the rows, and the Share and
 * RemoveItem page actions later read that flag. Opening a row goes through Shell navigation, and a
 * received message is saved as "Read" before it opens. IsMainMenuVisible links the two kinds of
 * command: a long press opens the menu, and Share and RemoveItem close it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using HtmlAgilityPack;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using DravaRen.Helpers;
using RensaTix.Helpers;
using RensaTix.Views.PELTAVIAMessage;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Plugin.Maui.Audio;
using Syncfusion.Maui.DataSource.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;


namespace RensaTix.ViewModel;

public partial class PELTAVIAMessageManagerViewModel : ObservableObject
{
    /// <summary>
    /// Set before each load in LoadPELTAVIAMessageList, after its 100 ms delay, and cleared after
    /// the load whether it succeeded or threw; the generated IsBusy property raises change
    /// notifications for bindings.
    /// </summary>
    [ObservableProperty]
    private bool _isBusy;

    /// <summary>
    /// Raised only by LoadItemsCommand, so it reflects a user-started reload and not the
    /// OnAppearing, add or 30 second timer loads.
    /// </summary>
    [ObservableProperty]
    private bool _isRefreshing;

    /// <summary>
    /// Opened when a long press selects a row and closed by the Share and RemoveItem actions;
    /// MoreMenuSelect moves the selection only while it is open.
    /// </summary>
    [ObservableProperty]
    bool _isMainMenuVisible = false;

    /// <summary>
    /// Guards the OnAppearing branch so the first load and the periodic timer start once per view
    /// model instance.
    /// </summary>
    bool _IsLoaded = false;

    /// <summary>
    /// RowKey of the user whose messages the list holds; it is null when no one was signed in at
    /// the last OnAppearing that set it.
    /// </summary>
    string _loadedUser;

    /// <summary>
    /// Source whose token stops the periodic loop; StopPeriodicWork cancels it and
    /// StartPeriodicWork replaces it.
    /// </summary>
    CancellationTokenSource _periodicCts;
    /// <summary>
    /// Reference to the loop started by Task.Run; it is dropped, not awaited, when the work stops.
    /// </summary>
    Task _periodicTask;

    /// <summary>
    /// Posts a reload to the main thread with IsRefreshing raised around it; the command's own
    /// delegate returns as soon as the reload is queued.
    /// </summary>
    public Command LoadItemsCommand { get; set; }

    /// <summary>
    /// Page-level actions chosen by a string parameter: ExitPage, OnAppearing, AddPELTAVIAMsg,
    /// Share and RemoveItem; any other string falls through the switch and does nothing.
    /// </summary>
    public ICommand NavigateCommand { get; set; }

    /// <summary>
    /// Given to every row as its Command; the CommandParamData carries the row's Guid and one of
    /// LongPressSelect, MoreMenuSelect or Select.
    /// </summary>
    public ICommand PELTAVIAMessageItemCommand { get; set; }

    /// <summary>
    /// Called once for each new row, with Content and ContentMore joined; its result feeds the row
    /// preview and the text handed to the share sheet.
    /// </summary>
    string GetTextFromHTML(string html)
    {
        // Content is stored as HTML; the preview text strips tags and then decodes entities so
        // "&amp;" shows as "&".
        HtmlDocument doc = new HtmlDocument();
        doc.LoadHtml(html);
        return WebUtility.HtmlDecode(doc.DocumentNode.InnerText);
    }
    /// <summary>
    /// Goes to the same robot manager route with the same Kind "Command" and Param "Return" share
    /// data as the ExitPage action, so both exits look alike to the receiving page.
    /// </summary>
    public async void BackButtonPressed()
    {
        // The method returns before navigation starts: the work is posted to the main thread and
        // nothing outside the lambda awaits it.
        MainThread.BeginInvokeOnMainThread(async () => {
            await Task.Yield();
            ShellShareData shellShareData = new ShellShareData { Kind = "Command", Param = "Return" };
            ShellNavigationQueryParameters navigationQueryParameters = new ShellNavigationQueryParameters
            {
                { "CurrentShellShareData", shellShareData }
            };
            // The absolute "//MainTab/..." route switches to that tab page and its stack instead
            // of popping one level off the current one.
            await Shell.Current.GoToAsync($"//MainTab/RensaTixRobotManager", true, navigationQueryParameters);
        });
    }

    /// <summary>
    /// InitPage contains no await, so although it is async void it runs to its end here, and every
    /// command and the empty list exist before the constructor returns.
    /// </summary>
    public PELTAVIAMessageManagerViewModel()
    {
        InitPage();
    }

    async void InitPage()
    {
        // IsRefreshing stays true only while the awaited load runs on the main thread, and it goes
        // back to false once the load returns.
        LoadItemsCommand = new Command(async () =>
        {
            MainThread.BeginInvokeOnMainThread(async () => {
                IsRefreshing = true;
                await LoadPELTAVIAMessageList();
                IsRefreshing = false;
            });
        });

        NavigateCommand = new AsyncRelayCommand<string>(
            async (param) =>
            {
                switch (param)
                {
                    case "ExitPage":
                        {
                            ShellShareData shellShareData = new ShellShareData { Kind = "Command", Param = "Return" };
                            ShellNavigationQueryParameters navigationQueryParameters = new ShellNavigationQueryParameters
                            {
                                { "CurrentShellShareData", shellShareData }
                            };
                            await Shell.Current.GoToAsync($"//MainTab/RensaTixRobotManager", true, navigationQueryParameters);
                        }
                        break;
                    case "OnAppearing":
                        {
                            await Task.Yield();

                            // The first load starts at least half a second after the page reports
                            // that it appeared.
                            await Task.Delay(500);

                            // OnAppearing fires on each return to the page; the flag makes the
                            // first load and the 30 second timer start only once per view model.
                            // The page lives with the shell: after a sign-out, the earlier user's
                            // messages go and the signed-in user's are loaded afresh.
                            var user = GlobalParameters.Instance.UserEntity?.RowKey;
                            // Example: user A was loaded, then signs out, and the page appears
                            // with no user. user is null and differs from A, so the list is
                            // cleared, and the load returns at once because UserEntity is null,
                            // leaving the list empty.
                            if (_IsLoaded)
                            {
                                if (_loadedUser != user)
                                {
                                    _loadedUser = user;
                                    // Clearing first matters when the new user is null: the load
                                    // then does nothing, and without this the earlier user's rows
                                    // would stay on screen.
                                    PELTAVIAMessageList.Clear();
                                    await LoadPELTAVIAMessageList();
                                }
                                break;
                            }

                            _IsLoaded = true;
                            _loadedUser = user;

                            await LoadPELTAVIAMessageList();

                            // The first reload comes one full interval, 30 seconds, after this
                            // call, not at once. The delegate ignores its token and finishes as
                            // soon as the load is posted to the main thread, so the timer's wait
                            // does not include the load's own running time.
                            StartPeriodicWork(TimeSpan.FromSeconds(30), async (ct) => {

                                MainThread.BeginInvokeOnMainThread(async () => { 
                                    Trace.WriteLine($"PELTAVIAMessageManager Periodic Work Start");
                                    await LoadPELTAVIAMessageList();
                                });
                            });
                        }
                        break;
                    case "AddPELTAVIAMsg":
                        {
                            // The editor is shown modally without animation; ResultTask completes
                            // when the editor closes, and a true result shows the delivered toast
                            // and reloads the list.
                            PELTAVIAMessageEditorViewModel viewModel = new PELTAVIAMessageEditorViewModel();
                            PELTAVIAMessageEditor view = new PELTAVIAMessageEditor(viewModel);
                            await Shell.Current.Navigation.PushModalAsync(view, false);
                            var result = await view.ResultTask;
                            if (result)
                            {
                                SystemMessageHelper.ToastMessage("메세지가 전달되었습니다.", ToastDuration.Long);
                                // The reload brings in the sent message, which the load's query
                                // includes while its status is "Sent".
                                await LoadPELTAVIAMessageList();
                            }
                        }
                        break;
                    case "Share":
                        {
                            // The menu closes even when no row is selected and nothing is shared.
                            IsMainMenuVisible = false;
                            // The selected message's title and text, through the share sheet.
                            var selected = PELTAVIAMessageList.Where(s => s.IsSelected).FirstOrDefault();
                            if (selected is not null)
                            {
                                await Share.Default.RequestAsync(new ShareTextRequest { Title = selected.TitleText, Text = selected.ContentToDisplayText });
                            }
                        }
                        break;
                    case "RemoveItem":
                        {
                            IsMainMenuVisible = false;
                            var selected = PELTAVIAMessageList.Where(s => s.IsSelected).FirstOrDefault();
                            if (selected is not null)
                            {
                                // The row is deleted in table storage first. It leaves the list
                                // and the toast shows only when the delete reports success;
                                // otherwise the row stays listed and selected, with the menu
                                // already closed.
                                var isSuccess = await ObroLixServiceManager.Instance.DeleteTableDataAsync<PELTAVIAMessageDataItemEntity>(selected.Entity);
                                if (isSuccess)
                                {
                                    PELTAVIAMessageList.Remove(selected);
                                    SystemMessageHelper.ToastMessage("메세지가 삭제되었습니다.", ToastDuration.Long);
                                }
                            }
                        }
                        break;
                }

            },
            canExecute: (arg) =>
            {
                // Every parameter, RemoveItem included, reports true.
                var result = true;
                switch (arg)
                {
                    case "RemoveItem":
                        {
                        }
                        break;
                }
                return result;
            });

        // Each row's gestures reach here through the Command set on the row when the load created
        // it.
        PELTAVIAMessageItemCommand = new Command<CommandParamData>(
            async (param) =>
            {
                var command = param.CommandParam;
                switch (command)
                {
                    case "LongPressSelect":
                        {
                            // Selection is exclusive: the row whose Guid matches becomes selected
                            // and all others are cleared. A Guid that matches no row clears every
                            // selection.
                            foreach (var item in PELTAVIAMessageList)
                            {
                                if(item.Guid == param.Guid)
                                {
                                    item.IsSelected = true;
                                }
                                else
                                {
                                    item.IsSelected = false;
                                }
                            }

                            var selectedItem = PELTAVIAMessageList.Where(s => s.IsSelected).FirstOrDefault();
                            // With no match, the menu keeps whatever visibility it already had.
                            if (selectedItem is not null)
                            {
                                IsMainMenuVisible = true;
                            }
                        }
                        break;
                    case "MoreMenuSelect":
                        {
                            // When the menu is closed this action changes nothing, so it only
                            // moves the selection while the long-press menu is up.
                            if (IsMainMenuVisible)
                            {
                                foreach (var item in PELTAVIAMessageList)
                                {
                                    if (item.Guid == param.Guid)
                                    {
                                        item.IsSelected = true;
                                    }
                                    else
                                    {
                                        item.IsSelected = false;
                                    }
                                }
                            }
                        }
                        break;
                    case "Select":
                        {
                            // This is the same exclusive selection as LongPressSelect. The
                            // selected row then opens according to its stored Status.
                            foreach (var item in PELTAVIAMessageList)
                            {
                                if (item.Guid == param.Guid)
                                {
                                    item.IsSelected = true;
                                }
                                else
                                {
                                    item.IsSelected = false;
                                }
                            }

                            var selectedItem = PELTAVIAMessageList.Where(s => s.IsSelected).FirstOrDefault();
                            if (selectedItem is not null)
                            {
                                // A status other than Received, Read or Sent neither saves nor
                                // navigates.
                                switch (selectedItem.Entity.Status)
                                {
                                    case "Received":
                                        {
                                            // The status is changed on the entity before saving;
                                            // if the save fails the entity still says "Read" while
                                            // IsRead stays false and the viewer does not open. A user
                                            // message takes the read kind and icon the list builds.
                                            selectedItem.Entity.Status = "Read";
                                            // Saves the whole entity back to table storage with
                                            // its new status.
                                            var isSuccess = await ObroLixServiceManager.Instance.SaveTableDataAsync(selectedItem.Entity);
                                            if (isSuccess)
                                            {
                                                selectedItem.IsRead = true;
                                                // Event rows keep their own icon and kind; only
                                                // UserMessage rows switch to the read look.
                                                if (selectedItem.Entity.PartitionKey == "UserMessage")
                                                {
                                                    selectedItem.IconFuncInfo = ImageSource.FromFile($"content_b_64.png");
                                                    selectedItem.MsgKind = "읽은메세지";
                                                }
                                                // The row view model itself travels to the viewer
                                                // under the "CurrentShellShareData" key, with Kind
                                                // "OpenPELTAVIAMessage".
                                                ShellShareData shellShareData = new ShellShareData { Kind = "OpenPELTAVIAMessage", Data = selectedItem };
                                                ShellNavigationQueryParameters navigationQueryParameters = new ShellNavigationQueryParameters
                                                    {
                                                        { "CurrentShellShareData", shellShareData }
                                                    };
                                                // A relative route, so the viewer is pushed on top
                                                // of this page and going back returns here.
                                                await Shell.Current.GoToAsync($"PELTAVIAMessageViewer", true, navigationQueryParameters);
                                            }
                                        }
                                        break;
                                    // Messages that are already read open without a save.
                                    case "Read":
                                        {
                                            ShellShareData shellShareData = new ShellShareData { Kind = "OpenPELTAVIAMessage", Data = selectedItem };
                                            ShellNavigationQueryParameters navigationQueryParameters = new ShellNavigationQueryParameters
                                                {
                                                    { "CurrentShellShareData", shellShareData }
                                                };
                                            await Shell.Current.GoToAsync($"PELTAVIAMessageViewer", true, navigationQueryParameters);
                                        }
                                        break;
                                    // A sent message opens as it is, and its IsRead is left
                                    // unchanged.
                                    case "Sent":
                                        {
                                            ShellShareData shellShareData = new ShellShareData { Kind = "OpenPELTAVIAMessage", Data = selectedItem };
                                            ShellNavigationQueryParameters navigationQueryParameters = new ShellNavigationQueryParameters
                                                {
                                                    { "CurrentShellShareData", shellShareData }
                                                };
                                            await Shell.Current.GoToAsync($"PELTAVIAMessageViewer", true, navigationQueryParameters);
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                }
            },
            canExecute: (arg) =>
            {
                return true;
            });

        // Created after the commands; the command delegates only read it when they are invoked
        // later.
        PELTAVIAMessageList = new ObservableCollection<PELTAVIAMessageItemViewModel>();
    }

    /// <summary>
    /// A plain property without change notification, so bindings see only the instance made in
    /// InitPage; other code clears and edits that instance instead of replacing it.
    /// </summary>
    public ObservableCollection<PELTAVIAMessageItemViewModel> PELTAVIAMessageList { get; set; }

    /// <summary>
    /// Reconciles the visible list with table storage instead of rebuilding it. Listed rows are
    /// kept and updated in place, new ones are inserted in date order, and rows no longer stored
    /// are removed. With no signed-in user it returns without touching IsBusy.
    /// </summary>
    async Task LoadPELTAVIAMessageList()
    {
        var _user = GlobalParameters.Instance.UserEntity;
        if (_user is not null)
        {
            try
            {
                await Task.Delay(100);
                IsBusy = true;

                // The query takes rows addressed to the user, rows the user sent that are still
                // "Sent", and rows addressed to "All". A message the user sent drops out once its
                // status is no longer "Sent", and the sweep then removes it from the list.
                var dataList =
                    ObroLixServiceManager.Instance.GetTableDataAsync<PELTAVIAMessageDataItemEntity>(
                        e => e.Receiver == _user.RowKey || (e.Sender == _user.RowKey && e.Status == "Sent") || e.Receiver == "All");

                var _list = new List<PELTAVIAMessageDataItemEntity>();
                await foreach (var item in dataList)
                {
                    Trace.WriteLine($"PELTAVIAMessageDataItemEntity Item=" + item.RowKey);
                    _list.Add(item);
                }
                // Newest first by RegisterationTimeStamp, the same order the insertion step keeps
                // in the list.
                _list = _list.OrderByDescending(s => s.RegisterationTimeStamp).ToList();

                // Mark-and-sweep: every listed item starts as "NotFound"; the loop marks the ones
                // still stored "Found", and the rest are removed after it.
                PELTAVIAMessageList.ForEach(s => s.Option = "NotFound");

                // Each stored row either matches a listed row by Guid, which equals the entity
                // RowKey, or becomes a new row below.
                foreach (PELTAVIAMessageDataItemEntity entity in _list)
                {
                    var signItems = PELTAVIAMessageList.Where(s => s.Guid == entity.RowKey);
                    if (signItems.Any())
                    {
                        signItems.ForEach(s => s.Option = "Found");

                        // A Timestamp that differs from the listed entity's marks a row as changed
                        // since it was listed; unchanged rows are left alone apart from their
                        // "Found" mark.
                        var updatedItems = signItems.Where(s => s.Entity.Timestamp != entity.Timestamp);
                        if (updatedItems is not null && updatedItems.Any())
                        {
                            foreach (var item in updatedItems)
                            {
                                item.Entity = entity;
                                // Only "Sent" and "Read" change IsRead here; a row that went back
                                // to "Received" keeps its previous IsRead value. A user message
                                // read elsewhere takes the read kind and icon the list builds.
                                switch (item.Entity.Status)
                                {
                                    case "Sent":
                                        item.IsRead = false;
                                        break;
                                    case "Read":
                                        item.IsRead = true;
                                        if (item.Entity.PartitionKey == "UserMessage")
                                        {
                                            item.IconFuncInfo = ImageSource.FromFile($"content_b_64.png");
                                            item.MsgKind = "읽은메세지";
                                        }
                                        break;
                                }
                                // Update is called for every changed row, whatever its status.
                                item.Update();
                            }
                        }

                        continue;
                    }

                    // Only "PELTAVIAUser" and "RensaTix" senders produce rows; every other
                    // SenderKind is skipped and never shown.
                    switch (entity.SenderKind)
                    {
                        // The sender becomes an icon and a display name. "System" and
                        // "PELTAVIARobot" use bundled images, and any other sender is looked up
                        // among sign-in entities by RowKey or UserID.
                        case "PELTAVIAUser":
                            {
                                ImageSource senderIcon = null;
                                var username = string.Empty;
                                switch (entity.Sender)
                                {
                                    case "System":
                                        {
                                            senderIcon = ImageSource.FromFile($"admin_48.png");
                                            username = "관리자";
                                        }
                                        break;
                                    case "PELTAVIARobot":
                                        {
                                            senderIcon = ImageSource.FromFile($"axirobot_b_96.png");
                                            username = "로봇";
                                        }
                                        break;
                                    default:
                                        {
                                            string[] columns = ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"];

                                            // Only five columns are fetched. Each new row from a
                                            // person costs one table query and one image lookup,
                                            // while rows already listed skip this.
                                            var queryResults =
                                                await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == entity.Sender || e.UserID == entity.Sender, columns);

                                            // When no user matches, a generic icon and a fixed
                                            // unknown-name label are used, and the row is still
                                            // added.
                                            if (queryResults is not null)
                                            {
                                                username = queryResults.UserName;
                                                senderIcon = await DravaRen.Helpers.SCUtility.Instance.GetUserTImageSourceByGuidAsync(queryResults.RowKey);
                                            }
                                            else
                                            {
                                                senderIcon = ImageSource.FromFile($"user_b_96.png");
                                                username = "알수없음";
                                            }
                                        }
                                        break;
                                }

                                // Content and ContentMore are joined before stripping; a null part
                                // joins as an empty string, so a null ContentMore leaves just the
                                // content.
                                var view = new PELTAVIAMessageItemViewModel(entity, true)
                                {
                                    Guid = entity.RowKey,
                                    Command = PELTAVIAMessageItemCommand,
                                    TitleText = entity.Title,
                                    ContentToDisplayText = GetTextFromHTML(entity.Content + entity.ContentMore),
                                    ContentText = entity.Content + entity.ContentMore,
                                    DateText = DateTimeFormat.EasyFormat(entity.RegisterationTimeStamp, DateTimeKind.Utc),
                                    SenderIcon = senderIcon,
                                    SenderName = username,
                                    Entity = entity,
                                    Option = "Found"
                                };

                                // Only the UserMessage and Event partitions get a kind colour and
                                // icon; any other partition keeps whatever the item constructor
                                // sets.
                                switch (view.Entity.PartitionKey)
                                {
                                    case "UserMessage":
                                        {
                                            view.MsgKColor = Colors.Black;
                                            view.MsgKIcon = ImageSource.FromFile("message_c_96.png");

                                            switch (view.Entity.Status)
                                            {
                                                case "Read":
                                                // "Read" and any unrecognised status share the read
                                                // look.
                                                default:
                                                    {
                                                        view.IconFuncInfo = ImageSource.FromFile($"content_b_64.png");
                                                        view.MsgKind = "읽은메세지";
                                                    }
                                                    break;
                                                case "Received":
                                                    {
                                                        view.IconFuncInfo = ImageSource.FromFile($"new_c_96.png");
                                                        view.MsgKind = "받은메세지";
                                                    }
                                                    break;
                                                case "Sent":
                                                    {
                                                        view.IconFuncInfo = ImageSource.FromFile($"blog_64.png");
                                                        view.MsgKind = "보낸메세지";
                                                    }
                                                    break;
                                            }

                                        }
                                        break;
                                    case "Event":
                                        {
                                            view.MsgKColor = Colors.Red;
                                            view.MsgKIcon = ImageSource.FromFile("comment_w_64.png");
                                            // Event rows get no IconFuncInfo here.
                                            view.MsgKind = "Event";
                                        }
                                        break;
                                }

                                // Only "Read" counts as read; "Sent", "Received" and anything else
                                // start unread.
                                switch (view.Entity.Status)
                                {
                                    case "Received":
                                    default:
                                        {
                                            view.IsRead = false;
                                        }
                                        break;
                                    case "Read":
                                        {
                                            view.IsRead = true;
                                        }
                                        break;
                                }

                                // Insertion keeps the list newest first. For example, with listed
                                // times 10:00, 09:00 and 08:00 and a new 08:30 row, the rows newer
                                // than it are 10:00 and 09:00; the last of those sits at index 1,
                                // so the new row goes in at index 2. A row with nothing newer goes
                                // to the top, and an equal time counts as not newer, so a new row
                                // lands above a listed one with the same time.
                                var latestItem = PELTAVIAMessageList.Where(s => s.Entity.RegisterationTimeStamp > view.Entity.RegisterationTimeStamp).LastOrDefault();
                                if (latestItem is not null)
                                {
                                    var latestIndex = PELTAVIAMessageList.IndexOf(latestItem);
                                    if (latestIndex == -1)
                                    {
                                        PELTAVIAMessageList.Add(view);
                                    }
                                    else
                                    {
                                        PELTAVIAMessageList.Insert(latestIndex + 1, view);
                                    }
                                }
                                else
                                {
                                    PELTAVIAMessageList.Insert(0, view);
                                }
                                continue;
                            }
                        // Builds rows the same way as the PELTAVIAUser branch. Only DateText
                        // differs: it uses the local long date instead of
                        // DateTimeFormat.EasyFormat.
                        case "RensaTix":
                            {
                                ImageSource senderIcon = null;
                                var username = string.Empty;
                                switch (entity.Sender)
                                {
                                    case "System":
                                        {
                                            senderIcon = ImageSource.FromFile($"admin_48.png");
                                            username = "관리자";
                                        }
                                        break;
                                    case "PELTAVIARobot":
                                        {
                                            senderIcon = ImageSource.FromFile($"axirobot_b_96.png");
                                            username = "로봇";
                                        }
                                        break;
                                    default:
                                        {
                                            string[] columns = ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"];

                                            var queryResults =
                                                await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == entity.Sender || e.UserID == entity.Sender, columns);

                                            if (queryResults is not null)
                                            {
                                                username = queryResults.UserName;
                                                senderIcon = await DravaRen.Helpers.SCUtility.Instance.GetUserTImageSourceByGuidAsync(queryResults.RowKey);
                                            }
                                            else
                                            {
                                                senderIcon = ImageSource.FromFile($"user_b_96.png");
                                                username = "알수없음";
                                            }
                                        }
                                        break;
                                }
                                var view = new PELTAVIAMessageItemViewModel(entity, true)
                                {
                                    Guid = entity.RowKey,
                                    Command = PELTAVIAMessageItemCommand,
                                    TitleText = entity.Title,
                                    ContentToDisplayText = GetTextFromHTML(entity.Content + entity.ContentMore),
                                    ContentText = entity.Content + entity.ContentMore,
                                    DateText = entity.RegisterationTimeStamp.ToLocalTime().Date.ToLongDateString(),
                                    SenderIcon = senderIcon,
                                    SenderName = username,
                                    Entity = entity,
                                    Option = "Found"
                                };

                                switch (view.Entity.PartitionKey)
                                {
                                    case "UserMessage":
                                        {
                                            view.MsgKColor = Colors.Black;
                                            view.MsgKIcon = ImageSource.FromFile("message_c_96.png");

                                            switch (view.Entity.Status)
                                            {
                                                case "Read":
                                                default:
                                                    {
                                                        view.IconFuncInfo = ImageSource.FromFile($"content_b_64.png");
                                                        view.MsgKind = "읽은메세지";
                                                    }
                                                    break;
                                                case "Received":
                                                    {
                                                        view.IconFuncInfo = ImageSource.FromFile($"new_c_96.png");
                                                        view.MsgKind = "받은메세지";
                                                    }
                                                    break;
                                                case "Sent":
                                                    {
                                                        view.IconFuncInfo = ImageSource.FromFile($"blog_64.png");
                                                        view.MsgKind = "보낸메세지";
                                                    }
                                                    break;
                                            }
                                        }
                                        break;
                                    case "Event":
                                        {
                                            view.MsgKColor = Colors.Red;
                                            view.MsgKIcon = ImageSource.FromFile("comment_w_64.png");
                                            view.MsgKind = "Event";
                                        }
                                        break;
                                }

                                switch (view.Entity.Status)
                                {
                                    case "Received":
                                    default:
                                        {
                                            view.IsRead = false;
                                        }
                                        break;
                                    case "Read":
                                        {
                                            view.IsRead = true;
                                        }
                                        break;
                                }

                                var latestItem = PELTAVIAMessageList.Where(s => s.Entity.RegisterationTimeStamp > view.Entity.RegisterationTimeStamp).LastOrDefault();
                                if (latestItem is not null)
                                {
                                    var latestIndex = PELTAVIAMessageList.IndexOf(latestItem);
                                    if (latestIndex == -1)
                                    {
                                        PELTAVIAMessageList.Add(view);
                                    }
                                    else
                                    {
                                        PELTAVIAMessageList.Insert(latestIndex + 1, view);
                                    }
                                }
                                else
                                {
                                    PELTAVIAMessageList.Insert(0, view);
                                }
                                continue;
                            }
                        case "ObroLix":
                            {
                                continue;
                            }
                        default:
                            {
                                continue;
                            }
                    }

                }

                // Items no stored message matched (deleted in table storage) leave the list.
                var notFoundItems = PELTAVIAMessageList.Where(s => s.Option == "NotFound").ToList();
                // The ToList above copies the matches, so removing them from the collection inside
                // this loop does not disturb the enumeration.
                if (notFoundItems.Any())
                {
                    foreach (var item in notFoundItems)
                    {
                        PELTAVIAMessageList.Remove(item);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops the reconcile part way and skips the sweep, so a failed load
                // removes no row. Rows not yet reached keep Option "NotFound" until the next load
                // marks them again.
                Trace.WriteLine($"LoadPELTAVIAMessageList Exception=" + e.Message);
                LogHelper.CreateLogWithException("Error", GetType().Name, e);
            }
            // Reset after both success and failure.
            IsBusy = false;
        }
    }

    /// <summary>
    /// Cancels the loop's token without waiting for the loop; it ends at its next wait, or when
    /// running work observes the token.
    /// </summary>
    void StopPeriodicWork()
    {
        try
        {
            // The null-conditional covers the first start, when no source exists yet.
            _periodicCts?.Cancel();
            _periodicTask = null;
        }
        catch
        {
            // ignore
        }
    }

    /// <summary>
    /// Any previous loop is cancelled before a new source and loop are made, so calls through here
    /// keep a single loop. The method returns at once; the loop runs on the thread pool via
    /// Task.Run, which is why the reload work posts to the main thread.
    /// </summary>
    void StartPeriodicWork(TimeSpan interval, Func<CancellationToken, Task> work)
    {
        StopPeriodicWork();

        _periodicCts = new CancellationTokenSource();

        _periodicTask = Task.Run(async () =>
        {
            try
            {
                // The using declaration disposes the timer when the loop exits by any path.
                using var timer = new PeriodicTimer(interval);

                // WaitForNextTickAsync throws on cancellation rather than returning false, and the
                // outer catch ends the loop quietly.
                while (await timer.WaitForNextTickAsync(_periodicCts.Token))
                {
                    try
                    {
                        // 여기서 실제 실행 시간이 normal 보다 길어지면,
                        // 다음 틱은 실패·코얼레스 되면서 "그 다음에" 실행됨.
                        await work(_periodicCts.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation raised by the work itself also ends the loop, not just the
                        // current tick.
                        return;
                    }
                    catch (Exception ex)
                    {
                        // 에러나도 타이머는 계속 돌게, 로깅만 하고 넘어감
                        Trace.WriteLine("Periodic error: " + ex.Message);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // StopPeriodicWork() 호출 시 정상 종료
            }
        });
    }
}
