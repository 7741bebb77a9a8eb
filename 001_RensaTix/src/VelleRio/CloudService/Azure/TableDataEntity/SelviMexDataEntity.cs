using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// A story book (SelviMex) document, partitioned by its owner: the user guid, or for a book inside a chapter the chapter item's guid. The book guid is the row key.
    /// </summary>
    public partial class SelviMexDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public SelviMexDataEntity()
        {

        }

        public SelviMexDataEntity(string guid, string parentguid)
        {
            this.PartitionKey = parentguid;
            this.RowKey = guid;
        }

        public DateTimeOffset DocumentCreationTimeStamp { get; set; }

        public string TitleText { get; set; }
        public string AbstractText { get; set; }
        public string CoverImage { get; set; }

        /// <summary>
        /// The book's content (a DataItem tree as JSON) lies in the SelviMex blob container under
        /// MicroDocumentBloBName, or under MicroDocumentGuid when no blob name is set.
        /// </summary>
        public string MicroDocumentGuid { get; set; }
        public string MicroDocumentBloBName { get; set; }
        public string JSONDataFile { get; set; }
        public string ContentLength { get; set; }

        public string SelviMexID { get; set; }
        public string Ukey { get; set; }
        public string TokenGuid { get; set; }
        public string Author { get; set; }

        public string BookMode { get; set; }
        public string BookType { get; set; }
        public string BookKind { get; set; }
        public string BookRootGuid { get; set; }
        public string CategoryGuid { get; set; }
        public string MDXKind { get; set; }

        public string ObroLixCode { get; set; }
        public string ObroLixClassCode { get; set; }

        /// <summary>
        /// "PrivateAuth", "PublicAuth" ...
        /// </summary>
        public string AccessLevel { get; set; }
    }
}
