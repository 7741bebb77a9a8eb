using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>The story a story chat room (SelviMexEditView, SelviMexEditReadView) belongs to.</summary>
public partial class SelviMexEditViewModel
{
    public SelviMexEditViewModel(SelviMexDataEntity entity) => SelviMexEditEntity = entity;

    public SelviMexDataEntity SelviMexEditEntity { get; }
}
