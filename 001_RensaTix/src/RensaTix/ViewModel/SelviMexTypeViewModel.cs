using CommunityToolkit.Mvvm.ComponentModel;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// A story type a story can be given.
    /// </summary>
    public partial class SelviMexTypeViewModel : ObservableObject
    {
    }

    /// <summary>
    /// A chapter of a story.
    /// </summary>
    public partial class SelviMexChapterViewModel : ObservableObject
    {
    }
}
