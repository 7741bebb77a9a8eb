/*
 * Maps one sign-in record row in Azure Table Storage, keyed by user kind (partition) and guid
 * (row). Every other property is read and written as a column of the same name.
 */
using Azure;
using Azure.Data.Tables;

namespace VelleRio.CloudService.Azure.TableDataEntity
{

    /// <summary>
    /// Table Entity to manage peltavia platform mobile user informations.
    /// </summary>
    public class PELTAVIAPlatformUserSignInItemEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        /// <summary>
        /// Timestamp and ETag are filled in by the Table service on read; the ETag can be passed to
        /// an update so that a concurrent change is detected.
        /// </summary>
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        /// <summary>
        /// 索引現金
        /// </summary>
        public double PELTAVIACreditAmount{ get; set; } = (double)-1;

        /// <summary>
        /// PELTAVIAPlatformUserSignInItemEntity constructor for insert
        /// </summary>
        public PELTAVIAPlatformUserSignInItemEntity(string guid, string userkind)
        {
            // Neither constructor sets PELTAVIACreditAmount, so a new object carries the
            // initializer's -1 until a caller or a stored column overwrites it.
            PartitionKey = userkind;
            RowKey = guid;
        }

        /// <summary>
        /// PELTAVIAPlatformUserSignInItemEntity default constructor
        /// </summary>
        public PELTAVIAPlatformUserSignInItemEntity()
        {
        }

        // PELTAVIAPlatformUserSignInItemEntity
        public string ObroLixClassCode { get; set; }
        public string ObroLixCode { get; set; }
        public string AuthMode { get; set; }   // SNS,OAUTH,EMAIL,USERID
        public string OAuthKind { get; set; }    // FACEBOOK,GOOGLE,NAVER,KAKAO,APPLE,...
        public string AuthToken { get; set; }
        /// <summary>
        /// LastValidDate is nullable, so a row without that column reads back as null.
        /// </summary>
        public DateTimeOffset? LastValidDate { get; set; }
        public string UserID { get; set; }
        public string UserPhoneNumberIDStatus { get; set; }
        public string UserPhoneNumberID { get; set; }
        public string UserEmailAddressStatus { get; set; }
        public string UserEmailAddress { get; set; }
        public string UserLocale { get; set; }
        public string UserCountry { get; set; }
        public string UserName { get; set; }
        public string UserKind { get; set; }
        public string UserStatus { get; set; }
        public string Country { get; set; }
        public string UserPhotoThumbnail { get; set; }
        /// <summary>
        /// FirstRegisteredDate and LastAccessDate are non-nullable and set by neither constructor.
        /// A caller must assign them before insert, because their default value lies before the
        /// earliest date the Table service accepts.
        /// </summary>
        public DateTimeOffset FirstRegisteredDate { get; set; }
        public DateTimeOffset LastAccessDate { get; set; }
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
        public string MobileDeviceToken { get; set; }
        public string DesktopDeviceKind { get; set; }
        public string DesktopDeviceID { get; set; }
        public string DesktopDeviceToken { get; set; }
        public string RemoteSignAccessCode { get; set; }
        public string RemotePeerSignAccessCode { get; set; }
        public string RemoteSignData { get; set; }
        public string JsonUserData { get; set; }
        public string Version { get; set; }
    }
}
