namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Makes the picker's result row: the row the page builds in CreateVideoItemTemplate.
/// </summary>
internal sealed class YoutubeInfoViewItemTemplateLoader
{
	internal YoutubeVideoSelector root;

	internal object LoadDataTemplate() => root.CreateVideoItemTemplate().CreateContent();
}
