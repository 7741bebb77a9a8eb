using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The access-right choices of a combo box (one entry per access group).
    /// </summary>
    public partial class GenericComboBoxAuthItemsViewModel : ObservableObject
    {
        public ObservableCollection<GenericComboBoxViewModel> ComboBoxItems { get; set; } = new();
    }
}
