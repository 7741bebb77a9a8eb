using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DravaRen.Data;

namespace RensaTix.ViewModel
{
    /// <summary>The kind of block or section the story editor is editing.</summary>
    public enum MediaEditingKind
    {
        None,
        Title,
        Collection,
        BookChapter,
        Text,
        HtmlText,
        HeaderText,
        Decorator,
        Images,
        Video,
        Webpage,
        YoutubeVideo,
        PDFDocument,
        FileContainer,
        MapContainer,
        SelviMexLink,
        SocialFeedData,
    }

    /// <summary>Whether the story editor adds a new block or edits an existing one.</summary>
    public enum EditorModeEnum
    {
        Add,
        Edit,
    }

    /// <summary>
    /// What the story editor's file block adds to a file row (FileEditInfo.cs): the local copy of a
    /// file not uploaded yet and the row's selection, toggled by a tap or long press.
    /// </summary>
    public partial class FileEditInfo : ObservableObject
    {
        public string LocalFilePath { get; set; }

        [ObservableProperty]
        private bool _isSelected;

        public string SelectCommandparam { get; set; } = "Select";
        public string LongPressCommandparam { get; set; } = "LongPress";

        /// <summary>A tap or long press toggles the row's selection.</summary>
        [RelayCommand]
        void FileSelection(string param)
        {
            IsSelected = !IsSelected;
        }
    }

    /// <summary>
    /// A text block being edited: its text, optional title and tag, and its format (colour, size,
    /// weight, style, decoration).
    /// </summary>
    public partial class TextFormatViewModel : ObservableObject
    {
        [ObservableProperty] private string _contentText;
        [ObservableProperty] private string _titleText;
        [ObservableProperty] private string _tagText;
        [ObservableProperty] private bool _enableTitleText;
        [ObservableProperty] private Color _textColor;
        [ObservableProperty] private int _textFontSize = 12;
        [ObservableProperty] private FontAttributes _fontAttributes;
        [ObservableProperty] private TextDecorations _textDecorations;
        [ObservableProperty] private bool _enableBoldText;
        [ObservableProperty] private bool _enableItalicText;
        [ObservableProperty] private bool _enableUnderlineText;

        partial void OnEnableBoldTextChanged(bool value) => UpdateFontAttributes();
        partial void OnEnableItalicTextChanged(bool value) => UpdateFontAttributes();
        partial void OnEnableUnderlineTextChanged(bool value) => TextDecorations = value ? TextDecorations.Underline : TextDecorations.None;

        void UpdateFontAttributes()
        {
            FontAttributes = (EnableBoldText ? FontAttributes.Bold : FontAttributes.None) | (EnableItalicText ? FontAttributes.Italic : FontAttributes.None);
        }
    }

    /// <summary>
    /// Edits a set of images (a story's image block, a cover): the rows the user picks, changes
    /// and removes (ImageEditCollectionDataList, with their Action "View", "Add", "Update",
    /// "Remove") and those shown (ImageItems, all but removed ones).
    /// </summary>
    public partial class ImageCollectionEditingViewModel : ObservableObject
    {
        public ImageCollectionEditingViewModel()
        {
        }

        public ImageCollectionEditingViewModel(List<ImageEditCollectionData> list, string container)
        {
            ImageEditCollectionDataList = list ?? new List<ImageEditCollectionData>();
            DefaultBlobContainer = container;
        }

        List<ImageEditCollectionData> _imageEditCollectionDataList = new List<ImageEditCollectionData>();

        public List<ImageEditCollectionData> ImageEditCollectionDataList
        {
            get => _imageEditCollectionDataList;
            set
            {
                _imageEditCollectionDataList = value ?? new List<ImageEditCollectionData>();
                UpdateImageItems();
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ImageEditCollectionData> ImageItems { get; } = new ObservableCollection<ImageEditCollectionData>();

        public string DefaultBlobContainer { get; set; }
        public bool HasTitleAndAbstractInput { get; set; }
        /// <summary>How many images may be picked at most.</summary>
        public int ImageSelectionCount { get; set; } = 1;

        [ObservableProperty] private double _collectionViewWidth;
        [ObservableProperty] private double _collectionViewHeight;

        /// <summary>Shows every row not marked "Remove".</summary>
        public void UpdateImageItems()
        {
            ImageItems.Clear();
            foreach (var item in _imageEditCollectionDataList.Where(s => s.Action != "Remove"))
            {
                ImageItems.Add(item);
            }
        }
    }
}
