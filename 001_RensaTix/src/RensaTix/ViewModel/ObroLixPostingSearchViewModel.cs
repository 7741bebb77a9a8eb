/*
 * Builds a bindable list item for one search-result posting, which shows either an objet or a
 * story-book posting. The constructor stores the posting and its related objet or book record,
 * creates command parameters tagged with the posting's RowKey, and then queues LoadContent on the
 * main thread. LoadContent picks a branch from the posting's Kind, fetches the owner's user
 * record, thumbnail and cover image, fills the display properties and raises change notifications
 * for them. Update repeats that load for the stored Entity.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Windows.Input;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Security.Authentication;


namespace RensaTix.ViewModel
{
    public class ObroLixPostingSearchViewModel : ObservableObject
    {
        public string Kind { get; set; }
        public string Guid { get; set; }
        public string Distance { get; set; } = "100m";
        public ImageSource CoverImage { get; set; }
        public string ObjectKindIcon { get; set; }
        public string ObjectKindText { get; set; }

        public string Date { get; set; }
        public bool IsObroLix { get; set; } = false;
        public bool IsSelviMex { get; set; } = false;
        public string ObroLixCode { get; set; }
        public string ObroLixClassCode { get; set; }
        public string ObjetNameText { get; set; }
        public string TitleText { get; set; }
        public string DescriptionText { get; set; }
        public string Address { get; set; }
        public ImageSource UserTImage { get; set; }
        public string User { get; set;}
        public ImageSource ObjetOwnerTImage { get; set; }
        public string ObjetOwner { get; set; }
        public string ObjetOwnerKind { get; set; }
        public ObroLixPostingDataEntity Entity { get; set; }
        public ObroLixDataEntity CurrentObroLixDataEntity { get; set; }
        public SelviMexDataEntity CurrentSelviMexDataEntity { get; set; }

        public ICommand Command { get; set; }
        public ICommand MenuCommand { get; set; }
        /// <summary>
        /// Each parameter pairs the posting's RowKey with an action string such as "Select" or
        /// "LongPressSelect", so a shared command handler can tell which item was used and by which
        /// gesture.
        /// </summary>
        public CommandParamData CommandParam { get; set; }
        public CommandParamData LongPressCommandParam { get; set; }
        public CommandParamData MoreMneuCommandParam { get; set; }

        private bool _isSelected = false;
        /// <summary>
        /// Raises a notification only on a real change, so setting the same value twice does not
        /// re-trigger bindings.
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
        public string TagData { get; set; }
        public string Option { get; set; }

        private bool _isLoaded = false;
        public ObroLixPostingSearchViewModel()
        {

        }

        /// <summary>
        /// The entity argument must not be null, because its RowKey is read straight away. The
        /// objet and book entities are used only by the matching Kind branch of LoadContent.
        /// </summary>
        public ObroLixPostingSearchViewModel(ObroLixPostingDataEntity entity, ObroLixDataEntity objetentity, SelviMexDataEntity bookentity, bool hasmormenu = true)
        {
            Entity = entity;
            CurrentObroLixDataEntity = objetentity;
            CurrentSelviMexDataEntity = bookentity;
            CommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "Select" };
            LongPressCommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "LongPressSelect" };
            // When hasmormenu is false, MoreMneuCommandParam stays null.
            if (hasmormenu)
            {
                MoreMneuCommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "MoreMenuSelect" };
            }
            // The load is queued and not awaited, so the constructor returns with the display
            // fields still unset. Bindings see the values only when the notifications at the end
            // of LoadContent fire.
            Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
            {
                await LoadContent(entity);
            });
        }

        private async Task LoadContent(ObroLixPostingDataEntity entity)
        {
            // Only "ObroLix" and "SelviMex" are handled; any other Kind leaves every display field
            // unset, but the change notifications below still fire.
            switch (entity.Kind)
            {
                case "ObroLix":
                    IsObroLix = true;
                    ObjectKindIcon = "c_objet.png";
                    ObjectKindText = "오브제";
                    // A non-empty CreatorGuid makes the creator the shown owner. Otherwise the
                    // owner is looked up through the objet's PartitionKey.
                    if (!string.IsNullOrEmpty(CurrentObroLixDataEntity?.CreatorGuid))
                    {
                        // Only these columns are requested from the user table, which is enough
                        // for the name, the thumbnail and the key.
                        var props = new string[] { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" };
                        var PELTAVIAPlatformUserSignInItemEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == CurrentObroLixDataEntity.CreatorGuid, props);
                        if (PELTAVIAPlatformUserSignInItemEntity != null)
                        {
                            var UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(PELTAVIAPlatformUserSignInItemEntity?.RowKey);
                            ObjetOwnerTImage = UserTImage;
                            ObjetOwner = PELTAVIAPlatformUserSignInItemEntity?.UserName;
                            ObjetOwnerKind = "Commerical Collection";
                        }
                        PELTAVIAPlatformUserSignInItemEntity = null;
                    }
                    else
                    {
                        var props = new string[] { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" };
                        // The lambda reads CurrentObroLixDataEntity.PartitionKey directly, so this
                        // path needs a non-null objet entity.
                        var PELTAVIAPlatformUserSignInItemEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == CurrentObroLixDataEntity.PartitionKey, props);
                        if (PELTAVIAPlatformUserSignInItemEntity != null)
                        {
                            var UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(PELTAVIAPlatformUserSignInItemEntity?.RowKey);
                            ObjetOwnerTImage = UserTImage;
                            ObjetOwner = PELTAVIAPlatformUserSignInItemEntity?.UserName;
                            ObjetOwnerKind = "My Objet Collection";
                        }
                        // When a user is signed in, this overrides "My Objet Collection" by
                        // comparing the signed-in user with the posting's owner. For example, a
                        // user RowKey "A" and a posting PartitionKey "A" give "내 오브제", while "B"
                        // gives "링크 오브제". With no signed-in user, the earlier label stays.
                        if (DravaRen.Helpers.GlobalParameters.Instance.UserEntity != null)
                        {
                            if (DravaRen.Helpers.GlobalParameters.Instance.UserEntity.RowKey == entity.PartitionKey)
                            {
                                ObjetOwnerKind = "내 오브제";
                            }
                            else
                            {
                                ObjetOwnerKind = "링크 오브제";
                            }
                        }
                        // Inside the "ObroLix" case entity.Kind is always "ObroLix", so this
                        // branch never runs.
                        if (entity.Kind == "CObjetDevice" || entity.Kind == "CObjet")
                        {
                            ObjetOwnerTImage = DravaRen.Helpers.SCUtility.Instance.GetDefaultImage("ObroLix");
                            ObjetOwner = "엑시 오브제";
                            ObjetOwnerKind = "Computing Objet";
                        }
                        PELTAVIAPlatformUserSignInItemEntity = null;
                    }
                    // The objet name is set even when the user lookup found nothing, so the name
                    // and the cover do not depend on the owner record.
                    ObjetNameText =  CurrentObroLixDataEntity?.ObjetName;
                    // This reads CurrentObroLixDataEntity with a null check, so a null objet
                    // entity gets the default cover.
                    if (string.IsNullOrEmpty(CurrentObroLixDataEntity?.CoverImage))
                    {
                        // The default cover comes from the objet data container by a fixed file
                        // name.
                        CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, "CO_objet.png");
                    }
                    else
                    {
                        CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, CurrentObroLixDataEntity?.CoverImage, "coverimage");
                    }
                    break;

                case "SelviMex":
                    IsSelviMex = true;
                    ObjectKindIcon = "books_c_96.png";
                    ObjectKindText = "스토리 북";
                    {
                        var props = new string[] { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" };
                        // The book's PartitionKey may hold either the user's RowKey or their
                        // UserID, so both fields are matched. The result is not null-checked, so a
                        // miss passes a null key to the thumbnail lookup and leaves ObjetOwner
                        // null.
                        var PELTAVIAPlatformUserSignInItemEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => (e.RowKey == CurrentSelviMexDataEntity.PartitionKey) || (e.UserID== CurrentSelviMexDataEntity.PartitionKey), props);
                        var UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(PELTAVIAPlatformUserSignInItemEntity?.RowKey);
                        ObjetOwnerTImage = UserTImage;
                        ObjetOwner = PELTAVIAPlatformUserSignInItemEntity?.UserName;
                        // Unlike the objet branch, this reads CurrentSelviMexDataEntity without a
                        // null check, so a SelviMex posting needs a non-null book entity.
                        if (string.IsNullOrEmpty(CurrentSelviMexDataEntity.CoverImage))
                        {
                            // A book with no cover falls back to the same default image as an
                            // objet, taken from the objet container.
                            CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, "CO_objet.png");
                        }
                        else
                        {
                            // A custom book cover is read from the SelviMex container rather than
                            // the objet container.
                            CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, CurrentSelviMexDataEntity?.CoverImage, "coverimage");
                        }
                        PELTAVIAPlatformUserSignInItemEntity = null;
                    }
                    break;
            }
            // The display properties are plain auto-properties that raise nothing when set, so
            // these calls are the only way bindings learn of the loaded values. TitleText, Date,
            // Address, User and UserTImage are not assigned in LoadContent, so they are notified
            // with whatever values they already hold.
            OnPropertyChanged(nameof(CoverImage));
            OnPropertyChanged(nameof(TitleText));
            OnPropertyChanged(nameof(Date));
            OnPropertyChanged(nameof(Address));
            OnPropertyChanged(nameof(IsObroLix));
            OnPropertyChanged(nameof(IsSelviMex));
            OnPropertyChanged(nameof(UserTImage));
            OnPropertyChanged(nameof(User));
            OnPropertyChanged(nameof(ObjetOwnerTImage));
            OnPropertyChanged(nameof(ObjetOwner));
            OnPropertyChanged(nameof(ObjetOwnerKind));
            OnPropertyChanged(nameof(ObjectKindIcon));
            OnPropertyChanged(nameof(ObjectKindText));
            OnPropertyChanged(nameof(ObjetNameText));

        }
        /// <summary>
        /// Reloads the content for the stored Entity. Unlike the constructor, this runs on the
        /// caller's context rather than being posted to the main thread. IsObroLix and IsSelviMex
        /// are only ever set to true, so a changed Kind between loads can leave both flags true.
        /// </summary>
        public async Task Update()
        {
            await LoadContent(Entity);
            // These four properties were already notified inside LoadContent, so bindings receive
            // a second notification for each of them.
            OnPropertyChanged(nameof(CoverImage));
            OnPropertyChanged(nameof(TitleText));
            OnPropertyChanged(nameof(Date));
            OnPropertyChanged(nameof(Address));
        }
    }

}
