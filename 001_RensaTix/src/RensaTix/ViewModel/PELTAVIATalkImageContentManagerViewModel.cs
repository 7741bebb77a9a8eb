/*
 * The viewer gets its images when the page sends "Loaded". LoadImagesAsync first downloads the
 * bubble's missing files when the talk item says so. It then builds one ImageItem per file item,
 * in the message's order, with an "i/n" index. Current is the selected item or else the first;
 * Share and CopyTo act on it, and ItemSelected moves both the selection and the large CoverImage.
 * "WriteToSelviMex" goes to the chat under the talk item's MessageID, while "ExitPage" and "Save"
 * go to the page under this view model's hash code.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using RensaTix.Views.PELTAVIATalk;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The full-screen viewer of a chat bubble's images: the images are the message's "ImageDataItem"
    /// items, kept in the local chat folder (fetched from the Rensatix data container when missing).
    /// </summary>
    public partial class PELTAVIATalkImageContentManagerViewModel : ObservableObject
    {
        /// <summary>One image of the message.</summary>
        public partial class ImageItem : ObservableObject
        {
            public string Header { get; set; }
            public string Index { get; set; }
            /// <summary>
            /// The local cache path, set even when the file is absent; CoverImage is then null.
            /// </summary>
            public string FilePath { get; set; }
            [ObservableProperty]
            private ImageSource? _coverImage;
            [ObservableProperty]
            private bool _isSelected;
        }

        readonly PELTAVIATalkViewItemViewModel _talkItem;

        public PELTAVIATalkImageContentManagerViewModel(PELTAVIATalkViewItemViewModel talkItem)
        {
            _talkItem = talkItem;
            // Taken from the message's "Title" property; null when that is missing or not a
            // string.
            TitlText = talkItem.Data?.Properties.Get("Title") as string;
            AbstractText = talkItem.ChatMessageText;
        }

        public ObservableCollection<ImageItem> ImageItems { get; } = new();

        [ObservableProperty]
        private string? _titlText;

        /// <summary>
        /// An alias of TitlText; only TitlText raises a change notice when it changes.
        /// </summary>
        public string? Title => TitlText;

        [ObservableProperty]
        private string? _abstractText;

        [ObservableProperty]
        private ImageSource? _coverImage;

        [ObservableProperty]
        private bool _isBusy;

        [ObservableProperty]
        private bool _isMainMenuVisible;

        [ObservableProperty]
        private bool _isMultipleMode;

        /// <summary>
        /// With nothing selected, the first image counts as current; null when there are no images.
        /// </summary>
        ImageItem? Current => ImageItems.FirstOrDefault(i => i.IsSelected) ?? ImageItems.FirstOrDefault();

        [RelayCommand]
        private async Task Navigate(string param)
        {
            switch (param)
            {
                case "Loaded":
                    await LoadImagesAsync();
                    break;
                case "Unloaded":
                    break;
                case "GoMenu":
                    IsMainMenuVisible = !IsMainMenuVisible;
                    break;
                case "Share":
                    IsMainMenuVisible = false;
                    // Share and CopyTo do nothing when the current file is not on disk.
                    if (Current is ImageItem item && File.Exists(item.FilePath))
                        await Share.Default.RequestAsync(new ShareFileRequest { Title = TitlText ?? item.Header, File = new ShareFile(item.FilePath) });
                    break;
                case "CopyTo":
                    IsMainMenuVisible = false;
                    if (Current is ImageItem saved && File.Exists(saved.FilePath))
                        await SelviMexViewerViewModel.SaveToAlbum(saved.FilePath);
                    break;
                case "WriteToSelviMex":
                    // The bubble's chat (its items' MessageID channel) writes the item as its own 쓰기 menu does.
                    IsMainMenuVisible = false;
                    // Sent under the talk item's MessageID instead of this view model's token, so
                    // it reaches that chat's listeners, with the talk item's Guid as the
                    // parameter.
                    WeakReferenceMessenger.Default.Send(new MessageData { Command = param, CommandParam = _talkItem.Guid }, _talkItem.MessageID);
                    break;
                case "ExitPage":
                case "Save":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = param }), GetHashCode().ToString());
                    break;
            }
        }

        [RelayCommand]
        private void ItemSelected(ImageItem item)
        {
            // Only the passed item ends up selected; CoverImage follows it.
            foreach (var i in ImageItems)
                i.IsSelected = i == item;
            CoverImage = item.CoverImage;
        }

        async Task LoadImagesAsync()
        {
            // The load runs once: a later "Loaded" finds items already there and returns, so
            // showing the page again adds no duplicates. If the first load added none, it runs
            // again.
            if (ImageItems.Count > 0)
                return;
            IsBusy = true;
            try
            {
                if (_talkItem.MustDwoanloaded())
                {
                    foreach (var fi in FileItems())
                    {
                        var local = LocalPath(fi);
                        // Files already in the cache are skipped, so only missing ones are
                        // fetched.
                        if (File.Exists(local))
                            continue;
                        // The chat folder under the cache directory must exist before the download
                        // writes into it.
                        Directory.CreateDirectory(Path.GetDirectoryName(local)!);
                        await ObroLixServiceManager.Instance.DownloadFileFromContainerAsync(local, Path.GetFileName(local), ObroLixServiceManager.RensatixDataContainer, null);
                    }
                }
                // Listed again after the downloads; every file item gets an entry whether or not
                // its file exists.
                var files = FileItems().ToList();
                for (int i = 0; i < files.Count; i++)
                {
                    var local = LocalPath(files[i]);
                    // With 3 files, the second gets Index "2/3"; Header falls back to the local
                    // file name when FileNameOf gives null.
                    ImageItems.Add(new ImageItem
                    {
                        Header = PELTAVIATalkViewItemViewModel.FileNameOf(files[i]) ?? Path.GetFileName(local),
                        Index = $"{i + 1}/{files.Count}",
                        FilePath = local,
                        CoverImage = File.Exists(local) ? ImageSource.FromFile(local) : null,
                    });
                }
                // True only for two or more images.
                IsMultipleMode = ImageItems.Count > 1;
                CoverImage = Current?.CoverImage;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only items with a non-empty Blob count as files; with no Data or no Items the list is
        /// empty.
        /// </summary>
        IEnumerable<DataItem> FileItems() =>
            _talkItem.Data?.Items?.Where(i => !string.IsNullOrEmpty(PELTAVIATalkViewItemViewModel.Blob(i)))
            ?? Enumerable.Empty<DataItem>();

        /// <summary>
        /// The same mapping gives the download target and the display path, so they agree. Blob is
        /// non-empty here because FileItems filters on it.
        /// </summary>
        static string LocalPath(DataItem fileItem) => Path.Combine(FileSystem.CacheDirectory, "chat", PELTAVIATalkViewItemViewModel.Blob(fileItem)!);
    }
}
