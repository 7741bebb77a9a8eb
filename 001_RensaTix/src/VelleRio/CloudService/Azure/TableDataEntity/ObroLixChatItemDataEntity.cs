/*
 * Table row for one item posted in a chat group, partitioned by the chat group id and keyed by the
 * item guid, so a group's items share a partition. From and To are each paired with an object
 * kind, the payload travels as JSON text in JsonData and JsonExtData, and PrcedentKind with
 * PrcedentGuid hold a second kind-and-guid reference. The guid constructor stamps the registration
 * time with UTC now.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixChatItemDataEntity : ITableEntity
    {


        public string PartitionKey { get; set; }
        public string RowKey { get; set; }


        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
      

        public ObroLixChatItemDataEntity()
        {

        }

        public ObroLixChatItemDataEntity(string guid, string chatgroupid)
        {
            this.PartitionKey = chatgroupid;
            this.RowKey = guid;
            this.RegitserationTimeStamp = DateTimeOffset.UtcNow;
        }

        public string Kind { get; set; }
        public DateTimeOffset RegitserationTimeStamp { get; set; }

        public string FromObjectKind { get; set; }
        public string From { get; set; }

        public string ToObjectKind { get; set; }
        public string To { get; set; }

        public string JsonData { get; set; }
        public string JsonExtData { get; set; }

        public string Status { get; set; }
        public string PrcedentKind { get; set; }
        public string PrcedentGuid { get; set; }


        public string Version { get; set; }

    }
}
