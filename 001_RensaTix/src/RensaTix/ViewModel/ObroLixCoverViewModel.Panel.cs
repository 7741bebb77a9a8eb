namespace RensaTix.ViewModel;

/// <summary>
/// What the objet panel's item reload (ObroLixManagerViewPanelViewModel.LoadObroLixItems) keeps
/// per card: whether the card still stands for one of the objet's own items, and whether its data
/// was loaded.
/// </summary>
public partial class ObroLixCoverViewModel
{
    /// <summary>Set during a reload while the card matches one of the objet's item rows.</summary>
    public bool isMine { get; set; }

    /// <summary>True once the card holds the objet or book it shows.</summary>
    public bool IsTracked()
    {
        return CurrentObroLixDataEntity != null || Entity != null;
    }
}
