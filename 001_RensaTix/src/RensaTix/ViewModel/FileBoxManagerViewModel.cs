/*
 * Backs a file-box page. Stored file records are loaded from local storage into FileBoxItems, and
 * a subset filtered by file name is mirrored into FilteredFileBoxItems, which the view shows.
 * NavigateCommand handles page-level actions; FileBoxItemCommand, which is handed to every item,
 * handles single selection. The item marked IsSelected in the filtered list is the target of Open,
 * Share and Delete. A "FileBox" message triggers a reload, and the upload and download helpers
 * report their progress through the ItemProg properties.
 */
using Azure;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using FFImageLoading;
using RensaTix.Model;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DravaRen.Data;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using Syncfusion.Maui.DataSource.Extensions;
using Syncfusion.Maui.Inputs;
using RensaTix.Helpers;

namespace RensaTix.ViewModel
{
    public partial class FileBoxManagerViewModel : ObservableObject
    {
        /// <summary>
        /// Holds item view models under a date label; the base constructor fills the group from the
        /// passed collection.
        /// </summary>
        public class GroupedFileItems : ObservableCollection<FileBoxItemViewModel>
        {
            public string FileDate { get; set; }
            public GroupedFileItems(string name, ObservableCollection<FileBoxItemViewModel> fileitem) : base(fileitem)
            {
                FileDate = name;
            }
        }
        /// <summary>
        /// Set true when a load starts; cleared after the first twenty new items arrive and again
        /// when the load ends.
        /// </summary>
        [ObservableProperty]
        bool _isBusy;
        [ObservableProperty]
        bool _isItemProgEnable;
        /// <summary>
        /// Progress position for uploads and downloads; ItemProgMax is set to 100 there, so this
        /// value is a percentage.
        /// </summary>
        [ObservableProperty]
        int _itemProgIndex;
        [ObservableProperty]
        int _itemProgMax;
        [ObservableProperty]
        string _itemProgText = string.Empty;
        /// <summary>
        /// Turns true only after the first load started by "OnAppearing" has finished.
        /// </summary>
        [ObservableProperty]
        bool _IsLoaded;
        /// <summary>
        /// 파일 보관함 검색문자열
        /// </summary>
        [ObservableProperty]
        string _serachText = string.Empty;

        /// <summary>
        /// Shown by "GoMenu" or by a long press that hits an item; hidden again by Share, Delete
        /// and SaveOn.
        /// </summary>
        [ObservableProperty]
        bool _IsMainMenuVisible;

        /// <summary>
        /// InitPage has no await of its own, so all commands, collections and the message
        /// registration exist by the time the constructor returns.
        /// </summary>
        public FileBoxManagerViewModel()
        {
            InitPage();
        }

        /// <summary>
        /// 리스트 중 선택된 항목
        /// </summary>
        public FileBoxItemViewModel SelectedFileBoxItemViewModel => FilteredFileBoxItems.Where(x => x.IsSelected).FirstOrDefault();

        /// <summary>
        /// Master list rebuilt by LoadFileBoxContent; every add or remove re-runs ApplyFilter
        /// through the CollectionChanged handler, except while a load has that handler detached.
        /// </summary>
        public ObservableCollection<FileBoxItemViewModel> FileBoxItems { get; set; }

        /// <summary>
        /// Rebuilt from FileBoxItems by ApplyFilter and never edited directly, so the selection
        /// commands only reach items that pass the filter.
        /// </summary>
        public ObservableCollection<FileBoxItemViewModel> FilteredFileBoxItems { get; set; }

