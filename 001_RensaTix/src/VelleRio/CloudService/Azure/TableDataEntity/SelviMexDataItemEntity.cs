using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// One stored part of a book (a section, chapter or block as DataItem JSON), partitioned by the book guid.
    /// </summary>
    public partial class SelviMexDataItemEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public SelviMexDataItemEntity()
        {

        }

        public SelviMexDataItemEntity(string guid, string selvimexguid)
        {
            this.PartitionKey = selvimexguid;
            this.RowKey = guid;
        }

        public DateTimeOffset RecordTimestamp { get; set; }

        /// <summary>
        /// The DataItem name of the stored part ("BookChapterSection" ...).
        /// </summary>
        public string Section { get; set; }
        public string Kind { get; set; }
        public string DataMode { get; set; }
        public string Author { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// The part as DataItem JSON; text longer than one table column holds continues in
        /// DataMore, so the JSON is Data + DataMore.
        /// </summary>
        public string Data { get; set; }
        public string DataMore { get; set; }

        /// <summary>
        /// Longest text one table column takes here (a string property holds at most 64 KiB).
        /// </summary>
        public const int DataColumnLength = 32000;

        /// <summary>
        /// Stores the JSON across Data and DataMore.
        /// </summary>
        public void SetData(string json)
        {
            if (json != null && json.Length > DataColumnLength)
            {
                Data = json.Substring(0, DataColumnLength);
                DataMore = json.Substring(DataColumnLength);
            }
            else
            {
                Data = json;
                DataMore = null;
            }
        }
    }
}
