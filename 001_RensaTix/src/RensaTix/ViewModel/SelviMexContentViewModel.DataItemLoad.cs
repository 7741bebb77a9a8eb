/*
 * Loads one content item for an entity, trying the local database first, then a cached JSON file
 * in the app cache directory, and finally a blob download that also refreshes that cache file. The
 * cached file is used only when its MD5 matches the blob's reported content hash. Downloaded or
 * cached JSON is parsed into a DataItem. CurrentSelviMexContent and SavedSelviMexContent are
 * shared state: once CurrentSelviMexContent is set, later calls return it without loading
 * anything.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using static VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Diagnostics;
using static DravaRen.Helpers.Utility;
using DravaRen.Data;
using Azure.Storage.Blobs.Models;





namespace RensaTix.ViewModel;

public partial class SelviMexContentViewModel : ObservableObject, IDisposable
{

      /// <summary>
      /// Returns the already-loaded content when CurrentSelviMexContent is set; otherwise tries the
      /// database, then a cached file, then a download.
      /// </summary>
      public async Task<DataItem?> GetSelviMexDataItem(SelviMexDataEntity entity, bool isroot = false)
      {
          var traceMessageJson = string.Empty;

          if (CurrentSelviMexContent == null)
          {
              var TimeStopwatch = new Stopwatch();
              TimeStopwatch.Start();

              var dataContentItem = await  LoadFromDB(entity);
              if (dataContentItem != null)
              {
                   // A database hit sets both the saved and current content, so later calls return
                   // CurrentSelviMexContent without loading again.
                   SavedSelviMexContent = CurrentSelviMexContent = dataContentItem;
                   return dataContentItem;
              }

                // The cache file is named after the blob name, or after the document GUID when the
                // blob name is null or empty, so the same entity always maps to the same cached
                // path.
                var downloadfile = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, string.IsNullOrEmpty(entity.MicroDocumentBloBName) ? entity.MicroDocumentGuid : entity.MicroDocumentBloBName);
                // When no blob properties come back, there is no hash to validate against, so the
                // else branch below downloads without looking at the cached file.
                BlobProperties? bobProperties = await Instance.GetBlobProperties(entity.MicroDocumentBloBName, SelviMexDataContainer);
                if (bobProperties != null)
                {
                     if (File.Exists(downloadfile))
                     {
                        var fileMD5 = checkMD5(downloadfile);
                       // ContentHash bytes become lowercase hex without dashes (for example 0A FF
                       // becomes "0a-ff", then "0aff"). The file is reused only if checkMD5
                       // returns exactly that form.
                       if (bobProperties.ContentHash != null && BitConverter.ToString(bobProperties.ContentHash).Replace("-", "").ToLowerInvariant() == fileMD5)
                       {
                             traceMessageJson = File.ReadAllText(downloadfile);
                       }
                        else
                        {
                              
                              // A null hash or a mismatch means the cached copy can't be trusted
                              // to match the blob, so it is downloaded again and overwritten.
                              traceMessageJson = await Instance.DownloadToStringFromContainerAsync(string.IsNullOrEmpty(entity.MicroDocumentBloBName) ? entity.MicroDocumentGuid : entity.MicroDocumentBloBName, SelviMexDataContainer, (e) =>
                              {
                                   MainThread.BeginInvokeOnMainThread(() =>
                                   {
                                       var progress = (double)e.TransferByte / e.TotalByte;
                                        
                                   });
                              });


                              File.WriteAllText(downloadfile, traceMessageJson);

                        }
                     }
                     else
                    {
                          // No cached copy exists yet, so it is downloaded and then written to the
                          // cache path.
                          traceMessageJson  = await Instance.DownloadToStringFromContainerAsync(string.IsNullOrEmpty(entity.MicroDocumentBloBName) ? entity.MicroDocumentGuid : entity.MicroDocumentBloBName, SelviMexDataContainer, (e) =>
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    var progress = (double)e.TransferByte / e.TotalByte;
                                     
                                });
                        });


                        File.WriteAllText(downloadfile, traceMessageJson);

                    }

                    
                }
                else
                {
                      // Without blob properties, the download always runs and replaces any
                      // existing cached file.
                      traceMessageJson = await Instance.DownloadToStringFromContainerAsync(string.IsNullOrEmpty(entity.MicroDocumentBloBName) ? entity.MicroDocumentGuid : entity.MicroDocumentBloBName, SelviMexDataContainer, (e) =>
                      {
                            MainThread.BeginInvokeOnMainThread(() =>
                             {
                                var progress = (double)e.TransferByte / e.TotalByte;
                                    
                             });
                     });


                       File.WriteAllText(downloadfile, traceMessageJson);

                }



                // If parsing yields null, execution falls through to the final return, which
                // yields CurrentSelviMexContent.
                var selvimexcontents = GetContentsJsonData(traceMessageJson);
                if (selvimexcontents != null)
                {
                      // Both fields are set only when nothing was saved before. Otherwise the
                      // parsed item is returned but not stored, so the next call loads it again.
                      if (SavedSelviMexContent == null)
                               SavedSelviMexContent = CurrentSelviMexContent = selvimexcontents;

                      return selvimexcontents;

                }


          }
          // When content is already current, it is returned as is, without any check against the
          // entity passed in.
          return CurrentSelviMexContent;

       }
}
