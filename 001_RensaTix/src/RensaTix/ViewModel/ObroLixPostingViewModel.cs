using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// A story's posting (its dialog/story-axis design) as the story list edits it.
    /// </summary>
    public partial class ObroLixPostingViewModel : ObservableObject
    {
        [ObservableProperty] private bool _isSelected;
        [ObservableProperty] private string _storyAxisType;
        [ObservableProperty] private string _obroLixKind;
        [ObservableProperty] private string _obroLixType;
        [ObservableProperty] private string _obroLixClassCode;
        [ObservableProperty] private string _obroLixCode;
        [ObservableProperty] private ObroLixPostingViewModel _currentSelectedObroLixPostingViewModel;

        public ObroLixPostingDataEntity Entity { get; set; }

        /// <summary>The postings found for the story.</summary>
        public ObservableCollection<ObroLixPostingViewModel> Results { get; set; } = new();

        /// <summary>The dialog's text entries; the first one gives the posting's title and code.</summary>
        public ObservableCollection<ObroLixDialogTextItem> DialogTextItems { get; set; } = new();

        public Dictionary<string, string> DialogItemPropertiesDict { get; set; } = new();
        public Dictionary<string, string> DialogTextItemPropertiesDict { get; set; } = new();

        /// <summary>A new posting; it edits itself (its inner posting is itself) until one is picked.</summary>
        public ObroLixPostingViewModel()
            : this(new ObroLixPostingDataEntity())
        {
        }

        /// <summary>A posting read from or just written to the store.</summary>
        public ObroLixPostingViewModel(ObroLixPostingDataEntity entity)
        {
            Entity = entity;
            _storyAxisType = entity.StoryAxisType;
            _obroLixKind = entity.ObroLixKind;
            _obroLixType = entity.ObroLixType;
            _obroLixClassCode = entity.ObroLixClassCode;
            _obroLixCode = entity.ObroLixCode;
            DialogItemPropertiesDict = entity.DialogItemPropertiesDict ?? new();
            _currentSelectedObroLixPostingViewModel = this;
            if (!string.IsNullOrEmpty(entity.TitleText) || !string.IsNullOrEmpty(entity.DocumentCode))
                DialogTextItems.Add(new ObroLixDialogTextItem { Value = entity.TitleText, DialogCode = entity.DocumentCode });
        }
    }

    /// <summary>One text entry of a posting's dialog: its text and its dialog code.</summary>
    public class ObroLixDialogTextItem
    {
        public string Value { get; set; }
        public string DialogCode { get; set; }
    }
}
