/*
 * Runs the image collection editor. NavigateCommand hands each view command to a helper that
 * changes ImageEditCollectionDataList, and ShowImageItems then refreshes the visible ImageItems
 * and renumbers them. New photos are copied into the cache and added with Action "Add". A stored
 * image is edited through a local copy and then marked "Update". Removing a stored row only marks
 * it "Remove" instead of deleting it. IsLoading and Progress report picker and download work to
 * the view.
 */
using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Views.Common;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The image collection editors' commands: "AddImage" picks photos (up to ImageSelectionCount
    /// shown), "EditImage" opens the selected image in the image editor, "RemoveImage" drops the
    /// selected ones (a picked one leaves the list, a stored one is marked "Remove"), "MoveBackward"
    /// and "MoveFroward" move the selected one a place; "Save" and "ExitPage" go to the view
    /// (token: this view model's hash code).
    /// </summary>
    public partial class ImageCollectionEditingViewModel
    {
        /// <summary>
        /// Created on the first read of NavigateCommand, so the view always binds the same command
        /// instance.
        /// </summary>
        ICommand _navigateCommand;

        [ObservableProperty]
        private bool _isLoading;

        [ObservableProperty]
        private double _progress;

        public ICommand NavigateCommand => _navigateCommand ??= new Command<string>(async (param) =>
        {
            Trace.WriteLine($"{GetType().Name} NavigateCommand = {param}");
            switch (param)
            {
                case "Loaded":
                case "Opened":
                    ShowImageItems();
                    break;
                case "AddImage":
                    await AddImagesAsync();
                    break;
                case "EditImage":
                    await EditSelectedImageAsync();
                    break;
                case "RemoveImage":
                    RemoveSelectedImages();
                    break;
                case "MoveBackward":
                    MoveSelectedImage(-1);
                    break;
                case "MoveFroward":
                    MoveSelectedImage(1);
                    break;
                case "Save":
                case "ExitPage":
                    // The token is this instance's hash code, so only the view registered with
                    // that token receives the message.
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = param }), GetHashCode().ToString());
                    break;
            }
        });

        /// <summary>Shows the rows not removed, numbered from 1.</summary>
        void ShowImageItems()
        {
            UpdateImageItems();
            // Numbers follow the order of the shown rows. For example, three visible images get
            // "1", "2" and "3" even when a "Remove" row sits between them.
            for (int i = 0; i < ImageItems.Count; i++)
            {
                ImageItems[i].IndexText = $"{i + 1}";
            }
        }

        async Task AddImagesAsync()
        {
            // Room is how many more photos are allowed. With ImageSelectionCount at 10 and 7
            // shown, at most 3 can be picked. At the limit the picker does not open.
            int room = ImageSelectionCount - ImageItems.Count;
            if (room <= 0)
                return;
            IsLoading = true;
            try
            {
                var results = await MediaPicker.Default.PickPhotosAsync(new MediaPickerOptions { SelectionLimit = room, RotateImage = false, PreserveMetaData = true });
                // A null result and null entries are skipped. Take(room) caps the count again in
                // case the picker returns more than its limit.
                foreach (var result in (results ?? new List<FileResult>()).Where(r => r is not null).Take(room))
                {
                    // Each photo is copied under a new upper-case GUID name that keeps its
                    // extension, so two picks with the same file name do not collide in the cache.
                    var file = Path.Combine(FileSystem.CacheDirectory, $"{Guid.NewGuid().ToString().ToUpper()}{Path.GetExtension(result.FileName)}");
                    using (var source = await result.OpenReadAsync())
                    using (var target = File.Create(file))
                    {
                        await source.CopyToAsync(target);
                    }
                    ImageEditCollectionDataList.Add(new ImageEditCollectionData
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Action = "Add",
                        Localtion = "Local",
                        File = file,
                        ContentType = "Image",
                        BlobContainer = DefaultBlobContainer,
                    });
                }
            }
            catch (Exception ex)
            {
                // A failed pick or copy is only traced. Photos copied before the failure stay in
                // the list, and the list is refreshed afterwards.
                Trace.WriteLine($"{GetType().Name} AddImage = {ex.Message}");
            }
            finally
            {
                IsLoading = false;
            }
            ShowImageItems();
        }

        async Task EditSelectedImageAsync()
        {
            var item = ImageItems.FirstOrDefault(s => s.IsSelected);
            if (item is null)
                return;
            var file = item.CurrentFile;
            if (!item.IsCurrentFileLocal)
            {
                // The editor opens local files: a stored image is fetched into the cache first.
                IsLoading = true;
                var local = Path.Combine(FileSystem.CacheDirectory, $"{Guid.NewGuid().ToString().ToUpper()}{Path.GetExtension(file)}");
                // Progress is a percentage: 512 of 2048 bytes gives 25, and a zero total reports
                // 0. If the download fails, the editor is not opened.
                var loaded = await ObroLixServiceManager.Instance.DownloadFileFromContainerAsync(local, file, item.BlobContainer, p => Progress = p.TotalByte > 0 ? p.TransferByte * 100d / p.TotalByte : 0);
                IsLoading = false;
                if (!loaded)
                    return;
                file = local;
            }
            var page = new ImageEditPage(file, HasTitleAndAbstractInput)
            {
                TitleText = item.TitleText,
                AbstractText = item.DescriptionText,
            };
            await Shell.Current.Navigation.PushModalAsync(page);
            // A cancelled editor leaves the row unchanged.
            if (!await page.ResultTask)
                return;
            // The editor's output is recorded when the pixels changed, or when the editor worked
            // on a downloaded copy of a stored image. In both cases the row's picture then comes
            // from the local file.
            if (page.IsImageEdited || file != item.CurrentFile)
            {
                item.UpdatedFile = page.FilePath;
                item.UpdateLocaltion = "Local";
            }
            if (HasTitleAndAbstractInput)
            {
                item.TitleText = page.TitleText;
                item.DescriptionText = page.AbstractText;
            }
            // A row added in this session keeps "Add"; any other row becomes "Update".
            if (item.Action != "Add")
            {
                item.Action = "Update";
            }
            // Raises change notices so the row's picture and texts redraw.
            item.Refresh();
        }

        void RemoveSelectedImages()
        {
            // The selection is copied first, because the loop removes rows from the backing list.
            foreach (var item in ImageItems.Where(s => s.IsSelected).ToList())
            {
                // A row picked in this session is dropped outright. A stored row is kept but
                // marked "Remove", which takes it out of the shown rows.
                if (item.Action == "Add")
                    ImageEditCollectionDataList.Remove(item);
                else
                    item.Action = "Remove";
                item.IsSelected = false;
            }
            ShowImageItems();
        }

        void MoveSelectedImage(int step)
        {
            var item = ImageItems.FirstOrDefault(s => s.IsSelected);
            if (item is null)
                return;
            var shown = ImageItems.ToList();
            // A step of -1 moves the row toward the front and 1 toward the back. Moving the first
            // row backward, or the last row forward, does nothing.
            int to = shown.IndexOf(item) + step;
            if (to < 0 || to >= shown.Count)
                return;
            // Swaps with the shown neighbour; rows marked "Remove" in between keep their places.
            var other = shown[to];
            // Positions are taken in the full list, which includes "Remove" rows. For example,
            // with shown rows A and C and a hidden B between them, A at 0 and C at 2 swap places
            // while B stays at 1.
            int a = ImageEditCollectionDataList.IndexOf(item), b = ImageEditCollectionDataList.IndexOf(other);
            ImageEditCollectionDataList[a] = other;
            ImageEditCollectionDataList[b] = item;
            ShowImageItems();
        }
    }
}
