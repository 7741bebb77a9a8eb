using CommunityToolkit.Maui.Behaviors;

namespace RensaTix.Views.SelviMex;

/// <summary>
/// The fields the XAML compiler hands the generated item-template loaders: the dictionary itself, and
/// the parents a StaticResource lookup walks.
/// </summary>
public partial class SelviMexResourceDictionary
{
    private sealed partial class asf { internal ResourceDictionary root; }
    private sealed partial class asg { internal object[] parentValues = []; }
    private sealed partial class BookContentItemTemplate { internal ResourceDictionary root; }
    private sealed partial class ask { internal sealed partial class asl { internal ResourceDictionary root; } }

    /// <summary>
    /// The file block: its files (FileInfoItems), one row each through the file row loader; Loaded runs the
    /// block's LoadedCommand, which reads the files from the block's data; a tap sends the block's MDXContentParam,
    /// a long press its menu's LongPressedMenuCommandParamData, as the other blocks do.
    /// </summary>
    private sealed partial class ask
    {
        internal ResourceDictionary root;

        internal object LoadDataTemplate()
        {
            var files = new VerticalStackLayout { Spacing = 4 };
            BindableLayout.SetItemTemplate(files, new DataTemplate(() => new asl { root = root }.LoadDataTemplate()));
            files.SetBinding(BindableLayout.ItemsSourceProperty, "FileInfoItems");
            var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
            loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: files));
            loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
            files.Behaviors.Add(loadedBehavior);
            var touchBehavior = new TouchBehavior();
            touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: files));
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
            touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam", BindingMode.OneTime));
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData", BindingMode.OneTime));
            touchBehavior.LongPressDuration = 1000;
            files.Behaviors.Add(touchBehavior);
            return files;
        }
    }
    private sealed partial class asu { internal ResourceDictionary root; }
    private sealed partial class asx { internal ResourceDictionary root; }
    private sealed partial class asz { internal ResourceDictionary root; }
    private sealed partial class atb { internal ResourceDictionary root; }
    private sealed partial class atc { internal ResourceDictionary root; }
    private sealed partial class atg { internal ResourceDictionary root; }
    private sealed partial class atj { internal ResourceDictionary root; }
    private sealed partial class atl { internal ResourceDictionary root; }
    private sealed partial class ati { internal ResourceDictionary root; }
    private sealed partial class asw { internal ResourceDictionary root; }
    private sealed partial class DetailsTemplateLoader { internal sealed partial class ImageDetailsItemLoader { internal ResourceDictionary root; } }
}
