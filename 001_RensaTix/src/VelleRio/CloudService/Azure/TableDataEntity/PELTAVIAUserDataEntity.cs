/*
 * Maps one platform user row keyed by user kind (partition) and guid (row). It carries most of the
 * sign-in entity's profile and credential columns. It has none of that entity's auth, status,
 * locale, desktop-device, token or credit columns.
 */
using Azure;
using Azure.Data.Tables;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// Table Entity to manage peltavia platform user informations.
    /// </summary>
    public class PELTAVIAUserDataEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }  // User kind
        public string RowKey { get; set; }      // Guid
        /// <summary>
        /// Filled in by the service on read; the ETag lets an update detect a concurrent change.
        /// </summary>
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        /// <summary>
        /// PELTAVIAUserDataEntity constructor for insert
        /// </summary>
        public PELTAVIAUserDataEntity(string guid, string userkind)
        {
            // Only the two keys are set here; every other column, including both dates, keeps its
            // default until assigned.
            PartitionKey = userkind;
            RowKey = guid;
        }

        /// <summary>
        /// PELTAVIAUserDataEntity default constructor
        /// </summary>
        public PELTAVIAUserDataEntity()
        {
        }

        // PELTAVIAUserDataEntity
        public string UserID { get; set; }
        public string UserPhoneNumberID { get; set; }
        public string UserEmailAddress { get; set; }
        
        public string UserName { get; set; }
        public string UserKind { get; set; }
        public string UserStatus { get; set; }
        public string Country { get; set; }
        public string UserPhotoThumbnail { get; set; }
        /// <summary>
        /// Unlike the sign-in entity, these dates are DateTime rather than DateTimeOffset. Being
        /// non-nullable, their default value lies before the earliest date the Table service
        /// accepts, so they must be set before a write.
        /// </summary>
        public DateTime FirstRegisteredDate { get; set; }
        public DateTime LastAccessDate { get; set; }
        public string Password { get; set; }
        public string AccessKey { get; set; }
        public string SecureKeyID { get; set; }
        public string CertificationID { get; set; }
        public string ExtentedTableID { get; set; }
        public string UseInformationTableID { get; set; }
        public string ControlAuthorization { get; set; }
        public string ControlAuthorizationCode { get; set; }
        public string MobileDeviceKind { get; set; }
        public string MobileDeviceID { get; set; }
        public string RemoteSignAccessCode { get; set; }
        public string RemotePeerSignAccessCode { get; set; }
        public string RemoteSignData { get; set; }
        public string JsonUserData { get; set; }
        public string Version { get; set; }
    }
}
