using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.Views.SelviMex
{
    // The story a feed post belongs to (set by the social feed and the social book when they build
    // the item; read by their comment commands).
    public partial class SelviMexContentViewItemViewModel
    {
        public SelviMexDataEntity OwnerEntity { get; set; }
    }
}
