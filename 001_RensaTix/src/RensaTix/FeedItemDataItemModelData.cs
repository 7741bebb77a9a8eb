/*
 * Holds one feed entry as flat display strings alongside a SelviMex entity, its item entity, a
 * user entity and a DravaRen DataItem. There is no logic; every property is a plain auto-property
 * that starts null until a caller sets it.
 */
using VelleRio.CloudService.Azure.TableDataEntity;

using DravaRen.Data;

namespace RensaTix
{
    public class FeedItemDataItemModelData
    {
        public string Guid { get; set; }
        public string ItemKind { get; set; }
        public string Kind { get; set; }
        public string BookKind { get; set; }
        public string MessageID { get; set; }
        public string Type { get; set; }
        public string CoverImage { get; set; }
        public string TitleText { get; set; }
        public string DescriptionText { get; set; }
        public string Section { get; set; }
        public string KindText { get; set; }
        public string KindIcon { get; set; }
        public string Blobcontainer { get; set; }
        public string EditingMode { get; set; }
        public string Locale { get; set; }
        public string Name { get; set; }
        public string UserImage { get; set; }
        public string AuthMode { get; set; }
        public string AuthModeIcon { get; set; }
        /// <summary>
        /// A string rather than a DateTime, so no parsing or time-zone handling happens here.
        /// </summary>
        public string Timestamp { get; set; }
        public SelviMexDataEntity CurrentSelviMexDataEntity { get; set; }
        public SelviMexDataItemEntity CurrentSelviMexDataItemEntity { get; set; }
        public PELTAVIAPlatformUserSignInItemEntity UserEntity { get; set; }
        /// <summary>
        /// Null until assigned, like every other property in this class.
        /// </summary>
        public DataItem Data { get; set; }
        /// <summary>
        /// These four identifiers are plain strings; nothing here checks them against the attached
        /// entities.
        /// </summary>
        public string ObjetGuid { get; set; }
        public string ObjetItemGuid { get; set; }
        public string ObjeLinkGuid { get; set; }
        public string ObjeLinkItemGuid { get; set; }
    }
}
