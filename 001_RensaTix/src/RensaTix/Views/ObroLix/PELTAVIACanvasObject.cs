namespace RensaTix.Views.ObroLix;

/// <summary>
/// One saved canvas state listed by ObroLixHistoryManagerPopup.
/// </summary>
public partial class PELTAVIACanvasObject
{
}
