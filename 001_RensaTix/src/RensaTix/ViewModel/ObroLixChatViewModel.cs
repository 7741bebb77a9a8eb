/*
 * Wraps one ObroLixDataEntity as a bindable list item. The constructor stores the entity, builds
 * command parameter objects keyed by its RowKey, and starts LoadContent without awaiting it, so
 * the item exists before its images and owner data do. LoadContent fetches the cover image, picks
 * icon file names, looks up the owning user through ObroLixServiceManager and then raises
 * property-change notifications so bound views refresh. Update re-runs the same load for the
 * stored Entity and notifies a wider set of properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Microsoft.Maui.Controls;

using DravaRen.Helpers;

namespace RensaTix.ViewModel;

public partial class ObroLixChatViewModel : ObservableObject
{
    /// <summary>
    /// Leaves Entity, commands and command parameters unset and starts no load.
    /// </summary>
    public ObroLixChatViewModel()
    {
    }
    /// <summary>
    /// hasmormenu only decides whether MoreMneuCommandParam is built; when false it stays null.
    /// </summary>
    public ObroLixChatViewModel(ObroLixDataEntity entity, bool hasmormenu = true)
    {
        Entity = entity;

        // All three parameters carry the entity's RowKey as Guid and differ only in the
        // CommandParam string, so a handler can tell both the item and the gesture from one
        // object.
        CommandParam = new CommandParamData()
        {
            Guid = entity.RowKey,
            CommandParam = "Select"
        };

        LongPressCommandParam = new CommandParamData()
        {
            Guid = entity.RowKey,
            CommandParam = "LongPressSelect"
        };

        if (hasmormenu == true)
        {
            MoreMneuCommandParam = new CommandParamData()
            {
                Guid = entity.RowKey,
                CommandParam = "MoreMenuSelect"
            };
        }

        // The constructor does not wait for this task; values reach the UI through the
        // notifications at the end of LoadContent.
        _ = LoadContent(entity);
    }

    public string? MessageID { get; set; }

    public ICommand LoadedCommand { get; set; }

    public string Kind { get; set; }
    public string Guid { get; set; }
    public string ObjetKind { get; set; }
    public string ObjetKindName { get; set; }
    public string Mode { get; set; }

    public string Status { get; set; }

    public ImageSource? CoverImage { get; set; }

    public string? TitleText { get; set; } = null;
    public string? DescriptionText { get; set; } = null;
    public string Date { get; set; }
    public string ObroLixClassCode { get; set; }
    public string? ObroLixCode { get; set; }
    public string? ObjetOwnerKind { get; set; }
    public string? ObjetOwner { get; set; }
    public ImageSource? ObjetOwnerTImage { get; set; }

    public string? IconFuncGeoGeo { get; set; }
    public string? IconFuncKind { get; set; }
    public string? IconFuncGroup { get; set; }
    public string? IconFuncHasCommunity { get; set; }

    public ObroLixDataEntity Entity { get; set; }

    public ICommand Command { get; set; }

    public CommandParamData? CommandParam { get; set; }

    public CommandParamData? LongPressCommandParam { get; set; }

    public CommandParamData? MoreMneuCommandParam { get; set; }

    bool _isLoaded = false;

    bool _isSelected = false;
    /// <summary>
    /// Unlike the auto-properties, this raises PropertyChanged, and only when the value actually
    /// changes.
    /// </summary>
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (_isSelected != value)
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }

    private async Task LoadContent(ObroLixDataEntity entity)
    {
        // An empty or null file name skips the fetch, and a fetch that yields null falls through
        // to the default image below.
        CoverImage = string.IsNullOrEmpty(entity.CoverImage) ? null : await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, entity.CoverImage);
        if (CoverImage == null)
        {
            CoverImage = SCUtility.Instance.GetDefaultImage("ObroLix");
        }

        // Neither constructor sets Kind, so null or any unlisted value gets the same icon as
        // MyObjet.
        switch (Kind)
        {
            case "MyObjet":
                IconFuncKind = "obrolix_80.png";
                break;
            case "LinkedObjet":
                IconFuncKind = "addfavorites_96.png";
                break;
            default:
                IconFuncKind = "obrolix_80.png";
                break;
        }

        // Active and ActiveBound both show the location icon; any other status, including null,
        // sets it to null.
        switch (entity.GCStatus)
        {
            case "Active":
                IconFuncGeoGeo = "location_96.png";
                break;
            case "ActiveBound":
                IconFuncGeoGeo = "location_96.png";
                break;
            default:
                IconFuncGeoGeo = null;
                break;
        }

        PELTAVIAPlatformUserSignInItemEntity? collabUserEntity;

        // Get owner info
        if (!string.IsNullOrEmpty(entity.CreatorGuid))
        {
            // CollectionObjet의 경우  
            var usercolum = new string[] { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" };

            // A non-empty CreatorGuid is used as the owner's RowKey, and only the listed columns
            // are requested. If no user matches, the owner fields keep their earlier values.
            collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == entity.CreatorGuid, usercolum);

            if (collabUserEntity != null)
            {
                ObjetOwnerTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity?.RowKey);
                ObjetOwner = collabUserEntity?.UserName;
                ObjetOwnerKind = "Commerical Collection";
            }
        }
        else
        {

            // MyObjet의 경우
            var usercolum = new string[] { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" };

            // Without a creator, the entity's PartitionKey is used as the owning user's RowKey.
            collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == entity.PartitionKey, usercolum);

            if (collabUserEntity != null)
            {
                ObjetOwnerTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity?.RowKey);
                ObjetOwner = collabUserEntity?.UserName;
                ObjetOwnerKind = "My Objet Collection";
            }

            var userentity = GlobalParameters.Instance.UserEntity;

            if (null != userentity)
            {
                // This comparison with the signed-in user replaces the label set just above, even
                // when the lookup found no user.
                if (userentity.RowKey == entity.PartitionKey)
                {
                    ObjetOwnerKind = "내 오브제";
                }
                else
                {
                    ObjetOwnerKind = "링크 오브제";
                }
            }

            // This switches on entity.Kind, not the view model's Kind, and runs last in this
            // branch, so for these two kinds the fixed image and labels override everything
            // assigned above.
            switch (entity.Kind)
            {
                case "CObjetDevice":
                case "CObjet":
                    ObjetOwnerTImage = SCUtility.Instance.GetDefaultImage("ObroLix");
                    ObjetOwner = "엑시 오브제";
                    ObjetOwnerKind = "Computing Objet";
                    break;
                default:
                    break;
            }

        }

        // Needed because these are plain auto-properties that raise nothing when assigned.
        OnPropertyChanged("CoverImage");
        OnPropertyChanged("ObjetOwnerTImage");
        OnPropertyChanged("ObjetOwner");
        OnPropertyChanged("ObjetOwnerKind");

        OnPropertyChanged("IconFuncGeoGeo");
        OnPropertyChanged("IconFuncKind");
    }
    /// <summary>
    /// Unlike the constructor, this awaits the load, so callers know when it has finished.
    /// </summary>
    public async Task Update()
    {
        await LoadContent(Entity);

        OnPropertyChanged("CoverImage");
        // LoadContent never assigns TitleText, DescriptionText, Date or the class codes; notifying
        // them lets bindings pick up values set directly on those properties.
        OnPropertyChanged("TitleText");
        OnPropertyChanged("DescriptionText");
        OnPropertyChanged("Date");
        OnPropertyChanged("ObroLixClassCode");
        OnPropertyChanged("ObroLixCode");
        OnPropertyChanged("ObjetOwnerKind");
        OnPropertyChanged("ObjetOwner");
        OnPropertyChanged("ObjetOwnerTImage");
    }

    public string? TagData { set; get; }

    public string Option { get; set; }
}
