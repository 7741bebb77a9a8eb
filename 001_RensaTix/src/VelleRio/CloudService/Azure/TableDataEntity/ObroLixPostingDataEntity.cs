/*
 * Table row for a posting under an object, partitioned by the obrolix guid and keyed by the
 * posting guid. It holds kind, status, permission, title and cover image, an optional area with an
 * address, a posting method with a count limit and an index, and posting and streaming windows.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public partial class ObroLixPostingDataEntity : ITableEntity
    {


        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }

        public ETag ETag { get; set; }

        public ObroLixPostingDataEntity()
        {

        }

        public ObroLixPostingDataEntity(string guid, string obrolixguid)
        {
            this.PartitionKey = obrolixguid;
            this.RowKey = guid;
            // Both times are set at creation; LastAccessTimestamp is nullable and can later be
            // cleared, while RegisterationDate always holds a value.
            this.RegisterationDate = DateTimeOffset.UtcNow;
            this.LastAccessTimestamp = DateTimeOffset.UtcNow;
        }


        public DateTimeOffset RegisterationDate { get; set; }
        public DateTimeOffset? LastAccessTimestamp { get; set; }

        public string Kind { get; set; }

        public string Status { get; set; }
        public string Permission { get; set; }


        public string Title { get; set; }
        public string CoverImage { get; set; }


        public string GCStatus { get; set; }
        public string GPSBound { get; set; }
        public double? CenterLat { get; set; }
        public double? CenterLng { get; set; }
        public double? CenterRaidus { get; set; }
        public string Address { get; set; }
        public string ActiveStatus { get; set; }
        public string PostingMethod { get; set; }
        /// <summary>
        /// Plain ints: a row stored without these columns reads back as 0.
        /// </summary>
        public int LimitedCount { get; set; }
        public int LimitedIndex { get; set; }

        public DateTimeOffset? PostingStartTimeStamp { get; set; }
        public DateTimeOffset? PostingEndTimeStamp { get; set; }



        public string PCIndex { get; set; }

        public DateTimeOffset? SCStreamingStartTimeStamp { get; set; }
        public DateTimeOffset? SCStreamingEndTimeStamp { get; set; }


    }
}
