using RensaTix.ViewModel;

namespace RensaTix.Views.Common;

/// <summary>
/// The shell item of a story's editing room: route "Chat.{story RowKey}.Edit", the room's page (made
/// when first shown) as its one content, and the story's model (a SelviMexEditViewModel) as ViewModel.
/// </summary>
public partial class SelviMexEditView : ShellItem
{
    public SelviMexEditView(SelviMexEditViewModel viewModel, DataTemplate content)
    {
        ViewModel = viewModel;
        Route = $"Chat.{viewModel.SelviMexEditEntity.RowKey}.Edit";
        Title = viewModel.SelviMexEditEntity.TitleText;
        Items.Add(new ShellSection { Items = { new ShellContent { ContentTemplate = content } } });
    }

    public object ViewModel { get; }
}
