/*
 * Gives the nested template loader classes their fields, mostly a root resource dictionary and in
 * one case an empty parent-values array, and builds the file block's view. The file block loader
 * passes its own root to every file row loader it creates, so block and rows resolve resources
 * against one dictionary. Root should be set before rows are realized, because the row factory
 * reads it then.
 */
using CommunityToolkit.Maui.Behaviors;

namespace RensaTix.Views.SelviMex;

/// <summary>
/// The fields the XAML compiler hands the generated item-template loaders: the dictionary itself, and
/// the parents a StaticResource lookup walks.
/// </summary>
public partial class SelviMexResourceDictionary
{
    private sealed partial class BookTitleTemplate { internal ResourceDictionary root; }
    private sealed partial class BookChapterTemplate { internal object[] parentValues = []; }
    private sealed partial class BookContentItemTemplate { internal ResourceDictionary root; }
    private sealed partial class FileBlockTemplate { internal sealed partial class FileRowTemplate { internal ResourceDictionary root; } }

    /// <summary>
    /// The file block: its files (FileInfoItems), one row each through the file row loader; Loaded runs the
    /// block's LoadedCommand, which reads the files from the block's data; a tap sends the block's MDXContentParam,
    /// a long press its menu's LongPressedMenuCommandParamData, as the other blocks do.
    /// </summary>
    private sealed partial class FileBlockTemplate
    {
        internal ResourceDictionary root;

        internal object LoadDataTemplate()
        {
            var files = new VerticalStackLayout { Spacing = 4 };
            // The factory runs once per file item and reads root through this instance at that
            // moment, so a root set after this call still reaches rows built later.
            BindableLayout.SetItemTemplate(files, new DataTemplate(() => new FileRowTemplate { root = root }.LoadDataTemplate()));
            files.SetBinding(BindableLayout.ItemsSourceProperty, "FileInfoItems");
            var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
            // Behaviors do not inherit the layout's BindingContext, so it is bound to the layout's
            // context explicitly; without it, LoadedCommand would have no source and Loaded would
            // run nothing.
            loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: files));
            // OneTime takes the command when the context is set and does not follow later changes
            // to LoadedCommand; the touch bindings below work the same way.
            loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
            files.Behaviors.Add(loadedBehavior);
            var touchBehavior = new TouchBehavior();
            // This is the same explicit context binding as the Loaded behavior, and it is needed
            // for the same reason.
            touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: files));
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
            touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam", BindingMode.OneTime));
            // Tap and long press call the same command and differ only in their parameter, which
            // is what lets the command tell them apart.
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData", BindingMode.OneTime));
            // The duration is in milliseconds, so a press held for one second counts as a long
            // press.
            touchBehavior.LongPressDuration = 1000;
            files.Behaviors.Add(touchBehavior);
            return files;
        }
    }
    private sealed partial class CommonBlockTemplate { internal ResourceDictionary root; }
    private sealed partial class VideoShortStoryBlockTemplate { internal ResourceDictionary root; }
    private sealed partial class TextBlockTemplate { internal ResourceDictionary root; }
    private sealed partial class DecoratorAndHeaderBlockTemplate { internal ResourceDictionary root; }
    private sealed partial class FeedItemTemplate { internal ResourceDictionary root; }
    private sealed partial class FeedItemDesktopTemplate { internal ResourceDictionary root; }
    private sealed partial class SocialFeedVideoItemTemplate { internal ResourceDictionary root; }
    private sealed partial class SocialFeedWebUrlItemTemplate { internal ResourceDictionary root; }
    private sealed partial class SocialFeedImageItemTemplate { internal ResourceDictionary root; }
    private sealed partial class VideoBlockTemplate { internal ResourceDictionary root; }
    private sealed partial class DetailsTemplateLoader { internal sealed partial class ImageDetailsItemLoader { internal ResourceDictionary root; } }
}
