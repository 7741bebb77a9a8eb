namespace RensaTix.Views.ObroLix;

/// <summary>
/// The fields the XAML compiler hands the generated item-template loaders
/// (.PostingSearchCardTemplate, .TypedPostingSearchCardTemplate, .ObjetChatItemTemplate,
/// .IndexingItemTemplate): the dictionary itself, and the parents a StaticResource lookup walks.
/// </summary>
public partial class ObroLixResourceDictionary
{
    private sealed partial class PostingSearchCardTemplate { internal object[] parentValues = []; internal ResourceDictionary root; }
    private sealed partial class TypedPostingSearchCardTemplate { internal ResourceDictionary root; }
    private sealed partial class ObjetChatItemTemplate { internal ResourceDictionary root; }
    private sealed partial class IndexingItemTemplate { internal ResourceDictionary root; }
}
