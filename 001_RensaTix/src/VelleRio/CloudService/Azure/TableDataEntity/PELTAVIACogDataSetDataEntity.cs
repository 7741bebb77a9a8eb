/*
 * Stores a phrase and keyword as one Azure Table row. All rows of one keyword group share a
 * partition, and each row is keyed within it by a guid.
 */
using System;
using Azure;
using Azure.Data.Tables;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class PELTAVIACogDataSetDataEntity : ITableEntity
    {

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public PELTAVIACogDataSetDataEntity()
        {
        }
        /// <summary>
        /// The argument order is reversed from the key properties: the first argument becomes
        /// RowKey and the second becomes PartitionKey.
        /// </summary>
        public PELTAVIACogDataSetDataEntity(string guid, string KeywordGroup)
        {
            this.PartitionKey = KeywordGroup;
            this.RowKey = guid;
        }

        public string Phrase { get; set; }
        public string Keyword { get; set; }

    }
}
