namespace RensaTix.Views.ObroLix;

/// <summary>
/// The fields the XAML compiler hands the generated item-template loaders
/// (.PostingSearchCardTemplate, .TypedPostingSearchCardTemplate, .ObjetChatItemTemplate,
/// .IndexingItemTemplate): the dictionary itself, and the parents a StaticResource lookup walks.
/// </summary>
public partial class ObroLixResourceDictionary
{
    private sealed partial class aks { internal object[] parentValues = []; internal ResourceDictionary root; }
    private sealed partial class akt { internal ResourceDictionary root; }
    private sealed partial class ObjetChatItemTemplate { internal ResourceDictionary root; }
    private sealed partial class akx { internal ResourceDictionary root; }
}
