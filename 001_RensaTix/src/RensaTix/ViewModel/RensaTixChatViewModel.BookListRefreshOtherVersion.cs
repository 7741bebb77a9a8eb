/*
 * Keeps the two on-screen lists of this chat view model in step with the cloud tables by mark and
 * sweep: every existing entry is marked "NotFound", entries matched by Guid against a fetched row
 * are kept and refreshed, some unmatched rows become new cover entries, and whatever is still
 * "NotFound" is removed. RefreshObroLixItemsAsync works on ObroLixItems and may add new book
 * covers. GetObroLixAsync works on ObroLixChatItems for one ObroLix, renders the first page of
 * matched PDF entries and replaces matched SelviMex entries with freshly built covers. Both
 * methods share IsBusy, setting it during the work and clearing it in a finally block, and they
 * rely on the Option string as the only mark between the marking pass and the sweep.
 */
using System.Net.Http.Json;
using System.Net.Mail;
using System.Web;

using RensaTix.Model;

using CommunityToolkit.Mvvm.ComponentModel;

using DravaRen;
using DravaRen.Data;
using DravaRen.Helpers;

using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

using SkiaSharp;

using Syncfusion.Maui.Data;

namespace RensaTix.ViewModel
{
    public partial class RensaTixChatViewModel : ObservableObject, IDisposable
    {

        /// <summary>
        /// Reconciles ObroLixItems with the cloud list by mark and sweep: every existing entry is
        /// first marked "NotFound", entries whose Guid matches a cloud item's Ukey are marked
        /// "Found" and refreshed, and whatever is still "NotFound" at the end is removed. A null
        /// result from the service leaves the collection untouched.
        /// </summary>
        async Task RefreshObroLixItemsAsync()
        {
            List<ObroLixItemDataEntity>? dataitems = await ObroLixServiceManager.Instance.GetObroLixItemsAsync();

            // IsBusy is only set after the fetch returns, and it is reset in a finally block,
            // so an exception anywhere below still clears IsBusy.
            this.IsBusy = true;

            try
            {
            if (dataitems != null)
            {
                // Newest registrations first
                List<ObroLixItemDataEntity> reorderlist = dataitems.OrderByDescending(s => s.RegitserationTimeStamp).ToList();

                // loop thru to find which ones are not found.
                ObroLixItems.ForEach(s => s.Option = "NotFound");

                // Iterates newest registrations first, so new "SelviMex" entries are appended to
                // ObroLixItems in descending registration order.
                foreach (var item in reorderlist)
                {
                    // Check which one match their GUID
                    var nnObroLixItemsP = ObroLixItems.Where(s => s.Guid == item.Ukey);

                    // nnObroLixItemsP is a deferred query, so Any, ForEach and the later Where
                    // each rescan ObroLixItems; the Option changes made by ForEach are seen by
                    // later scans.
                    if (nnObroLixItemsP.Any())
                    {
                        // For those that matches change their status to "Found"
                        nnObroLixItemsP.ForEach(s => s.Option = "Found");

                        // A lightweight lookup that asks only for the key columns, used just to
                        // learn the book row's RowKey before deciding whether a full load is worth
                        // doing.
                        SelviMexDataEntity? selvimexentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == item.SelviMexGuid, new string[] { "RowKey", "PartitionKey", "Timestamp" });

                        // Matched entries already have Guid equal to item.Ukey, so this keeps them
                        // only when the book row's RowKey equals that same value; if the lookup
                        // returned null the comparison is against null.
                        var bookitems = nnObroLixItemsP.Where(s => s.Guid == selvimexentity?.RowKey);

                        if (bookitems != null && bookitems.Any())
                        {
                            // Second fetch of the same row, this time with all columns, because
                            // the lightweight fetch above did not bring the text and image fields
                            // copied below.
                            selvimexentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == item.SelviMexGuid);

                            foreach (var bookitem in bookitems)
                            {
                                bookitem.ObroLixCode = selvimexentity.ObroLixCode;
                                bookitem.ObroLixClassCode = selvimexentity.ObroLixClassCode;
                                bookitem.TitleText = selvimexentity.TitleText;
                                bookitem.AbstractText = selvimexentity.AbstractText;
                                // The cover image is loaded from the SelviMex blob container using
                                // the stored file name and the "coverimage" subfolder argument,
                                // once per matching entry.
                                bookitem.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, selvimexentity.CoverImage, "coverimage");
                                bookitem.Update();
                            }
                        }
                        else if (nnObroLixItemsP != null)
                        {
                            // Matched entries that are not refreshed from the book row still get
                            // Update called so their bindings pick up the "Found" state and any
                            // other changes.
                            foreach (var bookitem in nnObroLixItemsP)
                            {
                                bookitem.Update();
                            }
                        }
                    }
                    else if (item.Kind == "SelviMex")
                    {
                        System.Diagnostics.Trace.WriteLine($"SelviMex = {item.Kind} {item.SelviMexGuid}");

                        // Only cloud items of kind "SelviMex" with no matching entry reach here;
                        // other unmatched kinds are skipped and nothing is added for them.
                        SelviMexDataEntity? selvimexentity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(item.SelviMexGuid);

                        if (selvimexentity != null)
                        {
                            // The owner is looked up by matching either RowKey or UserID against
                            // the book's PartitionKey, with a column list limited to name,
                            // thumbnail and keys; a null result leaves User and UserTImage empty.
                            PELTAVIAPlatformUserSignInItemEntity? useritem = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == selvimexentity.PartitionKey || e.UserID == selvimexentity.PartitionKey, new string[] { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" });

                            // The new entry's Guid is the book RowKey and its Option is "Found",
                            // so the sweep at the end keeps it even though it did not exist during
                            // the marking pass.
                            var __componentBookString =
                            new SelviMexCoverViewModelExt(selvimexentity)
                            {
                                SelviMexClass = "SelviMex",
                                Guid = selvimexentity.RowKey,
                                Command = SelviMexItemCommand,
                                MenuCommand = SelviMexItemCommand,
                                SelviMexGuid = selvimexentity.MicroDocumentGuid,
                                TitleText = selvimexentity.TitleText,
                                AbstractText = selvimexentity.AbstractText,
                                TimeStamp = DravaRen.Helpers.DateTimeFormat.SimpleEasyFormat(selvimexentity.DocumentCreationTimeStamp, DateTimeKind.Utc),
                                MicroCode = selvimexentity.Ukey,
                                ObroLixCode = selvimexentity.ObroLixCode,
                                ObroLixClassCode = selvimexentity.ObroLixClassCode,
                                SelviMexKind = selvimexentity.MDXKind,
                                CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, selvimexentity.CoverImage, "coverimage"),
                                UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(useritem?.RowKey),
                                User = useritem?.UserName,
                                MicroQRCode = $"http://www.bookshelf.example/bookview?guid={selvimexentity.MicroDocumentGuid}",
                                Entity = selvimexentity,
                                CurrentObroLixItemDataEntity = item,
                                Option = "Found",
                            };
                            // Appended at the end, so new covers follow existing entries rather
                            // than being placed by registration time.
                            ObroLixItems.Add(__componentBookString);
                        }
                    }
                }

