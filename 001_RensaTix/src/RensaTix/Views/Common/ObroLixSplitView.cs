using RensaTix.ViewModel;

namespace RensaTix.Views.Common;

/// <summary>
/// The shell item of an objet's chat room: route "Chat.{objet RowKey}", the room's page (made when
/// first shown) as its one content, and the objet's model (a RensaTixObjetViewModel) as ViewModel.
/// </summary>
public partial class ObroLixSplitView : ShellItem
{
    public ObroLixSplitView(RensaTixObjetViewModel viewModel, DataTemplate content)
    {
        ViewModel = viewModel;
        Route = $"Chat.{viewModel.ObroLixEntity.RowKey}";
        Title = viewModel.ObroLixEntity.Title;
        Items.Add(new ShellSection { Items = { new ShellContent { ContentTemplate = content } } });
    }

    public object ViewModel { get; }
}
