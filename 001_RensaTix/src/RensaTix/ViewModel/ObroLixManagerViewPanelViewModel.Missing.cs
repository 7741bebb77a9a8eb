using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The panel's members its pieces call but no piece defines: the item lookup, the merge of the
    /// followed objets into the item list, and the upload to a storage container.
    /// </summary>
    public partial class ObroLixManagerViewPanelViewModel
    {
        /// <summary>
        /// Returns the last item whose Guid equals guid, or null when none does; marks that item
        /// selected and every other one not selected.
        /// </summary>
        private ObroLixCoverViewModel? GetSelectedObroLixItem(string guid)
        {
            ObroLixCoverViewModel? selectedItem = null;

            if (this.ObroLixItems != null)
            {
                foreach (var item in this.ObroLixItems)
                {
                    if (string.Equals(item.Guid, guid))
                    {
                        item.IsSelected = true;
                        selectedItem = item;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
            }

            return selectedItem;
        }

        /// <summary>
        /// Adds a cover for each objet the current objet follows (follow links partitioned by the
        /// current objet's RowKey) that the list does not hold yet.
        /// </summary>
        private async Task LoadFollowingObroLixItems()
        {
            var links = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixLinkDataEntity>(e => e.PartitionKey == _currentObroLixDataEntity.RowKey).ToListAsync();
            foreach (var link in links)
            {
                if (ObroLixItems.Any(x => x.Guid == link.RowKey)) continue;

                var obrolixentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == link.RowKey);
                if (obrolixentity == null) continue;

                var user = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(
                                                                            e => e.RowKey == obrolixentity.PartitionKey,
                                                                            ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"]);
                ObroLixItems.Add(new ObroLixCoverViewModel(obrolixentity)
                {
                    ViewWidth = GetSelviMexItemWidth(),
                    ViewHeight = GetSelviMexItemHeight(),
                    Guid = obrolixentity.RowKey,
                    AccessControlText = AppUtilityHelper.GetObroLixAccessControl(obrolixentity),
                    Command = SelviMexItemCommand,
                    MenuCommand = SelviMexItemCommand,
                    TitleText = obrolixentity.Title,
                    AbstractText = obrolixentity.Description,
                    TimeStamp = DateTimeFormat.SimpleEasyFormat(obrolixentity.RegitserationTimeStamp),
                    MicroCode = obrolixentity.ObroLixCode,
                    ObroLixCode = obrolixentity.ObroLixCode,
                    ObroLixClassCode = obrolixentity.ObroLixClassCode,
                    CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, obrolixentity.CoverImage, "coverimage", "ObroLixCoverImage", false),
                    UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(user?.RowKey),
                    User = user?.UserName,
                    CurrentObroLixDataEntity = obrolixentity,
                    Option = "Following",
                });
            }
        }

        /// <summary>
        /// Uploads the local file at path as blob into container (first removing blobtodelete when
        /// given), with its MD5 as "contentmd5" metadata and the progress shown in the ItemProg
        /// fields. False when the file is missing or the upload fails.
        /// </summary>
        private async Task<bool> UploadFileOnSSAzureContainer(string path, string blob, string container, string blobtodelete = null)
        {
            if (File.Exists(path))
            {
                if (!string.IsNullOrEmpty(blobtodelete))
                {
                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(blobtodelete, container);
                }
                long length = new FileInfo(path).Length;
                Trace.WriteLine($"UploadFileOnSSAzureContainer path = {path} length = {length}");
                ItemProgMax = 100;
                ItemProgValue = 0;
                ItemProgText = "잠시기다리세요...";

                string md5;
                using (var md5Hash = MD5.Create())
                using (var stream = File.OpenRead(path))
                {
                    md5 = BitConverter.ToString(md5Hash.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                }
                var metadata = new Dictionary<string, string> { { "contentmd5", md5 } };

                if (await ObroLixServiceManager.Instance.UploadFileToContainerAsync(path, blob, container, new Progress<long>((finishedBytes) =>
                {
                    ItemProgText = FileSizeFormat.ByteSize(finishedBytes) + " / " + FileSizeFormat.ByteSize(length) + " 전숭중...";
                    ItemProgValue = length > 0 ? finishedBytes * 100 / length : 100;
                }), metadata))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
