/*
 * Table row for a link between two guids: the one passed as followergguid is the partition key and
 * followingguid the row key, so one partition lists everything linked from that guid and each pair
 * can exist only once. Kind, status and role describe the link.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixLinkDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
       

        public ObroLixLinkDataEntity()
        {

        }

        public ObroLixLinkDataEntity(string followingguid, string followergguid)
        {
            this.PartitionKey = followergguid;
            this.RowKey = followingguid;
            this.RegitserationTimeStamp = DateTimeOffset.UtcNow;
        }

        public string Kind { get; set; }

        public string Status { get; set; }



        public DateTimeOffset RegitserationTimeStamp { get; set; }

        public string Role { get; set; }




    }
}
