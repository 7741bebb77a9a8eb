/*
 * Table row for a user's membership in an object: the partition key is the object guid and the row
 * key the user guid, so one partition lists an object's users and each user appears once per
 * object. ObroLixChatUserDataEntity uses the reverse key layout. The constructor stamps both
 * registration and last access at creation.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixUserDataEntity : ITableEntity
    {
    

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }

        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        public ObroLixUserDataEntity()
        {

        }

        public ObroLixUserDataEntity(string userguid,string obrolixguid)
        {
            this.PartitionKey = obrolixguid;
            this.RowKey = userguid;
            this.RegisterationDate = DateTimeOffset.UtcNow;
            this.LastAccessTimestamp = DateTimeOffset.UtcNow;
        }

        public DateTimeOffset RegisterationDate { get; set; }
        public DateTimeOffset? LastAccessTimestamp { get; set; }

        public string UserKind { get; set; }

        

        public string Status { get; set; }

        /// <summary>
        /// The member's access as the friend list keeps it: "Active", "Rejected", "Blocked" or "Expel".
        /// </summary>
        public string AccessStatus { get; set; }

        public string Role { get; set; }




    }
}
