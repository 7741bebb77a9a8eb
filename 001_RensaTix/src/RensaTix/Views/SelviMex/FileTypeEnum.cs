namespace RensaTix.Views.SelviMex;

/// <summary>
/// The kinds of file kept for one image in the image details list.
/// </summary>
public enum FileTypeEnum
{
	Original,
	Thumbnail,
}
