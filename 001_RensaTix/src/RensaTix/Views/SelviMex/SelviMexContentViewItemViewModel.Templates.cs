namespace RensaTix.Views.SelviMex;

/// <summary>What the block templates bind: the tap and long-press parameters the story page's MDXItemCommand switches on, the card's outline width.</summary>
public partial class SelviMexContentViewItemViewModel
{
    public CommandParamData MDXContentParam => new CommandParamData() { Guid = this.Guid, CommandParam = "MDXContentTapped" };
    public CommandParamData LongPressedMenuCommandParamData => new CommandParamData() { Guid = this.Guid, CommandParam = "MDXContentLongTapped" };
    public double CurrentBookItemStrokeThickness { get; set; }
}
