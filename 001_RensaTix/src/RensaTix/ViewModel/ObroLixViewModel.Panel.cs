using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// What the objet panel (ObroLixManagerViewPanelViewModel) asks of its objet card: the robot
/// connection icon, a reload from a saved entity, and the view and like counts.
/// </summary>
public partial class ObroLixViewModel
{
    /// <summary>Set while a signage robot acknowledges its connection; null clears it.</summary>
    [ObservableProperty]
    private string _iconPELTAVIARobotConnect;

    [ObservableProperty]
    private string _viewCountText = "0";

    [ObservableProperty]
    private string _likeCountText = "0";

    /// <summary>
    /// Shows the entity's saved state on the card (texts, access control, follow counts).
    /// </summary>
    public async Task LoadContent(ObroLixDataEntity entity)
    {
        if (entity == null)
            return;

        Entity = entity;
        TitleText = entity.Title;
        DescriptionText = entity.Description;
        ObjetNameText = entity.ObjetName;
        ObroLixCode = entity.ObroLixCode;
        ObroLixClassCode = entity.ObroLixClassCode;
        AccessControlText = AppUtilityHelper.GetObroLixAccessControl(entity);
        AccessControlIcon = AppUtilityHelper.GetObroLixAccessControlIcon(entity);
        FollowerText = Utility.FormattedCount(entity.FollowerCount) ?? "";
        FollowingText = Utility.FormattedCount(entity.FollowingCount) ?? "";
        Update();
        await UpdateViewAndLikeStatus();
    }

    /// <summary>
    /// Reads the objet's read count ("ObroLixRead" observation) and its "LikeIt" reactions.
    /// </summary>
    public async Task UpdateViewAndLikeStatus()
    {
        string? guid = Entity?.RowKey ?? Guid;
        if (string.IsNullOrEmpty(guid))
            return;

        var readindex = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixObservationDataEntity>(e => e.PartitionKey == guid && e.Kind == "ObroLixRead", ["IndexData"]);
        if (readindex != null)
        {
            ViewCountText = Utility.FormattedCount(readindex.IndexData) ?? "";
        }

        var likes = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixCommentDataEntity>(e => e.PartitionKey == guid && e.ObjetKind == "ObroLix" && e.Kind == "Reaction" && e.Data == "LikeIt", ["ItemGuid"]).ToListAsync();
        LikeCountText = Utility.FormattedCount(likes?.Count ?? 0) ?? "0";
    }
}
