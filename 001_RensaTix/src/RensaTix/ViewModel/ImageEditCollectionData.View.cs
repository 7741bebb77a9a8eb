using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// What an image row shows in the image collection editors: its picture (the updated local
    /// file, the local file, or the blob), its place in the list and its selection, toggled by a
    /// tap or a long press.
    /// </summary>
    public partial class ImageEditCollectionData : ObservableObject
    {
        ICommand _command;

        [ObservableProperty]
        private bool _isSelected;

        [ObservableProperty]
        private string _indexText;

        [ObservableProperty]
        private double _viewWidth = -1;

        [ObservableProperty]
        private double _viewHeight = -1;

        public string CommandParam { get; set; } = "Select";
        public string LongPressCommandParam { get; set; } = "LongPress";

        public ICommand Command => _command ??= new Command<string>(_ => IsSelected = !IsSelected);

        /// <summary>The file the picture comes from now: the edited copy once there is one.</summary>
        public string CurrentFile => UpdateLocaltion == "Local" && !string.IsNullOrEmpty(UpdatedFile) ? UpdatedFile : File;

        public bool IsCurrentFileLocal => (UpdateLocaltion == "Local" && !string.IsNullOrEmpty(UpdatedFile)) || Localtion == "Local";

        public ImageSource CurrentImageSource
        {
            get
            {
                var file = CurrentFile;
                if (string.IsNullOrEmpty(file))
                    return null;
                if (IsCurrentFileLocal)
                    return ImageSource.FromFile(file);
                try
                {
                    return ImageSource.FromUri(ObroLixServiceManager.Instance.GetServiceSasUriForBlob(file, BlobContainer));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>Tells the row's views that its picture or texts changed.</summary>
        public void Refresh()
        {
            OnPropertyChanged(nameof(CurrentImageSource));
            OnPropertyChanged(nameof(TitleText));
            OnPropertyChanged(nameof(DescriptionText));
        }
    }
}
