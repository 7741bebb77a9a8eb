/*
 * Presents one entity as a list item with a cover image, owner name, owner thumbnail, owner label
 * and a location icon. The entity constructor starts LoadContent, which fetches the cover image
 * and the owner's user entity through service singletons. Because these are plain auto-properties,
 * LoadContent raises change notifications for them after loading, whether it succeeds or fails.
 * Only IsSelected notifies on its own.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    public class ObroLixSimpleViewModel : ObservableObject
    {
        /// <summary>
        /// Leaves Entity and every display property unset and loads nothing.
        /// </summary>
        public ObroLixSimpleViewModel()
        {

        }
        /// <summary>
        /// LoadContent is started without being awaited, so the properties fill in after
        /// construction; a failure inside it is traced and still raises the notifications.
        /// hasmormenu is not used here.
        /// </summary>
        public ObroLixSimpleViewModel(ObroLixDataEntity entity, bool hasmormenu = true)
        {
            this.Entity = entity;
            // The returned task is discarded, so a caller cannot wait for the load to finish.
            this.LoadContent(entity);
        }
        /// <summary>
        /// These auto-properties raise no change notification when set, so a change made after
        /// binding shows only if OnPropertyChanged is raised for it.
        /// </summary>
        public string Guid { get; set; }
        public string ObjetKind { get; set; }
        public string ObjetKindName { get; set; }
        public string Mode { get; set; }
        public string Status { get; set; }
        public ImageSource CoverImage { get; set; }
        public string ObroLixName { get; set; }
        public string ObroLixDescription { get; set; }
        public string Date { get; set; }
        public string ObroLixClassCode { get; set; }
        public string ObroLixCode { get; set; }
        public string ObjetOwnerKind { get; set; }
        public string ObroLixOwnerName { get; set; }
        public ImageSource ObroLixOwnerTImage { get; set; }
        public string IconFuncGeoGeo { get; set; }
        public string IconFuncKind { get; set; }
        // PELTAVIA Objet Group
        public string IconFuncGroup { get; set; }
        // PELTAVIA Objet Community
        public string IconFuncHasCommunity { get; set; }
        public ObroLixDataEntity Entity { get; set; }
        private bool _isSelected;
        /// <summary>
        /// Notifies only on a real change, so setting the same value again raises nothing.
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

        /// <summary>
        /// Fills the display properties from the entity and the remote lookups, then notifies the
        /// six bound properties at the end.
        /// </summary>
        private async Task LoadContent(ObroLixDataEntity entity)
        {
            try
            {
            ImageSource imagesource = null;
            // An empty cover name skips the storage fetch and goes straight to the default image.
            if (string.IsNullOrEmpty(entity.CoverImage))
            {
                imagesource = null;
            }
            else
            {
                imagesource = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, entity.CoverImage);
            }
            CoverImage = imagesource;
            // The fetch may return null, and after this block CoverImage always has a value.
            if (CoverImage == null)
            {
                CoverImage = SCUtility.Instance.GetDefaultImage("ObroLix");
            }
            // "Active" and "ActiveBound" show the same location icon; any other status, including
            // null, clears it.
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
            PELTAVIAPlatformUserSignInItemEntity collabUserEntity = null;
            // With a CreatorGuid the owner is the creator's account; without one, the PartitionKey
            // is used as the owner's user key.
            if (!String.IsNullOrEmpty(entity.CreatorGuid))
            {
                collabUserEntity = await ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(entity.CreatorGuid);

                // If no user entity is found, the owner name, thumbnail and label keep their
                // earlier values.
                if (collabUserEntity != null)
                {
                    var a = await SCUtility.Instance.GetUserTImageSourceByTImage(collabUserEntity?.UserPhotoThumbnail);
                    ObroLixOwnerTImage = a;
                    ObroLixOwnerName = collabUserEntity?.UserName;
                    ObjetOwnerKind = "Commerical Collection";
                }
            }
            else
            {
                collabUserEntity = await ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(entity.PartitionKey);

                if (collabUserEntity != null)
                {
                    var a = await SCUtility.Instance.GetUserTImageSourceByTImage(collabUserEntity?.UserPhotoThumbnail);
                    ObroLixOwnerTImage = a;
                    ObroLixOwnerName = collabUserEntity?.UserName;
                    ObjetOwnerKind = "My Objet Collection";
                }
                // When a user is signed in, the label becomes one of two texts, depending on
                // whether the user's RowKey equals the entity's PartitionKey.
                if (GlobalParameters.Instance.UserEntity != null)
                {
                    if (GlobalParameters.Instance.UserEntity.RowKey == entity.PartitionKey)
                    {
                        ObjetOwnerKind = "내 오브제";
                    }
                    else
                    {
                        ObjetOwnerKind = "링크 오브제";
                    }
                }
                // These two kinds replace the owner image, name and label set above, but only in
                // the branch without a CreatorGuid.
                switch (entity.Kind)
                {
                    case "CObjetDevice":
                    case "CObjet":
                        ObroLixOwnerTImage = SCUtility.Instance.GetDefaultImage("ObroLix");
                        ObroLixOwnerName = "엑시 오브제";
                        ObjetOwnerKind = "Computing Objet";
                        break;
                    default:
                        break;
                }
            }
            }
            catch (Exception ex)
            {
                // The exception is only written to debug output, and values assigned before the
                // failure are kept.
                System.Diagnostics.Debug.WriteLine(ex);
                // Makes sure a failure before the cover image was set still leaves the default
                // image.
                if (CoverImage == null)
                {
                    CoverImage = SCUtility.Instance.GetDefaultImage("ObroLix");
                }
            }
            // Runs after success and after failure. IconFuncKind is never assigned here, so it is
            // notified with whatever value it already holds.
            OnPropertyChanged(nameof(CoverImage));
            OnPropertyChanged(nameof(ObroLixOwnerTImage));
            OnPropertyChanged(nameof(ObroLixOwnerName));
            OnPropertyChanged(nameof(ObjetOwnerKind));
            OnPropertyChanged(nameof(IconFuncGeoGeo));
            OnPropertyChanged(nameof(IconFuncKind));
        }
    }
}
