using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Data;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// One item of a social post (an image, a video, a web link or a story/objet reference): its
    /// stored data, what is shown (cover, title, description, date, place, author), where its file
    /// is (Location "Local"/"Remote", FilePath) and what happens to it on save (Status "None",
    /// "Add", "Update", "Remove").
    /// </summary>
    public partial class PELTAVIASocialFeedDataItemViewModel : ObservableObject, IDisposable
    {
        public PELTAVIASocialFeedDataItemViewModel(DataItem data)
        {
            Data = data;
            CommandParam = new CommandParamData() { CommandParam = "Select", Guid = data?.Guid };
        }

        public DataItem Data { get; set; }

        /// <summary>Item actions (remove, select), run with a CommandParamData naming this item.</summary>
        public ICommand Command { get; set; }

        public string Status { get; set; }
        public string Kind { get; set; }
        public string Location { get; set; }
        public string FilePath { get; set; }
        public string ObroLixKind { get; set; }
        public string ObroLixGuid { get; set; }
        public bool IsContentModified { get; set; }

        [ObservableProperty] private ImageSource _coverimage;
        [ObservableProperty] private string _titleText;
        [ObservableProperty] private string _descriptionText;
        [ObservableProperty] private string _mediaDate;
        [ObservableProperty] private string _mediaPlace;
        [ObservableProperty] private string _urlText;
        [ObservableProperty] private double _aspectRatio = 4.0 / 5.0;
        [ObservableProperty] private ImageSource _userTImage;
        [ObservableProperty] private string _userName;
        [ObservableProperty] private string _iconImage;
        [ObservableProperty] private string _kindText;
        [ObservableProperty] private bool _isSelected;
        /// <summary>The size of the view the item shows in (set by the template selectors; -1: not set).</summary>
        [ObservableProperty] private double _activeViewWidth = -1;
        [ObservableProperty] private double _activeViewHeight = -1;
        [ObservableProperty] private double _viewWidth = -1;
        [ObservableProperty] private double _viewHeight = -1;
        [ObservableProperty] private double _imageViewWidth = -1;
        [ObservableProperty] private double _imageViewHeight = -1;
        [ObservableProperty] private Thickness _feedItemThickness;

        /// <summary>Run by the feed templates once the item's view has loaded, and on a swipe ("SwipeLeft"/"SwipeRight").</summary>
        public ICommand LoadedCommand { get; set; }
        public ICommand SwipeCommand { get; set; }

        /// <summary>The parameter the item's ✕ runs Command with (its tap sends CommandParam, "Select" unless set): this item's Guid.</summary>
        public CommandParamData MenuCommandParam => new CommandParamData() { CommandParam = "Remove", Guid = Data?.Guid };

        /// <summary>Set once Dispose ran: the feed's video player then lets its media go.</summary>
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
            Coverimage = null;
            UserTImage = null;
            Command = null;
        }
    }
}
