/*
 * Builds the two item template selectors this resource dictionary exposes and registers them under
 * string keys. Each slot gets a DataTemplate whose factory creates a generated template object and
 * calls its LoadDataTemplate, so the view tree is built each time the template is instantiated
 * rather than when the dictionary loads. Most of those template objects receive this dictionary as
 * root. Several block kinds share one DataTemplate instance, so changing a shared template changes
 * every kind it serves.
 */
using Microsoft.Maui.Controls;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    public SelviMexResourceDictionary()
    {
        // Runs before the selectors are built, since the end-of-book slot below is read from this
        // instance rather than created here.
        InitializeComponent();

        // The story blocks' templates are generated loaders: each goes in the selector slots of the
        // block kinds its bindings read.
        var titleTemplate = new DataTemplate(() => new BookTitleTemplate { root = this }.LoadDataTemplate());
        // Unlike the other story templates built here, the chapter and image-list loaders are
        // given no root.
        var chapterTemplate = new DataTemplate(() => new BookChapterTemplate().LoadDataTemplate());
        var collectionTemplate = new DataTemplate(() => new BookContentItemTemplate { root = this }.LoadDataTemplate());
        var imageListTemplate = new DataTemplate(() => new ImageListBlockTemplate().LoadDataTemplate());
        var textTemplate = new DataTemplate(() => new TextBlockTemplate { root = this }.LoadDataTemplate());
        var commonTemplate = new DataTemplate(() => new CommonBlockTemplate { root = this }.LoadDataTemplate());
        var videoTemplate = new DataTemplate(() => new VideoBlockTemplate { root = this }.LoadDataTemplate());
        // Slots that differ only in layout mode point at one shared template, such as the four
        // image-list variants or the three collection slots. For those blocks the mode alone does
        // not change which loader runs.
        var selviMexItemDataTemplateSelector = new SelviMexItemDataTemplateSelector
        {
            EndofBookDataTemplate = this.SelviMexEndOfBookTemplate,
            GenericBookTitleDataTemplate = titleTemplate,
            ShortMediaBookTitleDataTemplate = titleTemplate,
            BookChapterDataTemplate = chapterTemplate,
            CollectionDataTemplate = collectionTemplate,
            CollectionFullModeDataTemplate = collectionTemplate,
            CollectionTitleDataTemplate = collectionTemplate,
            FileContainerDataTemplate = new DataTemplate(() => new FileBlockTemplate { root = this }.LoadDataTemplate()),
            ImageListBlockDataTemplate = imageListTemplate,
            ImageListBlockSlideDataTemplate = imageListTemplate,
            ImageListBlockFullListDataTemplate = imageListTemplate,
            ImageListBlockSortStoryDataTemplate = imageListTemplate,
            VideoBlockDataTemplate = videoTemplate,
            VideoShortStoryBlockDataTemplate = new DataTemplate(() => new VideoShortStoryBlockTemplate { root = this }.LoadDataTemplate()),
            HtmlBlockDataTemplate = textTemplate,
            TextBlockDataTemplate = textTemplate,
            DecoratorBlockDataTemplate = new DataTemplate(() => new DecoratorAndHeaderBlockTemplate { root = this }.LoadDataTemplate()),
            HeaderTextBlockDataTemplate = new DataTemplate(() => new DecoratorAndHeaderBlockTemplate { root = this }.LoadDataTemplate()),
            CommonBlockDataTemplate = commonTemplate,
            CommonBlockDataHorzTemplate = commonTemplate,
            FeeditemDataTemplate = new DataTemplate(() => new FeedItemTemplate { root = this }.LoadDataTemplate()),
            FeeditemDataDeskTopTemplate = new DataTemplate(() => new FeedItemDesktopTemplate { root = this }.LoadDataTemplate()),
        };
        // Registered under a string key so other XAML can find the selector by that name; any
        // lookup that still uses an old key fails after a rename.
        this.Add("selviMexItemDataTemplateSelector", selviMexItemDataTemplateSelector);

        // One video template serves both the plain and the Mac video slots.
        var feedVideoTemplate = new DataTemplate(() => new SocialFeedVideoItemTemplate { root = this }.LoadDataTemplate());
        var socialFeedItemDataTemplateSelector = new SocialFeedItemDataTemplateSelector
        {
            SocialFeedImageItemDataTemplate = new DataTemplate(() => new SocialFeedImageItemTemplate { root = this }.LoadDataTemplate()),
            SocialFeedVideoItemDataTemplate = feedVideoTemplate,
            SocialFeedMacVideoItemDataTemplate = feedVideoTemplate,
            SocialFeedWebUrlItemDataTemplate = new DataTemplate(() => new SocialFeedWebUrlItemTemplate { root = this }.LoadDataTemplate()),
            SocialFeedObroLixItemDataTemplate = LoadDataTemplate(),
        };
        // Registered by key in the same way as the story selector above.
        this.Add("socialFeedItemDataTemplateSelector", socialFeedItemDataTemplateSelector);
    }
}
