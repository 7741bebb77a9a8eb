using CommunityToolkit.Mvvm.ComponentModel;

namespace RensaTix.ViewModel
{
    public partial class TextFormatViewModel
    {
        /// <summary>Whether the text block keeps its tag (TagText) when saved.</summary>
        [ObservableProperty] private bool _enableTagText;
    }
}
