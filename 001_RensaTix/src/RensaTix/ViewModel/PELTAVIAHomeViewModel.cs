using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The home screen's shared lists: the story index's root entries (by category) and its
    /// columns (grouped under their root's key), which the story list offers as access choices.
    /// </summary>
    public partial class PELTAVIAHomeViewModel : ObservableObject
    {
        static readonly Lazy<PELTAVIAHomeViewModel> instance = new(() => new PELTAVIAHomeViewModel());
        public static PELTAVIAHomeViewModel Instance => instance.Value;

        public ObservableCollection<SelviMexIndexItem> SelviMexRootItems { get; } = new();
        public ObservableCollection<SelviMexIndexItem> SelviMexIndexColumnItems { get; } = new();
    }

    /// <summary>One entry of the story index: its row, its parent row, its group key, value and text.</summary>
    public class SelviMexIndexItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string Category { get; set; }
        public string DispText { get; set; }
        public string RowKey { get; set; }
        public string ParentRowKey { get; set; }
    }
}
