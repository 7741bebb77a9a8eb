/*
 * Table row pairing a query with a feedback, each described by a mode, a kind and a guid, plus a
 * data kind and data string. It is partitioned by a kind string rather than a guid, so all rows of
 * one kind share a partition; the row key is the record guid and RecordTimestamp is left for the
 * caller.
 */
using Azure;
using Azure.Data.Tables;
using System;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixOLMKVFeedbackDataEntity : ITableEntity
    {




        public string PartitionKey { get; set; }
        public string RowKey { get; set; }

        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        public ObroLixOLMKVFeedbackDataEntity()
        {

        }

        public ObroLixOLMKVFeedbackDataEntity(string guid, string kind)
        {
            this.PartitionKey = kind;
            this.RowKey = guid;
        }


        public string QueryMode { get; set; }
        public string QueryKind { get; set; }
        public string QueryGuid { get; set; }

        public string FeedbackMode { get; set; }
        public string FeedbackKind { get; set; }
        public string FeedbackGuid { get; set; }

        public string DataKind { get; set; }

        public string Data { get; set; }

        public DateTimeOffset? RecordTimestamp { get; set; }

    }
}
