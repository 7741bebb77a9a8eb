using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>The objet an objet chat room (ObroLixSplitView) belongs to.</summary>
public partial class RensaTixObjetViewModel
{
    public RensaTixObjetViewModel(ObroLixDataEntity entity) => ObroLixEntity = entity;

    public ObroLixDataEntity ObroLixEntity { get; }
}
