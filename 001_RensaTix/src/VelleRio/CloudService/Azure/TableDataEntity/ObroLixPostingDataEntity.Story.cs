using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using RensaTix.ViewModel;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// A story's posting: the story's codes, the author, the posting's part number and its dialog
    /// design (stored as text columns; the dictionary and the chips live only in memory).
    /// </summary>
    public partial class ObroLixPostingDataEntity
    {
        public string ObroLixCode { get; set; }
        public string ObroLixClassCode { get; set; }
        public string ObroLixKind { get; set; }
        public string ObroLixType { get; set; }
        public string StoryAxisType { get; set; }
        public string UserAlias { get; set; }
        public string UserCode { get; set; }
        public string TitleText { get; set; }
        public string DocumentCode { get; set; }
        public string DialogItems { get; set; }
        public string DialogTextItems { get; set; }

        /// <summary>The posting's number within its story; 0 until the posting is created.</summary>
        public int ObroLixPartNo { get; set; }

        [IgnoreDataMember]
        public Dictionary<string, string> DialogItemPropertiesDict { get; set; } = new();

        [IgnoreDataMember]
        public ObservableCollection<CommonChipViewModel> ChipItems { get; set; } = new();
    }
}