        public ICommand NavigateCommand { get; set; }
        public ICommand FileBoxItemCommand { get; set; }
        private async void InitPage()
        {
            // Dispatches on a string parameter; the can-execute delegate returns true for every
            // value.
            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "OnAppearing":
                        // The yield and the 500 ms delay hand control back to the caller before
                        // the load begins.
                        await Task.Yield();

                        await Task.Delay(500);

                        await LoadFileBoxContent();

                        IsLoaded = true;
                        break;
                    case "GoMenu":
                        IsMainMenuVisible = true;
                        break;
                    case "DoSerach":
                        // Both search actions read the current search text inside ApplyFilter, so
                        // the parameter carries no query.
                        ApplyFilter();
                        break;
                    case "TextChanged":
                        ApplyFilter();
                        break;
                    case "Open":
                        // Nothing happens when no item is selected or when the selected item's
                        // file is not on disk.
                        FileBoxItemViewModel model = FilteredFileBoxItems.Where(item => item.IsSelected).FirstOrDefault();
                        if (model != null)
                        {
                            if (System.IO.File.Exists(model.FilePath))
                            {
                                await Launcher.OpenAsync(new OpenFileRequest()
                                {
                                    Title = model.FileName + "열기 ",
                                    File = new ReadOnlyFile(model.FilePath)
                                });
                            }
                        }
                        break;
                    case "Share":
                        // The menu is hidden before the selection check, so it closes even when
                        // nothing is shared.
                        IsMainMenuVisible = false;
                        FileBoxItemViewModel shared = FilteredFileBoxItems.Where(item => item.IsSelected).FirstOrDefault();
                        if (shared != null)
                        {
                            if (System.IO.File.Exists(shared.FilePath))
                            {
                                await Share.RequestAsync(new ShareFileRequest
                                {
                                    Title = shared.FileName + " 공유하기",
                                    File = new ShareFile(shared.FilePath)
                                });
                            }
                        }
                        break;
                    case "Delete":
                        {
                            IsMainMenuVisible = false;
                            FileBoxItemViewModel selected = FilteredFileBoxItems.Where(item => item.IsSelected).FirstOrDefault();
                            if (selected != null)
                            {
                                // This branch removes only entries whose file still exists on
                                // disk.
                                if (System.IO.File.Exists(selected.FilePath))
                                {
                                    // The record is removed from the stored DataItem and saved
                                    // first; the matching view model is then found by Guid in the
                                    // master list rather than in the filtered one.
                                    DataItem filedb = LocalStorageController.Instance.GetFileBoxDataItem();
                                    if (filedb != null)
                                    {
                                        filedb.Items.Remove(selected.Data);
                                        LocalStorageController.Instance.SaveFileBoxDataItem();
                                        FileBoxItemViewModel removeitem = FileBoxItems.FirstOrDefault(s => s.Guid == selected.Guid);
                                        if (removeitem != null)
                                        {
                                            FileBoxItems.Remove(removeitem);
                                            ApplyFilter();
                                        }

                                    }
                                }
                            }
                        }
                        break;
                    case "SaveOn":
                        IsMainMenuVisible = false;
                        if (FilteredFileBoxItems.Where(item => item.IsSelected).FirstOrDefault() != null)
                        {


                        }
                        break;
                    case "ExitPage":
                        // The token is this instance's hash code as a string, so only recipients
                        // registered under that same token receive it; "Save" below works the same
                        // way.
                        WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new ViewActionMessage(new CommandParamData { CommandParam = "ExitPage" }), this.GetHashCode() + "");
                        break;
                    case "Save":
                        WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new ViewActionMessage(new CommandParamData { CommandParam = "Save" }), this.GetHashCode() + "");
                        break;
                }
                System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
            }, (arg) => { return true; });

            // Only CommandParamData parameters are acted on; any other parameter just reaches the
            // trace line.
            FileBoxItemCommand = new AsyncRelayCommand<object>(async (param) =>
            {
                if (param is CommandParamData)
                {
                    var one = param as CommandParamData;
                    System.Diagnostics.Trace.WriteLine($"CommandParamData = {one.Guid} {one.CommandParam} {one.CommandSubParam}");
                    switch (one.CommandParam)
                    {
                        case "LongPressSelect":
                            {
                                // Single selection: the item with the matching Guid is selected
                                // and every other item is cleared. An unknown Guid leaves item
                                // null, which clears all of them.
                                var item = FilteredFileBoxItems.Where(x => x.Guid == one.Guid).FirstOrDefault();
                                foreach (var i in FilteredFileBoxItems)
                                {
                                    if (item?.Guid == i.Guid)
                                    {
                                        i.IsSelected = true;
                                    }
                                    else
                                    {
                                        i.IsSelected = false;
                                    }
                                }

                                // The menu opens only when the long press matched an item.
                                if (item != null)
                                {
                                    IsMainMenuVisible = true;
                                }
                            }
                            break;
                        // Same selection rule as a long press, but the menu is not opened.
                        case "Select":
                            {
                                var item = FilteredFileBoxItems.Where(x => x.Guid == one.Guid).FirstOrDefault();
                                foreach (var i in FilteredFileBoxItems)
                                {
                                    if (item?.Guid == i.Guid)
                                    {
                                        i.IsSelected = true;
                                    }
                                    else
                                    {
                                        i.IsSelected = false;
                                    }
                                }
                            }
                            break;
                    }
                }


                System.Diagnostics.Trace.WriteLine($"MDXContentItemCommand = {param.GetType()}");
            }, (arg) =>
            {
                if (arg is string)
                {
                    string command = (string)arg;
                    switch (command)
                    {
                        case "VoiceRecoginition":

                            break;
                    }
                }
                return true;
            });

            // The collections are created after the commands; the handler is attached so that each
            // later add or remove refilters the view.
            FileBoxItems = new ObservableCollection<FileBoxItemViewModel>();
            FilteredFileBoxItems = new ObservableCollection<FileBoxItemViewModel>();

            FileBoxItems.CollectionChanged += FileBoxItems_CollectionChanged;

            // Unregistering first means that registering this recipient again under the same token
            // cannot throw.
            WeakReferenceMessenger.Default.Unregister<ViewActionMessage, string>(this, "FileBox");
            WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, "FileBox", (r, m) =>
            {
                CommandParamData cmd = m.Value;
                // The reload changes bound collections, so it is pushed onto the main thread.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    switch (cmd?.CommandParam)
                    {
                        case "FileBoxUpdate":
                            await LoadFileBoxContent();
                            break;
                    }
                });
            });
        }

        /// <summary>
        /// Returns a stream for a file, stream or URI source. A file source with an empty path, a
        /// URI source with no URI, and any other source type yield null. The caller owns the
        /// returned stream.
        /// </summary>
        static async Task<Stream> GetStreamFromImageSourceAsync(ImageSource source, CancellationToken ct = default)
        {
            switch (source)
            {
                case FileImageSource f when !string.IsNullOrEmpty(f.File):
                    return File.OpenRead(f.File);

                case StreamImageSource s:
                    return await s.Stream(ct);

                case UriImageSource u when u.Uri is not null:
                    return await new System.Net.Http.HttpClient().GetStreamAsync(u.Uri, ct);

                default:
                    return null;
            }
        }
        /// <summary>
        /// Expects an extension with its dot, matched case-insensitively: ".JPG" gives
        /// "image/jpeg", and any unlisted extension gives "application/octet-stream".
        /// </summary>
        private string GetFileType(string fn)
        {
            switch (fn.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".png":
                    return "image/png";
                case ".gif":
                    return "image/gif";
                case ".bmp":
                    return "image/bmp";
                case ".tif":
                case ".tiff":
                    return "image/tiff";
                default:
                    return "application/octet-stream";
            }

        }
        /// <summary>
        /// Image files are used as their own icon. Other kinds use the thumbnail when it exists on
        /// disk, otherwise a bundled image. For example, "clip.MP4" with no thumbnail gives
        /// video_96.png, and a null path falls to the default branch.
        /// </summary>
        private ImageSource GetFileIcon(string fn, string thumbnail = null)
        {
            switch (System.IO.Path.GetExtension(fn)?.ToLower())
            {
                case ".svg":
                case ".jpg":
                case ".png":
                case ".gif":
                case ".bmp":
                case ".tif":
                case ".jpeg":
                case ".tiff":
                    return ImageSource.FromFile(fn);

                case ".mp4":
                case ".mov":
                case ".mkv":
                case ".avi":
                case ".wmv":
                case ".webm":
                    if (!string.IsNullOrEmpty(thumbnail) && System.IO.File.Exists(thumbnail))
                    {
                        return ImageSource.FromFile(thumbnail);
                    }
                    return ImageSource.FromFile("video_96.png");
                case ".pdf":
                    if (!string.IsNullOrEmpty(thumbnail) && System.IO.File.Exists(thumbnail))
                    {
                        return ImageSource.FromFile(thumbnail);
                    }
                    return ImageSource.FromFile("pdf_100.png");

                case ".tar":
                case ".zip":
                case ".rar":
                case ".gz":
                    if (!string.IsNullOrEmpty(thumbnail) && System.IO.File.Exists(thumbnail))
                    {
                        return ImageSource.FromFile(thumbnail);
                    }
                    return ImageSource.FromFile("file_b_96.png");
                // default는 문서 타입
                default:
                    if (!string.IsNullOrEmpty(thumbnail) && System.IO.File.Exists(thumbnail))
                    {
                        return ImageSource.FromFile(thumbnail);
                    }
                    return ImageSource.FromFile("file_b_96.png");
            }
        }
        /// <summary>
        /// Keeps the filtered list in step with every change to the master list.
        /// </summary>
        private void FileBoxItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ApplyFilter();
        }
        private void ApplyFilter()
        {
            // Reads the backing field, so it sees the same text the bound property holds. The
            // query is trimmed, so " rep " is searched as "rep".
            string query = (_serachText ?? string.Empty).Trim();
            StringComparison compare = StringComparison.OrdinalIgnoreCase;

            List<FileBoxItemViewModel> items;
            if (string.IsNullOrEmpty(query))
            {
                items = FileBoxItems.ToList(); // 검색어 없으면 전체 유지
            }
            else
            {
                // Case-insensitive substring match on FileName: "rep" matches "Report.pdf". Items
                // with an empty name are dropped only when there is a query.
                items = FileBoxItems
                    .Where(x =>
                        !string.IsNullOrEmpty(x.FileName) &&
                        x.FileName.IndexOf(query, compare) >= 0)
                    .ToList();
            }

            // 필터 결과 다시 채우기
            FilteredFileBoxItems.Clear();
            // Items are re-added in master-list order, so the filtered list keeps the load order.
            foreach (var item in items)
                FilteredFileBoxItems.Add(item);
        }
        /// <summary>
        /// Linear search by Guid over the master list; returns null when nothing matches.
        /// </summary>
        private FileBoxItemViewModel GetFileBoxItemModel(string guid)
        {
            foreach (var item in FileBoxItems)
            {
                if (item.Guid == guid)
                {
                    return item;
                }
            }
            return null;
        }
        private async Task LoadFileBoxContent()
        {
            await Task.Delay(100);
            IsBusy = true;
            // Detaching the handler stops every Add from rebuilding the filtered list during the
            // load.
            FileBoxItems.CollectionChanged -= FileBoxItems_CollectionChanged;
            DataItem filedb = LocalStorageController.Instance.GetFileBoxDataItem();
            if (filedb != null)
            {
                // Mark-and-sweep reconcile: every entry starts as "NotFound", each stored record
                // marks its matches "Found", and entries still unmarked are removed afterwards.
                foreach (var existing in FileBoxItems)
                {
                    existing.Option = "NotFound";
                }
                foreach (DataItem item in filedb.Items)
                {
                    var s = FileBoxItems.Where(s => s.Guid == item.Guid);
                    // An existing entry keeps its view model, and with it its IsSelected state,
                    // across reloads.
                    if (s.Any())
                    {
                        s.ForEach(s =>
                        {
                            s.Option = "Found";
                        });
                    }
                    else
                    {
                        // HasFileInfo is true for every kind except images. The icon comes from
                        // the stored path and thumbnail.
                        FileBoxItemViewModel add = new FileBoxItemViewModel(item)
                        {
                            Guid = item.Guid,
                            Command = FileBoxItemCommand,
                            HasFileInfo = FileTypeHelper.GetFileKind(DataItemHelper.GetString(item, "FileName")) != FileMediaKind.Image ? true : false,
                            FileIcon = GetFileIcon(DataItemHelper.GetString(item, "FilePath"), DataItemHelper.GetString(item, "ThumbnailImage")),
                            FileName = DataItemHelper.GetString(item, "FileName"),
                            FilePath = DataItemHelper.GetString(item, "FilePath"),
                        };
                        var date = DataItemHelper.GetDateTime(item, "FileDate");
                        // The stored date is formatted as UTC.
                        add.FileDate = DateTimeFormat.EasyFormat(date.Item2.Value, System.DateTimeKind.Utc);
                        add.FileSize = FileSizeFormat.ByteSize(DataItemHelper.GetInt(item, "FileSize"));
                        add.Data = item;
                        add.Option = "Found";
                        FileBoxItemViewModel i = add;
                        FileBoxItems.Add(i);

                        // Runs only when an add brings the count to exactly 20. The first batch is
                        // then shown and IsBusy cleared, followed by a one-second pause. If the
                        // list already held 20 or more entries, this never fires.
                        if (FileBoxItems.Count == 20)
                        {
                            ApplyFilter();
                            IsBusy = false;
                            await Task.Delay(1000);
                        }
                    }
                }
            }
            // Removing after the loop avoids changing FileBoxItems while it is being enumerated
            // above.
            var neddReomves = FileBoxItems.Where(s => s.Option == "NotFound").ToList();
            if (neddReomves.Any())
            {
                foreach (var r in neddReomves)
                {
                    FileBoxItems.Remove(r);
                }
            }
            // The handler is reattached before the final filter, so later changes refilter again.
            FileBoxItems.CollectionChanged += FileBoxItems_CollectionChanged;
            ApplyFilter();
            var selected = FilteredFileBoxItems.Where(e => e.IsSelected).FirstOrDefault();
            if (selected != null)
            {
                // Sent without a token, so it goes to recipients registered on the default
                // channel; it happens only when a selection survived the reload.
                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ScrollTo", Guid = selected.Guid }));
            }

            IsBusy = false;
        }
        /// <summary>
        /// 서버에 올리기
        /// </summary>
        private async Task<bool> UploadFileOnSSAzureContainer(string path, string blob, string container, string blobtodelete = null)
        {
            // Returns false without contacting the server when the local file does not exist.
            if (System.IO.File.Exists(path))
            {
                // 업로드
                long filesize = new System.IO.FileInfo(path).Length;
                // The file's MD5 travels as blob metadata under "contentmd5".
                var md5 = Utility.checkMD5(path);
                var metadata = new Dictionary<string, string>();
                metadata.Add("contentmd5", md5);
                // 파일 진행 표시 
                IsItemProgEnable = true;
                ItemProgMax = 100;

                await Task.Yield();
                ItemProgText = "전송중입니다.";
                // Progress callback. For example, 512 of 2048 bytes sent gives 25. Files of zero
                // length skip it, and the updates are posted to the main thread.
                var properties = await ObroLixServiceManager.Instance.UploadFileToContainerAsync(path, blob, container, new Progress<long>(finishedBytes =>
                {
                    if (filesize <= 0)
                        return;
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        ItemProgText = $"{finishedBytes * 100 / filesize} % 전송중...";
                        ItemProgIndex = (int)((finishedBytes * 100) / filesize);
                    });

                }), metadata);
                if (properties)
                {
                    // An old blob is removed only after the new one is uploaded, so a failed
                    // upload keeps the old copy on the server.
                    if (!string.IsNullOrEmpty(blobtodelete) && blobtodelete != blob)
                    {
                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blobtodelete, container);
                    }
                    // Progress is hidden before returning true; the failure path below hides it as
                    // well.
                    ItemProgText = "전송중입니다.";
                    IsItemProgEnable = false;
                    return true;
                }
            }

            IsItemProgEnable = false;
            return false;
        }
        /// <summary>
        /// 서버에서 다운로드
        /// </summary>
        private async Task<bool> DownloadFileOnSSAzureContainer(string dnfile, string blobname, string conatiner)
        {
            // Any exception is turned into a false result with progress hidden.
            try
            {
                IsItemProgEnable = true;
                ItemProgMax = 100;

                await Task.Yield();
                // This callback sets the progress properties directly, without posting to the main
                // thread.
                var result = await ObroLixServiceManager.Instance.DownloadFileFromContainerAsync(dnfile, blobname, conatiner, (s) =>
                {
                    // Percentage of bytes transferred: 300 of 1200 bytes gives 25.
                    ItemProgText = $"{s.TransferByte * 100 / s.TotalByte}% 다운로드중...";
                    ItemProgIndex = (int)((s.TransferByte * 100) / s.TotalByte);
                });

                IsItemProgEnable = false;
                return result;
            }
            catch (Exception e)
            {
                IsItemProgEnable = false;
                return false;
            }
        }
    }
}
