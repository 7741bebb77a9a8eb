/*
 * Table row for a comment on an object, partitioned by the obrolix guid and keyed by the comment
 * guid. ItemGuid names the commented item, ParentCommentGuid can hold the guid of another comment
 * row, and the guid constructor sets WriteTimestamp to UTC now.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixCommentDataEntity : ITableEntity
    {

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
      

        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        public ObroLixCommentDataEntity()
        {

        }

        public ObroLixCommentDataEntity(string guid, string obrolixguid)
        {
            this.RowKey = guid;
            this.PartitionKey = obrolixguid;
            this.WriteTimestamp = DateTimeOffset.UtcNow;
        }

        
        public string OwnerGuid { get; set; }


        public string ObjetKind { get; set; }


        public string ItemGuid { get; set; }


        public string Kind { get; set; }


        public string Data { get; set; }
        public string DataMore { get; set; }
        public DateTimeOffset WriteTimestamp { get; set; }

        public string ParentCommentGuid { get; set; }



    }
}
