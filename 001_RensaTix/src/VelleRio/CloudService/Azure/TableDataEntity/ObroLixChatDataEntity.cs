/*
 * Table row describing a chat group, partitioned by the group owner's guid with the group's own
 * guid as row key, so one owner's groups are read from a single partition. It holds the group's
 * name, description, image and status, plus the kind and creator of the object.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixChatDataEntity : ITableEntity
    {

       
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }


        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        public ObroLixChatDataEntity()
        {

        }

        public ObroLixChatDataEntity(string guid, string groupownerguid)
        {
            this.PartitionKey = groupownerguid;
            this.RowKey = guid;
            this.RegitserationTimeStamp = DateTime.UtcNow;
        }

       
        /// <summary>
        /// Held as DateTime rather than DateTimeOffset; the guid constructor stamps it with UTC
        /// now.
        /// </summary>
        public DateTime RegitserationTimeStamp { get; set; }

     
        public string ObjetKind { get; set; }
        public string ObjetCreatorGuid { get; set; }

       
        public string GroupName { get; set; }

        
        public string GroupDescription { get; set; }
        public string GroupImage { get; set; }

       
        public string GroupStatus { get; set; }




    }
}
