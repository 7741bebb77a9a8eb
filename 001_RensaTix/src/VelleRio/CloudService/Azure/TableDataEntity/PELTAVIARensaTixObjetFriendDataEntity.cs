using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// An object-friend link, partitioned by the owner's user guid with the friend's user guid as
    /// row key. A friendship is kept as two rows, one under each user.
    /// </summary>
    public partial class PELTAVIARensaTixObjetFriendDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public PELTAVIARensaTixObjetFriendDataEntity()
        {

        }

        public PELTAVIARensaTixObjetFriendDataEntity(string ownerguid, string friendguid)
        {
            this.PartitionKey = ownerguid;
            this.RowKey = friendguid;
            this.RegisterationTimeStamp = DateTimeOffset.UtcNow;
        }

        public DateTimeOffset RegisterationTimeStamp { get; set; }

        /// <summary>
        /// The request state of the link ("Request" ...).
        /// </summary>
        public string Ack { get; set; }

        /// <summary>
        /// "Accepted", "Blocked" ...
        /// </summary>
        public string Status { get; set; }
    }
}
