using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DravaRen.Helpers;
using Microsoft.Maui.Storage;

#if __IOS__
using BackgroundTasks;
#endif

namespace RensaTix.ViewModel
{
    using CloudServices = VelleRio.CloudService.Azure.CloudServices;
    public partial class SelviMexContentEditorViewModel : ObservableObject, IDisposable
    {
        public async Task<ImageUploadResult> UploadSelectedImagesToAzureContainer()
        {
            if (IsProgressVisible)
            {
                return new ImageUploadResult("AlreadyUploading", null);
            }
            else if (CurrentImageCollectionEditor?.ImageItems?.Count == 0)
            {
                return new ImageUploadResult("ImageNotFound", null);
            }
            else
            {
                IsProgressVisible = true;
                Progress = 0;
                _source = new CancellationTokenSource();
                List<UploadContentData> uploadingContents = new List<UploadContentData>();

                foreach (var file in CurrentImageCollectionEditor.ImageEditCollectionDataList)
                {
                    if(file.Action == "View")
                    {
                        UploadContentData uploadData = new UploadContentData
                        {
                            Action = "View",
                            ContentType = "Image",
                            TitleText = file.TitleText,
                            DescriptionText = file.DescriptionText,
                            Data = file.Data
                        };
                        uploadingContents.Add(uploadData);
                    }
                    else if(file.Action == "Update")
                    {
                        if (file.UpdateLocaltion == "Local")
                        {
                            UploadContentData uploadData = new UploadContentData
                            {
                                Action = "Update",
                                ContentType = "Image",
                                TitleText = file.TitleText,
                                DescriptionText = file.DescriptionText
                            };
                            uploadData.CoverImageBlob = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                            uploadData.ContentBlob = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                            uploadData.OrgLocalFilePath = file.UpdatedFile;
                            uploadingContents.Add(uploadData);

                            await Utility.ResizeImageAsync(file.UpdatedFile, Path.Combine(FileSystem.CacheDirectory, uploadData.ContentBlob), 0);

                            var uploadState = await UploadFileOnSSAzureContainer(Path.Combine(FileSystem.CacheDirectory, uploadData.ContentBlob), uploadData.ContentBlob, CloudServices.ObroLixServiceManager.SelviMexDataContainer);
                            
                            await Utility.ResizeImageAsync(file.UpdatedFile, Path.Combine(FileSystem.CacheDirectory, uploadData.CoverImageBlob), 1080);

                            uploadState &= await UploadFileOnSSAzureContainer(Path.Combine(FileSystem.CacheDirectory, uploadData.CoverImageBlob), uploadData.CoverImageBlob, CloudServices.ObroLixServiceManager.SelviMexDataContainer);
                            
                            if (_source.IsCancellationRequested)
                            {
                                return new ImageUploadResult("Cancel", null);
                            }

                            if (!uploadState)
                            {
                                return new ImageUploadResult("UploadFailed", null);
                            }
                        }
                    }
                    else if (file.Action == "Add")
                    {
                        if (file.Localtion == "Local")
                        {
                            UploadContentData uploadData = new UploadContentData
                            {
                                Action = "Add",
                                ContentType = "Image",
                                TitleText = file.TitleText,
                                DescriptionText = file.DescriptionText
                            };
                            uploadData.CoverImageBlob = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                            uploadData.ContentBlob = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                            uploadData.OrgLocalFilePath = file.File;
                            uploadingContents.Add(uploadData);

                            await Utility.ResizeImageAsync(file.File, Path.Combine(FileSystem.CacheDirectory, uploadData.ContentBlob), 0);

                            var uploadState = await UploadFileOnSSAzureContainer(Path.Combine(FileSystem.CacheDirectory, uploadData.ContentBlob), uploadData.ContentBlob, CloudServices.ObroLixServiceManager.SelviMexDataContainer);

                            await Utility.ResizeImageAsync(file.File, Path.Combine(FileSystem.CacheDirectory, uploadData.CoverImageBlob), 1080);

                            uploadState &= await UploadFileOnSSAzureContainer(Path.Combine(FileSystem.CacheDirectory, uploadData.CoverImageBlob), uploadData.CoverImageBlob, CloudServices.ObroLixServiceManager.SelviMexDataContainer);

                            if (_source.IsCancellationRequested)
                            {
                                return new ImageUploadResult("Cancel", null);
                            }

                            if (!uploadState)
                            {
                                return new ImageUploadResult("UploadFailed", null);
                            }
                        }
                    }
                    else if (file.Action == "Remove")
                    {
                        if (file.Localtion == "Remote")
                        {
                            var keyData = await CloudServices.ObroLixServiceManager.Instance.RemoveFileAtContainer(file.File, file.BlobContainer);
                        }
                    }
                }

                if (_source.IsCancellationRequested)
                {
                    return new ImageUploadResult("Cancel", null);
                }

                IsProgressVisible = false;
                return new ImageUploadResult("Success", uploadingContents);
            }
        }
    }
}
