using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// A search result card for a story (ObroLixSearchManagerViewModel with kind "SelviMex"): the story
/// the story list adds when the card is picked.
/// </summary>
public partial class ObroLixViewModel
{
    public SelviMexDataEntity SelviMexEntity { get; set; }
}
