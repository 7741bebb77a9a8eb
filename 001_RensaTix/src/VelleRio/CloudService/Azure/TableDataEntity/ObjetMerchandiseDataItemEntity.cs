using Azure;
using Azure.Data.Tables;
using System.Text.Json.Serialization;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// ObroLix Merchandise Object
    /// </summary>
    public class ObjetMerchandiseDataItemEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }
        /// <summary>
        /// RowKey is the merchandise guid, unique only within its kind partition.
        /// </summary>
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public ObjetMerchandiseDataItemEntity() { }

        /// <summary>
        /// ObjetMerchandiseDataItemEntity
        /// </summary>
        public ObjetMerchandiseDataItemEntity(string guid, string omkind)
        {
            // Merchandise is partitioned by kind, so listing one kind is a single-partition query.
            RowKey = guid;
            // The second argument is the kind; passing the guid here would put every item in its
            // own partition.
            PartitionKey = omkind;
        }

        /// <summary>
        /// Merchandise Model
        /// </summary>
        public string OMModel { get; set; }

        /// <summary>
        /// Merchandise Owner
        /// </summary>
        public string OMOwner { get; set; }

        /// <summary>
        /// Merchandise Guid
        /// </summary>
        public string OMGuid { get; set; }

        /// <summary>
        /// Meerchandise No, SerialCode
        /// </summary>
        public string OMCode { get; set; }

        /// <summary>
        /// Meerchandise No, SerialCode
        /// </summary>
        public string OMCodeExt { get; set; }

        /// <summary>
        /// Registration Date
        /// </summary>
        public DateTimeOffset RegDate { get; set; }

        /// <summary>
        /// Merchandise Status
        /// </summary>
        public string OMStatus { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string OMName { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string OMDescription { get; set; }

        /// <summary>
        /// Options
        /// </summary>
        public string OMOptions { get; set; }

        /// <summary>
        /// Cover Image
        /// </summary>
        public string OMCoverImage { get; set; }

        /// <summary>
        /// Details
        /// </summary>
        public string OMDetails { get; set; }

        /// <summary>
        /// InfoData
        /// </summary>
        public string OMInfoData { get; set; }

        /// <summary>
        /// Link
        /// </summary>
        public string OMLink { get; set; }

        /// <summary>
        /// OrderPrice
        /// </summary>
        public int OrderPrice { get; set; }

        /// <summary>
        /// Vat
        /// </summary>
        public int Vat { get; set; }

        /// <summary>
        /// OrderCurrency
        /// </summary>
        public string OrderCurrency { get; set; }

        /// <summary>
        /// Index
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Catalog Category Index
        /// </summary>
        public int OMCatalog { get; set; }

    }
}