                // ToList takes a snapshot of the entries to delete, so removing them does not
                // change the sequence being enumerated.
                var nnObroLixItems = ObroLixItems.Where(s => s.Option == "NotFound").ToList();

                if (nnObroLixItems.Any())
                {
                    foreach (var remmovedtemp in nnObroLixItems)
                    {
                        this.ObroLixItems.Remove(remmovedtemp);
                    }
                }
            }

            }
            finally
            {
                // Runs on success, on a null fetch result and on any exception, so the busy
                // indicator is never left on by this method.
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Runs the same mark and sweep reconciliation on ObroLixChatItems for one ObroLix. The
        /// difference is that matched PDF entries get their first page rendered and matched SelviMex
        /// entries get a new cover entry. The finally block always clears IsBusy, including when an
        /// exception is rethrown.
        /// </summary>
        async Task GetObroLixAsync(DataItem currentPlatformUserSignItem)
        {
            try
            {
                // Unlike RefreshObroLixItemsAsync, IsBusy is raised before the fetch, so the
                // network call itself also shows as busy.
                this.IsBusy = true;

                List<ObroLixChatItemDataEntity>? dataitems = await ObroLixServiceManager.Instance.GetObroLixChatItemsByObroLixGuidAsync(currentPlatformUserSignItem.ObroLixGuid);

                if (dataitems != null)
                {
                    // Rows are kept in the order the service returned them; no sort is applied
                    // here.
                    List<ObroLixChatItemDataEntity>? reorderlist = dataitems.ToList();

                    // loop thru to find which ones are not found.
                    ObroLixChatItems.ForEach(s => s.Option = "NotFound");


                    foreach (var item in reorderlist)
                    {
                        // Check which one match their GUID
                        // For those that matches chanage their status to "Found"
                        var nnObroLixItemsP = ObroLixChatItems.Where(s => s.Guid == item.Ukey);

                        // Only rows that match an existing entry are processed; a cloud row with
                        // no matching chat entry adds nothing in this method.
                        if (nnObroLixItemsP.Any())
                        {
                            // Only matched entries whose MDXKind is "PDF" or "SelviMex" are
                            // handled below; a matched entry of any other kind keeps "NotFound"
                            // and is removed by the sweep.
                            await nnObroLixItemsP.Where(s => s.MDXKind == "PDF").ForEachAsync(async item2 =>
                            {
                                // Marked before any rendering, so a failure reading or rendering
                                // the file still leaves the entry in the list.
                                item2.Option = "Found";
                                string filedisplay = $"{item2.UFilenameBase}.{item2.UFilenameExtension}";
                                // The cloud row's D4 wins when set; for example with D4 empty and
                                // Guid "g1" the link becomes the PDFDoc address followed by
                                // "?code=g1".
                                string urlcode = string.IsNullOrEmpty(item.D4) ? item2.Guid! : item.D4;
                                string urlstring = $"{CloudServiceManager.PDFDoc}?code={urlcode}";
                                item2.URLString = urlstring;
                                string html = string.Empty;

                                try
                                {
                                    // Page tools zone >>>>>>
                                    int pageindex = 0;
                                    int pagecount = 0;
                                    string errormessage = string.Empty;
                                    Microsoft.Maui.Controls.ImageSource? pageimgsource = null;

                                    MemoryStream pagemb = new MemoryStream();
                                    SKBitmap? pagebitmap = null;

                                    // Rendering needs the file on local disk; when it is absent,
                                    // the entry keeps its earlier page data and Update is not
                                    // called, only URLString changes.
                                    if (File.Exists(item.MDXFilenameFullpath))
                                    {
                                        // The whole PDF is read into memory before conversion, so
                                        // memory use grows with file size.
                                        byte[] filechucks = File.ReadAllBytes(item.MDXFilenameFullpath);

                                        System.Threading.CancellationToken cancellationToken = System.Threading.CancellationToken.None;
                                        // The converter returns a tuple; an error of null is what
                                        // marks success and makes the image, page index, page
                                        // count and bitmap usable.
                                        var unilocker = await AXIPDFReaderProducer.Instance.GetConvertedPdfFileStreamAsync(filechucks, cancellationToken);

                                        if (unilocker.error == null)
                                        {
                                            pageimgsource = unilocker.imagesource;
                                            pageindex = unilocker.pageindex;
                                            pagecount = unilocker.pagecount;
                                            pagebitmap = unilocker.bitmap;
                                        }
                                        else
                                        {
                                            // On error the page index and count stay at zero and
                                            // the message is handed to the page object for display
                                            // instead of an image.
                                            errormessage = unilocker.error;
                                        }

                                        // pageindex is zero-based and the page object expects a
                                        // one-based number, so index 0 is shown as page 1 of
                                        // pagecount.
                                        MDXPageString __componentString = new(item.D3, false, pageindex + 1, pagecount, pageimgsource, errormessage)
                                        {
                                            MDXFilenameIcon = "pdficon.png",
                                            MDXFilenameFullpath = item.MDXFilenameFullpath,
                                            MDXFilenameFullpath2 = item.MDXFilenameFullpath2
                                        };

                                        html = __componentString.RenderHTML();
                                        item2.MDXPageString = __componentString;
                                        item2.MDXFilenameURI = item.MDXFilenameFullpath;
                                        // The bitmap from the converter is stored on the entry, so
                                        // the entry holds it after this method returns.
                                        item2.MDXPageBitmap = pagebitmap;

                                        // Page tools zone <<<<<<
                                        item2.Update();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any exception in reading, converting or rendering is caught
                                    // here, traced and not rethrown, so one bad file does not stop
                                    // the other entries or the sweep.
                                    html = $"{filedisplay}";
                                    System.Diagnostics.Trace.WriteLine($"{ex}");
                                }
                            });

                            // An entry of kind "SelviMex" that matches is not marked "Found".
                            // Instead a new cover entry is added with "Found" and the old entry is
                            // swept, so it is in effect replaced by a freshly loaded one.
                            await nnObroLixItemsP.Where(s => s.MDXKind == "SelviMex").ForEachAsync(async item3 =>
                              {
                                  // Without an SelviMexGuid, or when the book row is missing, no
                                  // replacement is added and the matched entry is removed by the
                                  // sweep.
                                  if (!string.IsNullOrEmpty(item.SelviMexGuid))
                                  {
                                      // The matched SelviMex entry is never marked "Found"; only
                                      // the new cover built below is, so the old entry is swept
                                      // and replaced by this one.
                                      SelviMexDataEntity? selvimexentity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(item.SelviMexGuid);

                                      if (selvimexentity != null)
                                      {
                                          // PELTAVIAPlatformUserSignInItemEntity.DefaultColumns
                                          // chooses the columns here, where the other method lists
                                          // them inline.
                                          PELTAVIAPlatformUserSignInItemEntity? useritem = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == selvimexentity.PartitionKey || e.UserID == selvimexentity.PartitionKey, PELTAVIAPlatformUserSignInItemEntity.DefaultColumns);
                                          PELTAVIAPlatformUserSignInItemEntity? platformUserSignInItemEntity = useritem;

                                          // Built like the covers in RefreshObroLixItemsAsync, but
                                          // its Command is PELTAVIAChatItemCommand while
                                          // MenuCommand stays SelviMexItemCommand, and the owner
                                          // image comes from PELTAVIAPlatformServiceManager.
                                          var __componentBookString =
                                          new SelviMexCoverViewModelExt(selvimexentity)
                                          {
                                              SelviMexClass = "SelviMex",
                                              Guid = selvimexentity.RowKey,
                                              Command = PELTAVIAChatItemCommand,
                                              MenuCommand = SelviMexItemCommand,
                                              SelviMexGuid = selvimexentity.MicroDocumentGuid,
                                              TitleText = selvimexentity.TitleText,
                                              AbstractText = selvimexentity.AbstractText,
                                              TimeStamp = DravaRen.Helpers.DateTimeFormat.SimpleEasyFormat(selvimexentity.DocumentCreationTimeStamp, DateTimeKind.Utc),
                                              MicroCode = selvimexentity.Ukey,
                                              ObroLixCode = selvimexentity.ObroLixCode,
                                              ObroLixClassCode = selvimexentity.ObroLixClassCode,
                                              SelviMexKind = selvimexentity.MDXKind,
                                              CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, selvimexentity.CoverImage, Constants.BlobCoverImage),
                                              UserTImage = await VelleRio.CloudService.Azure.CloudServices.PELTAVIAPlatformServiceManager.Instance.GetUserTImageSourceByGuidAsync(platformUserSignInItemEntity?.RowKey),
                                              User = platformUserSignInItemEntity?.UserName,
                                              MicroQRCode = $"http://www.bookshelf.example/bookview?guid={selvimexentity.MicroDocumentGuid}",
                                              Entity = selvimexentity,
                                              CurrentObroLixItemDataEntity = item,
                                              Option = "Found",
                                          };
                                          // Added while the matched entries are still being walked
                                          // by ForEachAsync; the new entry has Option "Found" and
                                          // the old one still "NotFound", so the sweep separates
                                          // them.
                                          ObroLixChatItems.Add(__componentBookString);
                                      }
                                  }
                              }
                            );
                        }
                    }

                    // Snapshot of everything left unmarked: entries with no cloud row, replaced
                    // SelviMex entries and matched entries of other kinds.
                    var nnObroLixItems = ObroLixChatItems.Where(s => s.Option == "NotFound").ToList();

                    if (nnObroLixItems.Any())
                    {
                        foreach (var remmovedtemp in nnObroLixItems)
                        {
                            this.ObroLixChatItems.Remove(remmovedtemp);
                        }
                    }
                }
            }
            catch { throw; }
            finally
            {
                this.IsBusy = false;
            }
        }
    }
}
