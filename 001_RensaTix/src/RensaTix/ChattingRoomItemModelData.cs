/*
 * Plain data holders for one chat-room list entry: display strings, the ObroLix, SelviMex and
 * ObroLix chat table entities, a PELTAVIAPlatformUserSignInItemEntity, and the room's members as a
 * list of Guid, name and image records. Neither class has behavior; callers fill and read the
 * properties directly.
 */
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix
{
    public class ChattingRoomUserListData
    {
        public string Guid { get; set; }
        public string UserName { get; set; }
        public string UserImage { get; set; }

    }

    public class ChattingRoomItemModelData
    {
        public string Guid { get; set; }
        public string Kind { get; set; }
        public string ObjetKind { get; set; }
        public string Type { get; set; }
        public string CoverImage { get; set; }
        public string TitleText { get; set; }
        public string DescriptionText { get; set; }
        public string KindText { get; set; }
        public string KindIcon { get; set; }
        public string LastChatContent { get; set; }
        public string UserName { get; set; }
        public string UserImage { get; set; }
        /// <summary>
        /// Kept as a string, so any date formatting or parsing is left to whoever sets it.
        /// </summary>
        public string Date { get; set; }
        public ObroLixDataEntity CurrentObroLixDataEntity { get; set; }
        public SelviMexDataEntity CurrentSelviMexDataEntity { get; set; }
        public ObroLixChatDataEntity CurrentObroLixChatDataEntity { get; set; }
        public PELTAVIAPlatformUserSignInItemEntity UserEntity { get; set; }
        /// <summary>
        /// Not initialized here, so it stays null until a caller assigns a list.
        /// </summary>
        public List<ChattingRoomUserListData> ChattingRoomUserList { get; set; }
    }
    
}
