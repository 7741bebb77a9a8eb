using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using RensaTix.Model;
using RensaTix.ViewModel;


namespace RensaTix.Views.SelviMex;

public partial class SelviMexContentViewItemViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Each field marked ObservableProperty gets a generated public property in PascalCase, here
    /// HtmlText, that raises PropertyChanged. Bindings must use that property, and the class must
    /// stay partial for the generator to add it.
    /// </summary>
//    [ObservableProperty]
//    string htmlText;
//    [ObservableProperty]
//    double contentHeight;
//    [ObservableProperty]
//    Color textBlockTextBackgroundColor;
//    [ObservableProperty]
//    Color textBlockBorderColor;
//    [ObservableProperty]
//    Thickness textBlockPadding;
//    [ObservableProperty]
//    double textBlockFontSize;
//    [ObservableProperty]
//    Color textBlockTextColor;
//    [ObservableProperty]
//    FontAttributes textBlockFontAttributes;
//    [ObservableProperty]
//    TextDecorations textBlockDecorations;
//    [ObservableProperty]
//    TextAlignment textBlockAlignment;
//    [ObservableProperty]
//    double textBlockOuterBorderThickness;
//    [ObservableProperty]
//    double textBlockBorderThickness;
//    [ObservableProperty]
//    string imageListItemIndicatorText;
    /// <summary>
    /// This position and its indicator text are separate properties, so setting one does not update
    /// the other.
    /// </summary>
//    [ObservableProperty]
//    int imageListPosition;
//    [ObservableProperty]
//    SImageDetailsViewItem selectedSImageDetailsViewItem;
//    [ObservableProperty]
//    int chapterIndex;
//    [ObservableProperty]
//    string chapterIndexText;
//    [ObservableProperty]
//    FormattedString currentFormattedText;
    /// <summary>
    /// Replacing the whole collection raises a property change, while adding or removing items is
    /// reported by ObservableCollection itself.
    /// </summary>
//    [ObservableProperty]
//    ObservableCollection<PELTAVIASocialFeedDataItemViewModel> peltaViaSocialFeedDataItemList;
//    [ObservableProperty]
//    bool isFeedItemVideoVisible;
//    [ObservableProperty]
//    bool shouldLoopPlayback;
//    [ObservableProperty]
//    int feedPosition;
//    [ObservableProperty]
//    PELTAVIASocialFeedDataItemViewModel selectedSocialFeedItem;
//    [ObservableProperty]
//    bool isDeskTopMode;
//    [ObservableProperty]
//    bool isPrevButtonEnable;
//    [ObservableProperty]
//    bool isNextButtonEnable;
//    [ObservableProperty]
//    bool isFeedVideoPlayMode;
//    [ObservableProperty]
//    bool hasFeedItemMedia;
//    [ObservableProperty]
//    string feedItemIndicatorText;
//    [ObservableProperty]
//    bool isVideoAutoPlay;
//    [ObservableProperty]
//    bool isTimeLineStoryMode;
//    [ObservableProperty]
//    string dateText;
}
