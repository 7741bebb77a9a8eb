/*
 * Downloads a blob from an Azure storage container into the local file box folder and records it
 * in the file box list. Download progress is reported through the observable properties.
 * DownloadFileToFileBox resolves the target path and refuses any path that leaves the folder. It
 * reuses an existing entry whose file is still on disk; otherwise it calls
 * DownloadFileOnSSAzureContainer, builds the metadata item, stores it first in the list, saves,
 * and sends a "FileBoxUpdate" message on the "FileBox" channel. A rejected path or failed download
 * yields null.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Data;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel
{
    public partial class FileDownloadViewModel : ObservableObject
    {

        [ObservableProperty]
        bool _isBusy;

        [ObservableProperty]
        bool _isItemProgEnable;

        [ObservableProperty]
        int _itemProgIndex;

        [ObservableProperty]
        int _itemProgMax;

        [ObservableProperty]
        string _itemProgText = string.Empty;

     
        public FileDownloadViewModel()
        {

        }

        public async Task<bool> DownloadFileOnSSAzureContainer(string dnfile, string blobname, string conatiner)
        {
            try
            {
                IsItemProgEnable = true;
                ItemProgMax = 100;
                // Yields so that control returns to the caller before the download call starts.
                await Task.Yield();
                var result = await ObroLixServiceManager.Instance.DownloadFileFromContainerAsync(dnfile, blobname, conatiner,
                    prog => {
                        // Progress is a whole percentage of TotalByte; with 512 of 2048 bytes
                        // transferred, both the text and the index show 25.
                        ItemProgText = $"{prog.TransferByte * 100 / prog.TotalByte}% 다운로드중...";
                        ItemProgIndex = (int)((prog.TransferByte * 100) / prog.TotalByte);
                    });
                IsItemProgEnable = false;
                return result;
            }
            catch (Exception ex)
            {
                // Any exception from the download becomes false, and the progress flag is cleared
                // on both the success and failure paths.
                IsItemProgEnable = false;
                return false;
            }
        }

        public async Task<FileDowanloadResult> DownloadFileToFileBox(DataItem data, string kind,  string file, string blob, string container,  string? coverimage = null, string? title = null, string? description = null)
        {

            var savefilepath = Path.Combine(LocalStorageController.Instance.FileBoxDataPath, file);
            // A name containing ".." segments or a rooted path could resolve outside the file box
            // folder, so such names return null before anything is downloaded.
            if (!IsInsideFolder(LocalStorageController.Instance.FileBoxDataPath, savefilepath))
                return null;
          
            // The new item reuses the incoming Guid, so it takes the place of any earlier entry
            // for the same data.
            var newdata = DataItemHelper.BuildDefaultDataItem(data.Guid, "FileItem");
            var datalist = LocalStorageController.Instance.GetFileBoxDataItem();   
            var itm1 = datalist.Items.FirstOrDefault(s => s.Guid == data.Guid);

            // 리스트에 아이템이 있고 경로에 파일이 존재할때.
            if (itm1 != null && File.Exists(savefilepath))
            {
                // False means nothing was downloaded and the stored item is returned as it stands.
                return new FileDowanloadResult(false, itm1);
            }
            else
            {
                if (datalist != null)
                {
                    if (!await DownloadFileOnSSAzureContainer(savefilepath, blob, container))
                        return null;
                    else
                    {

                        DataItemHelper.SetString(newdata, "FileKind", kind);
                        DataItemHelper.SetString(newdata, "FilePath", savefilepath);
                        DataItemHelper.SetString(newdata, "FileName", file);
                        DataItemHelper.SetString(newdata, "FileTitle", string.IsNullOrEmpty(title) ? file : title);
                        DataItemHelper.SetString(newdata, "FileDescription", description);

                        DataItemHelper.SetString(newdata, "FileDate", DateTimeOffset.UtcNow.ToString("O"));
                        DataItemHelper.SetString(newdata, "FileSize", new FileInfo(savefilepath).Length.ToString());


                        if (!string.IsNullOrEmpty(coverimage))
                        {
                            // 커버이미지 저장하기
                            DataItemHelper.SetString(newdata, "ThumbnailImage", coverimage);
                           
                        }
                        // When the entry exists but its file was missing, the old entry is dropped
                        // so the Guid appears once; the new item goes to index 0, newest first.
                        if (itm1 != null)
                            datalist.Items.Remove(itm1);
                        datalist.Items.Insert(0, newdata);
                        LocalStorageController.Instance.SaveFileBoxDataItem();

                        // 리프레시하기

                        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(
                                    new ViewActionMessage(new CommandParamData { CommandParam = "FileBoxUpdate", Guid = data.Guid }, null), "FileBox");
                    }
                }

                return new FileDowanloadResult(true, newdata);
            }
         
        }

        /// <summary>
        /// Empty basePath means the current directory. The trailing separator stops a folder "box"
        /// from matching a sibling "boxes". The comparison is ordinal and so case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string basePath, string path)
        {
            var baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar))
                baseFull += Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.Ordinal);
        }

        /// <summary>
        /// A result of true marks a fresh download and carries the newly built item.
        /// </summary>
        public sealed record FileDowanloadResult(bool result, DataItem? newdataitem);
    }
}
