/*
 * The player loads its video when the page sends "Loaded". LoadVideoAsync asks the talk item for
 * its file and turns the returned path into VideoSource, showing busy and indeterminate progress
 * during the wait. _file keeps that path for "Share". "ExitPage" and "Save" are only sent to the
 * page under this view model's hash code.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using RensaTix.Views.PELTAVIATalk;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The full-screen player of a chat bubble's video: the video is the message's first file,
    /// kept in the local chat folder (fetched from the Rensatix data container when missing).
    /// </summary>
    public partial class PELTAVIATalkVideoContentManagerViewModel : ObservableObject
    {
        readonly PELTAVIATalkViewItemViewModel _talkItem;
        /// <summary>
        /// Null until a load returns a path; File.Exists is false for null, so "Share" then does
        /// nothing.
        /// </summary>
        string? _file;

        public PELTAVIATalkVideoContentManagerViewModel(PELTAVIATalkViewItemViewModel talkItem)
        {
            _talkItem = talkItem;
        }

        [ObservableProperty]
        private MediaSource? _videoSource;

        [ObservableProperty]
        private bool _isBusy;

        [ObservableProperty]
        private bool _isMainMenuVisible;

        [ObservableProperty]
        private bool _isItemProgEnable;

        [ObservableProperty]
        private bool _isItemProgIndeterminate;

        [ObservableProperty]
        private double _itemProgIndex;

        [ObservableProperty]
        private double _itemProgMax = 100;

        [ObservableProperty]
        private string _itemProgText = string.Empty;

        [RelayCommand]
        private async Task Navigate(string param)
        {
            switch (param)
            {
                case "Loaded":
                    await LoadVideoAsync();
                    break;
                case "Unloaded":
                    break;
                case "GoMenu":
                    IsMainMenuVisible = !IsMainMenuVisible;
                    break;
                case "Share":
                    IsMainMenuVisible = false;
                    if (File.Exists(_file))
                        await Share.Default.RequestAsync(new ShareFileRequest { Title = _talkItem.ChatMessageText ?? Path.GetFileName(_file), File = new ShareFile(_file) });
                    break;
                case "ExitPage":
                case "Save":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = param }), GetHashCode().ToString());
                    break;
            }
        }

        async Task LoadVideoAsync()
        {
            // Once VideoSource is set, further "Loaded" events do not reload it; if no file came
            // back, the next "Loaded" tries again.
            if (VideoSource != null)
                return;
            IsBusy = true;
            IsItemProgEnable = true;
            IsItemProgIndeterminate = true;
            try
            {
                _file = await _talkItem.GetDownloadableFile();
                if (!string.IsNullOrEmpty(_file))
                    VideoSource = MediaSource.FromFile(_file);
            }
            finally
            {
                // Clears the progress and busy state even when GetDownloadableFile throws.
                IsItemProgIndeterminate = false;
                IsItemProgEnable = false;
                IsBusy = false;
            }
        }
    }
}
