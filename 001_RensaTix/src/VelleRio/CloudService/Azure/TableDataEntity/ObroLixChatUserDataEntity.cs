/*
 * Table row linking a user to a chat. Here the partition key is the user guid and the row key is
 * the chat guid, so one partition lists every chat a user belongs to and a user can appear at most
 * once per chat.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public  class ObroLixChatUserDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }


        public ObroLixChatUserDataEntity()
        {

        }

        /// <summary>
        /// The two timestamps come from separate UtcNow reads, so they can differ by a tick.
        /// </summary>
        public ObroLixChatUserDataEntity(string userguid, string obrolixchatguid)
        {
            this.PartitionKey = userguid;
            this.RowKey = obrolixchatguid;
            this.RegisterationDate = DateTimeOffset.UtcNow;
            this.LastAccessTimestamp = DateTimeOffset.UtcNow;
        }

        public DateTimeOffset RegisterationDate { get; set; }
        public DateTimeOffset LastAccessTimestamp { get; set; }

        public DateTimeOffset? LastMobileAccessTimestamp { get; set; }
        public DateTimeOffset? LastDesktopAccessTimestamp { get; set; }

        public string LastAccessGuid { get; set; }

        public string UserKind { get; set; }

     
        public string Status { get; set; }




    }
}
