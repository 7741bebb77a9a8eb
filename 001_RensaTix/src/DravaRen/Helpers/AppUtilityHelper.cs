/*
 * Turns app and entity fields into display values: the app version as major.minor.build, the owner
 * of an objet entity, and Korean access labels and icon file names for ObroLix and SelviMex
 * entities. The ObroLix label and icon methods test the same cases in the same order.
 */
using VelleRio.CloudService.Azure.TableDataEntity;

namespace DravaRen.Helpers
{
    public class AppUtilityHelper
    {
        public static string GetAppVersion()
        {
            var v=Microsoft.Maui.ApplicationModel.AppInfo.Version;
            return $"{v.Major}.{v.Minor}.{v.Build}";
        }

        /// <summary>The user an objet belongs to: a robot's (a device partition's) AccessControlOwner, which may be unset; any other objet's PartitionKey.</summary>
        public static string GetObroLixOwner(ObroLixDataEntity entity) =>
            entity.PartitionKey is "CObjectDevice" or "PELTAVIASignageRobot" ? entity.AccessControlOwner : entity.PartitionKey;


        public static string GetObroLixAccessControl(ObroLixDataEntity entity)
        {
            // Items in the "PELTAVIASignageRobot" partition are always labelled public, whatever
            // AccessControl holds.
            if (entity.PartitionKey == "PELTAVIASignageRobot") return "공개";
            switch (entity.AccessControl)
            {
                case "Public":
                    return "공개";

                case "Limited":
                    return "친구만";

                default:
                    return "비공개";
            }
        }
        /// <summary>
        /// Mirrors GetObroLixAccessControl case for case, so both must change together to keep each
        /// label matching its icon.
        /// </summary>
        public static string GetObroLixAccessControlIcon(ObroLixDataEntity entity)
        {
            if (entity.PartitionKey == "PELTAVIASignageRobot") return "earth_b_100.png";
            switch (entity.AccessControl)
            {
                case "Public":
                    return "earth_b_100.png";

                case "Limited":
                    return "public_bc_64.png";

                default:
                    return "key_b_90.png";
            }
        }



        /// <summary>
        /// Overload for SelviMex entities, keyed on AccessLevel instead of AccessControl, with
        /// separate labels for all friends and for selected friends.
        /// </summary>
        public static string GetObroLixAccessControl(SelviMexDataEntity entity)
        {
            switch (entity.AccessLevel)
            {
                case "PublicShareAuth":
                    return "공개";

                case "AllMemberShareAuth":
                    return "친구모두";


                case "MemberShareAuth":
                    return "선택친구만";


                default:

                    // Any unmatched level shows "나만" (only me) when the signed-in user's RowKey
                    // equals the entity's PartitionKey, and "비공개" (private) otherwise.
                    if (GlobalParameters.Instance.UserEntity?.RowKey   == entity.PartitionKey)
                    {
                        return "나만";
                    }

                    return "비공개";
            }
        }

    }
}
