using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// Book membership, partitioned by the book guid with the user guid as row key; one row per user and book.
    /// </summary>
    public partial class SelviMexUserDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public SelviMexUserDataEntity()
        {

        }

        public SelviMexUserDataEntity(string userguid, string selvimexguid)
        {
            this.PartitionKey = selvimexguid;
            this.RowKey = userguid;
            this.RegisterationDate = DateTimeOffset.UtcNow;
        }

        public DateTimeOffset RegisterationDate { get; set; }

        public string UserKind { get; set; }
        public string Status { get; set; }
        public string RootAuthroity { get; set; }
    }
}
