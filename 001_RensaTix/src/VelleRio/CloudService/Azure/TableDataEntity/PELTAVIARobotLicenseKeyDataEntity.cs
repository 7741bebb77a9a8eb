/*
 * Maps one robot license row, partitioned by license key and identified by guid. The insert
 * constructor stamps both dates with the current UTC time.
 */
using Azure;
using Azure.Data.Tables;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// Table Entity to manage peltavia robot license keys.
    /// </summary>
    public class PELTAVIARobotLicenseKeyDataEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }  // License key
        public string RowKey { get; set; }      // Guid
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        /// <summary>
        /// PELTAVIARobotLicenseKeyDataEntity constructor for insert
        /// </summary>
        public PELTAVIARobotLicenseKeyDataEntity(string guid, string licekey)
        {
            // RegietrationDate and ExpiredDate come from two separate UtcNow reads, so they are
            // equal or a few ticks apart until a caller sets the expiry.
            PartitionKey = licekey;
            RowKey = guid;
            RegietrationDate = DateTimeOffset.UtcNow;
            ExpiredDate = DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// PELTAVIARobotLicenseKeyDataEntity default constructor
        /// </summary>
        public PELTAVIARobotLicenseKeyDataEntity()
        {
        }

        // PELTAVIARobotLicenseKeyDataEntity
        public string ActiveStatus { get; set; }
        /// <summary>
        /// The default constructor leaves these two non-nullable dates at their default value,
        /// which the Table service rejects, so rows built that way need both set before a write.
        /// </summary>
        public DateTimeOffset RegietrationDate { get; set; }
        public DateTimeOffset ExpiredDate { get; set; }
        public string Region { get; set; }
        public string ApprovalState { get; set; }
        public string PELTAVIARobotGuid { get; set; }
        public string DeviceUID { get; set; }
        public string Owner { get; set; }
        public string OwnerID { get; set; }
        /// <summary>
        /// Assignment, purchase and payment dates are nullable and stay null until set.
        /// </summary>
        public DateTimeOffset? AssignedDate { get; set; }
        public string Buyer { get; set; }
        public string BuyerID { get; set; }
        public DateTimeOffset? PurchaseDate { get; set; }
        public string PaymentID { get; set; }
        public string PaymentStatus { get; set; }
        public DateTimeOffset? PaymentDate { get; set; }
        public string Info { get; set; }
        public string CustomerSerialNo { get; set; }
        public string CustomerSerialCode { get; set; }
        public string CustomerName { get; set; }
        public string ExtenedJsonData { get; set; }
    }
}
