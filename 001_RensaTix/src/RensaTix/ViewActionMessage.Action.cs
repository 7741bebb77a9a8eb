namespace RensaTix
{
	/// <summary>What a view model asks its page to do.</summary>
	public enum ViewAction
	{
		None,
		Back,
		Completed,
		Find,
	}

	public sealed partial class ViewActionMessage
	{
		/// <summary>The message's command (its CommandParam) as a view action; None for any other command.</summary>
		public ViewAction Action => System.Enum.TryParse(Value?.CommandParam, out ViewAction action) ? action : ViewAction.None;
	}
}
