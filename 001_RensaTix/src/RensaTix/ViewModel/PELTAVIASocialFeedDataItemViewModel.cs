using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Data;

namespace RensaTix.ViewModel
{
    public partial class PELTAVIASocialFeedDataItemViewModel : ObservableObject
    {
        public PELTAVIASocialFeedDataItemViewModel(DataItem data)
        {
            Data = data;
        }

        public DataItem Data { get; set; }
    }
}
