using CommunityToolkit.Mvvm.ComponentModel;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// A post item's video state: whether it is a video item, whether it is playing, its source,
    /// and the parameter its tap sends.
    /// </summary>
    public partial class PELTAVIASocialFeedDataItemViewModel
    {
        [ObservableProperty] private bool _isVideoPlayMode;
        [ObservableProperty] private bool _isVideoPlay;
        [ObservableProperty] private string _videoSource;

        public CommandParamData CommandParam { get; set; }
    }
}
