/*
 * Table row for one item of an object, partitioned by the obrolix guid and keyed by the item guid.
 * Besides title, description and cover image it holds an optional area as center and radius, a
 * posting method with a count limit and an index, and posting and streaming windows. The text body
 * sits in an ObroLixItemContents object that is not written to the row.
 */
using System;
using Azure;
using Azure.Data.Tables;
using System.Runtime.Serialization;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixItemDataEntity : ITableEntity
    {

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }

        public ETag ETag { get; set; }
       
        public ObroLixItemDataEntity()
        {

        }

        public ObroLixItemDataEntity(string guid,string obrolixguid)
        {
            this.PartitionKey = obrolixguid;
            this.RowKey = guid;
            this.RegitserationTimeStamp = DateTimeOffset.UtcNow;
        }



        public DateTimeOffset RegitserationTimeStamp { get; set; }

        public string Kind { get; set; }

        public string SelviMexGuid { get; set; }

        public string Group { get; set; }

        public string GroupKey { get; set; }


        public string Title { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// IgnoreDataMember makes the Azure Tables serializer leave this nested object out, since a
        /// table column cannot hold it; after a read it is null unless filled separately.
        /// </summary>
        [IgnoreDataMember]
        public ObroLixItemContents Contents { get; set; }
        public string CoverImage { get; set; }


        public double? CenterLat { get; set; }
        public double? CenterLng { get; set; }
        public double? CenterRaidus { get; set; }


        public string ActiveStatus { get; set; }
        public string PostingMethod { get; set; }
        public int LimitedCount { get; set; }
        public int LimitedIndex { get; set; }

        public DateTimeOffset? PostingStartTimeStamp { get; set; }
        public DateTimeOffset? PostingEndTimeStamp { get; set; }

       

        public string PCIndex { get; set; }

        public DateTimeOffset? SCStreamingStartTimeStamp { get; set; }
        public DateTimeOffset? SCStreamingEndTimeStamp { get; set; }


    }

    /// <summary>
    /// The item's text body: styled (HTML) text and its plain form.
    /// </summary>
    public class ObroLixItemContents
    {
        public string StyledHtmlText { get; set; }
        public string PlainText { get; set; }
    }
}
