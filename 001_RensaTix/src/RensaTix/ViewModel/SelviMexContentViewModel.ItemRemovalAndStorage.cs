/*
 * Removes a selected content item from the editor together with the blob files and table rows it
 * owns, and saves and loads the story that holds those items. Removal reads the selected view
 * model's DataItem and deletes its media from the data container according to its section name and
 * block kind. It then deletes the item's table row, drops it from the view section and the bound
 * list, re-saves the current story and moves the selection. Saving stamps the DataItem in
 * SavedSelviMexContent, uploads its JSON, updates the entity, the localized title and description
 * records and the database copy. Loading parses a story's JSON and fills its top-level items with
 * the rows stored under the story's RowKey, recursing into collections, and sets the
 * _currentSelviMexDataEntity that removal re-saves.
 */
using RensaTix.Views.SelviMex;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using DravaRen.Data;
using System.Diagnostics;
using static System.Net.Mime.MediaTypeNames;
using VelleRio.CloudService.Azure.TableDataEntity;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Core.Extensions;
using DravaRen.Helpers;
using Newtonsoft.Json.Linq;
using System.Text.Json;
using System.Diagnostics.Metrics;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using VelleRio.CloudService.Azure.CloudServices;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using X.Web.MetaExtractor;
using MetadataExtractor.IO;

namespace RensaTix.ViewModel
{
    public partial class SelviMexContentViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// The whole removal runs in one try block. If any storage call throws, the exception is
        /// only traced and every later step is skipped, so the item can stay in the list and its
        /// row in the table. Nothing happens when no item is selected.
        /// </summary>
        private async Task RemoveSelecteSelviMexItem()
        {
            try
            {
                var selectedview = GetCurrentSelectedSelviMexIemViewModel();
                if (selectedview != null)
                {
                    // The index is taken before the item leaves the list and is used at the end to
                    // pick the item to select next. A view model not found in the list gives -1,
                    // and then no new selection is made.
                    int index = SelviMexContentItems.IndexOf(selectedview);
                    var selected = selectedview.Data;
                    // Only the section names listed here delete files. Any other name goes
                    // straight to the row deletion below.
                    switch (selected.Name)
                    {
                        case "TitleSection":
                            DataItem titleData = selected;
                            // A missing property, or one that is not a string, gives null through
                            // the as cast, and the IsNullOrEmpty check then skips it.
                            string coimagesource = titleData.Properties.Get("Title.CoverImage") as string;
                            if (!string.IsNullOrEmpty(coimagesource))
                            {
                                // Files are removed one at a time and each call is awaited in
                                // order, so the first call that throws stops every removal after
                                // it.
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(coimagesource, ObroLixServiceManager.SelviMexDataContainer);
                            }
                            break;
                        case "BlockSection":
                            DataItem blockData = selected;
                            // The four block properties are read once here, and each block kind
                            // below removes only the ones it uses. For example, only Video also
                            // removes OriginalSource.
                            string blockkind = blockData.Properties.Get("Block.BlockKind") as string;
                            string blockcoimagesource = blockData.Properties.Get("Block.CoverImage") as string;
                            string source = blockData.Properties.Get("Block.Source") as string;
                            string orgsource = blockData.Properties.Get("Block.OriginalSource") as string;

                            switch (blockkind)
                            {
                                case "FileContainer":
                                    if (!string.IsNullOrEmpty(blockcoimagesource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    if (!string.IsNullOrEmpty(source))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    // Each FileContainer child holds one file under
                                    // File.FileSource, and every non-empty one is removed.
                                    foreach (var item in blockData.Items)
                                    {
                                        var filesource = item.Properties.Get("File.FileSource") as string;
                                        if (!string.IsNullOrEmpty(filesource))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(filesource, ObroLixServiceManager.SelviMexDataContainer);
                                        }
                                    }
                                    break;
                                case "Image":
                                    if (!string.IsNullOrEmpty(blockcoimagesource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    if (!string.IsNullOrEmpty(source))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    break;
                                case "ImageList":
                                    if (!string.IsNullOrEmpty(blockcoimagesource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    if (!string.IsNullOrEmpty(source))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    // Image list sub-items reuse the Block.Source and
                                    // Block.CoverImage keys, so the outer variables are
                                    // overwritten here after the block's own files are already
                                    // gone.
                                    foreach (var subitem in blockData.Items)
                                    {
                                        source = subitem.Properties.Get("Block.Source") as string;
                                        if (!string.IsNullOrEmpty(source))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                        }
                                        blockcoimagesource = subitem.Properties.Get("Block.CoverImage") as string;
                                        if (!string.IsNullOrEmpty(blockcoimagesource))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                        }
                                    }
                                    break;
                                case "SocialFeedData":

                                    if (!string.IsNullOrEmpty(blockcoimagesource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    if (!string.IsNullOrEmpty(source))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                    }

                                    // Social feed sub-items keep their files under SocialFeedData
                                    // keys rather than the Block keys.
                                    foreach (var subitem in blockData.Items)
                                    {
                                        blockcoimagesource = subitem.Properties.Get("SocialFeedData.CoverImage") as string;
                                        if (!string.IsNullOrEmpty(blockcoimagesource))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                        }
                                        source = subitem.Properties.Get("SocialFeedData.Source") as string;
                                        if (!string.IsNullOrEmpty(source))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                        }
                                    }
                                    break;
                                case "PresenationData":
                                    if (!string.IsNullOrEmpty(blockcoimagesource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    if (!string.IsNullOrEmpty(source))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    // The first pass removes each sub-item's Block.Source file,
                                    // and the second pass removes each sub-item's Block.CoverImage
                                    // file.
                                    foreach (var item in blockData.Items)
                                    {
                                        source = item.Properties.Get("Block.Source") as string;
                                        if (!string.IsNullOrEmpty(source))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                        }
                                    }
                                    foreach (var item in blockData.Items)
                                    {
                                        blockcoimagesource = item.Properties.Get("Block.CoverImage") as string;
                                        if (!string.IsNullOrEmpty(blockcoimagesource))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                        }
                                    }
                                    break;
                                case "Video":
                                    if (!string.IsNullOrEmpty(blockcoimagesource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    if (!string.IsNullOrEmpty(source))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    if (!string.IsNullOrEmpty(orgsource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(orgsource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    break;
                                // Both spellings are handled alike, and only the cover image is
                                // removed for these kinds.
                                case "YouttubeVideo":
                                case "YoutubeVideo":
                                    if (!string.IsNullOrEmpty(blockcoimagesource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    break;
                                case "Webpage":
                                    if (!string.IsNullOrEmpty(blockcoimagesource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    break;
                                case "PDFDocument":
                                    if (!string.IsNullOrEmpty(blockcoimagesource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    if (!string.IsNullOrEmpty(source))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    break;
                                case "MapContainer":
                                    if (!string.IsNullOrEmpty(blockcoimagesource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    break;
                                case "SelviMexLink":
                                case "MDXLinkDoc":
                                    if (!string.IsNullOrEmpty(blockcoimagesource))
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blockcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                    break;
                            }
                            break;
                        case "InnerDocSection":
                            DataItem mdxtlData = selected;
                            string mdxtlcoimagesource = mdxtlData.Properties.Get("InnerDocument.CoverImage") as string;
                            if (!string.IsNullOrEmpty(mdxtlcoimagesource))
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(mdxtlcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                            }
                            // Inner documents and collections have their cover removed here, and
                            // their nested data is handed to RemoveInnerDocData.
                            await RemoveInnerDocData(selected);
                            break;
                        case "CollectionSection":
                            DataItem collectionData = selected;
                            string collcoimagesource = collectionData.Properties.Get("Collection.CoverImage") as string;
                            if (!string.IsNullOrEmpty(collcoimagesource))
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(collcoimagesource, ObroLixServiceManager.SelviMexDataContainer);
                            }
                            await RemoveInnerDocData(selected);
                            break;
                        case "BookChapterSection":
                            // A chapter's children are the rows whose PartitionKey is the
                            // chapter's Guid. Each child is deleted with
                            // DeleteSelviMexAllDataItemEntityAsync. Only when that returns true
                            // are its localized records removed, meaning those with Kind
                            // "SelviMex" partitioned by the child's RowKey. The chapter's own row
                            // is deleted below like any other item.
                            var bookchapteritems = await ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataEntity>(e => e.PartitionKey == selected.Guid).ToListAsync();
                            foreach (var bookitem in bookchapteritems)
                            {
                                if (await ObroLixServiceManager.Instance.DeleteSelviMexAllDataItemEntityAsync(bookitem))
                                {
                                    var anotations = await ObroLixServiceManager.Instance.GetTableDataAsync<PELTAVIALangDataItemEntity>(e => e.PartitionKey == bookitem.RowKey && e.Kind == "SelviMex").ToListAsync();
                                    foreach (var annot in anotations)
                                    {
                                        await ObroLixServiceManager.Instance.DeleteTableDataAsync(annot);
                                    }
                                }
                            }
                            break;
                        case "FunctionSection":
                            foreach (var item in  selected.Items)
                            {
                                // A function item may carry a text-to-speech media file, and each
                                // non-empty one is removed from the container.
                                var mediaSourceName = item.Properties.Get("Function.TextToSpeechMediaSource") as string;
                                if(!string.IsNullOrEmpty(mediaSourceName)) 
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(mediaSourceName, ObroLixServiceManager.SelviMexDataContainer);
                                }
                            }
                            break;
                    }
                    // The table row is deleted only after the media files are removed. A failed
                    // delete is only traced, and the item is still removed from the view and the
                    // list.
                    // A link block's Guid is the linked story's RowKey: only its own row in this story goes,
                    // not the items stored under that story's key.
                    if (selected.Properties.Get("Block.BlockKind") is "SelviMexLink" or "MDXLinkDoc")
                    {
                        var book = RowPartitionKey;
                        // The lookup matches both keys, so a row with the same RowKey under
                        // another partition is left alone. When no row matches, nothing is
                        // deleted.
                        var linkRow = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.RowKey == selected.Guid && e.PartitionKey == book);
                        if (linkRow != null) await ObroLixServiceManager.Instance.DeleteSelviMexDataItemEntityAsync(linkRow);
                    }
                    else if (!await ObroLixServiceManager.Instance.DeleteSelviMexDataItemEntityAsync(selected.Guid))
                    {
                        Trace.WriteLine("RemoveSelecteMDXItem faile");
                    }
                    // The item leaves the view section of the current content before it leaves the
                    // bound list. For a title section, GetViewSection may first create that view
                    // section.
                    SelviMexUtility.RemoveDocumentViewItem(GetViewSection(CurrentSelviMexContent), selected);
                    SelviMexContentItems.Remove(selectedview);
                    var tempdoc = _currentSelviMexDataEntity;
                    // The save passes loadable false, so it never triggers LoadCurrentSelviMex. It
                    // is skipped when no story entity is current.
                    if (tempdoc != null) await SaveSelviMexContent(tempdoc, null, false);
                    if (index > -1)
                    {
                        // Removing index 3 from five items leaves four, and the item now at index
                        // 2, the one before it, is selected. Removing index 0 selects the new
                        // first item. With one or two items left, the first is selected, and with
                        // none left, nothing is selected.
                        if (SelviMexContentItems.Count > 2)
                        {
                            SelectSelviMexContentItem(SelviMexContentItems[index > 0 ? index - 1 : 0]);
                        }
                        else if (SelviMexContentItems.Count > 0)
                        {
                            SelectSelviMexContentItem(SelviMexContentItems[0]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($" RemoveSelecteMDXItem: {this.GetType().Name}= {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
            }
        }
        /// <summary>
        /// The list of item view models that the view binds to. Removal takes the selected view
        /// model out of it.
        /// </summary>
        public ObservableCollection<SelviMexContentViewItemViewModel> SelviMexContentItems { get; set; }
        /// <summary>
        /// Notifies by hand through ObservableObject's OnPropertyChanged, which picks up the
        /// caller's name, IsSelviMexSortStory. It raises the event on every set, even when the
        /// value is unchanged.
        /// </summary>
        public bool IsSelviMexSortStory { 
            get
            { return _isSelviMexSortStory; } 
            set
            {
                _isSelviMexSortStory = value;
                OnPropertyChanged();
            } 
        }
        /// <summary>
        /// Each LoadFromDB call that parses data replaces this with a new empty collection.
        /// </summary>
        public ObservableCollection<SelviMexContentViewItemViewModel> ObroLixItems { get; set; }

        /// <summary>
        /// A plain wrapper over _currentSelviMexContent, and setting it raises no change
        /// notification.
        /// </summary>
        private DataItem CurrentSelviMexContent
        {
            get { return _currentSelviMexContent; }
            set { _currentSelviMexContent = value; }
        }
        /// <summary>
        /// Returns the DataItem that holds the displayed items. For a title section, this is its
        /// child named ViewSection, created with a new upper-case Guid and appended when absent, so
        /// the call can change data. For any other name, including ViewSection, it returns data
        /// itself. data must not be null, because its Name is read first.
        /// </summary>
        private DataItem GetViewSection(DataItem data)
        {
            DataItem view = null;
            switch (data.Name)
            {
                case "TitleSection":
                    view = data?.GetDataItemByName("ViewSection");
                    if (view == null)
                    {
                        view = new DataItem()
                        {
                            Guid = Guid.NewGuid().ToString().ToUpper(),
                            Name = "ViewSection",
                            Properties = new Properties(),
                            Items = [],
                        };
                        data?.Items.Add(view);
                    };
                    break;
                case "ViewSection":
                    view = data;
                    break;
                default:
                    view = data;
                    break;
            }
            return view;
        }

        /// <summary>
        /// The DataItem that SaveSelviMexContent stamps, serializes and uploads. The entity
        /// argument only receives fields copied from it.
        /// </summary>
        private DataItem SavedSelviMexContent { get; set; }


        /// <summary>
        /// Returns null for null or empty text, which makes LoadFromDB return without loading.
        /// Otherwise the text is parsed by JSONDataController.
        /// </summary>
        private DataItem GetContentsJsonData(string jsonstr)
        {
            if (!string.IsNullOrEmpty(jsonstr))
            {
                return JSONDataController.LoadDataFromJSON(jsonstr);
            }
            return null;
        }

        /// <summary>
        /// A null entity returns at once. Both branches act on SavedSelviMexContent, and when it is
        /// null no blob upload or entity save happens, but the localized records and SaveOnDB still
        /// run.
        /// </summary>
        public async Task SaveSelviMexContent(SelviMexDataEntity entity, DataItem? newdata = null, bool loadable = true)
        {
            if (entity == null) { return; }

            // Only this branch touches the Data timestamps. Data.CreateTimestamp is set once and
            // never overwritten, and Data.UpdateTimestamp is refreshed. The other branch refreshes
            // only the Control stamps.
            if (string.IsNullOrEmpty(entity.MicroDocumentGuid))
            {

                var data = SavedSelviMexContent;
                if (data != null)
                {
                    if (!data.Properties.Contains("Data.CreateTimestamp"))
                    {
                        data.Properties.Set("Data.CreateTimestamp", DateTimeOffset.UtcNow.ToString("O"));
                    }
                    data.Properties.Set("Data.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));
                    // Each save writes a new upper-case GUID as the update flag. Timestamps are
                    // UTC round-trip "O" strings.
                    data.Properties.Set("Control.UpdateFlag", Guid.NewGuid().ToString().ToUpper());
                    data.Properties.Set("Control.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));
                    string jsonstr = JSONDataController.GetJSONStringFromData(data);
                    // TotalDataSize is GetMicroDocSize plus the length of the JSON serialized
                    // before the size was added. For example, 5000 plus 1200 is stored as "6200".
                    // The data is serialized again on the next line so that the uploaded text
                    // includes the size.
                    data.Properties.Set("Control.TotalDataSize", ((await SelviMexUtility.GetMicroDocSize(data))+ jsonstr.Length ).ToString());
                    jsonstr = JSONDataController.GetJSONStringFromData(data);
                    entity.CoverImage = data.Properties.Get("Title.CoverImage") as string;
                    entity.TitleText = data.Properties.Get("Title.Text") as string;
                    entity.AbstractText = data.Properties.Get("Abstract.Text") as string;
                    entity.ContentLength = data.Properties.Get("Control.TotalDataSize") as string;
                    // The blob is named MicroDocumentBloBName when that is set, otherwise
                    // MicroDocumentGuid, and is written to the data container.
                    await ObroLixServiceManager.Instance.UploadStringToContainerAsync(jsonstr, string.IsNullOrEmpty(entity.MicroDocumentBloBName) ? entity.MicroDocumentGuid : entity.MicroDocumentBloBName, ObroLixServiceManager.SelviMexDataContainer);

                    // The entity is saved after the upload, carrying the cover, title, abstract
                    // and size copied from the data.
                    await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(entity);
                }
            }
            else
            {
                var data = SavedSelviMexContent;
                if (data != null)
                {
                    data.Properties.Set("Control.UpdateFlag", Guid.NewGuid().ToString().ToUpper());
                    data.Properties.Set("Control.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));
                    string jsonstr = JSONDataController.GetJSONStringFromData(data);
        
                    // Uses the same size rule as the first branch: the content size plus the
                    // length of the JSON before the size was set.
                    data.Properties.Set("Control.TotalDataSize", ((await SelviMexUtility.GetMicroDocSize(data))+ jsonstr.Length) .ToString());
                    jsonstr = JSONDataController.GetJSONStringFromData(data);

                    entity.CoverImage = data.Properties.Get("Title.CoverImage") as string;
                    entity.TitleText = data.Properties.Get("Title.Text") as string;
                    entity.AbstractText = data.Properties.Get("Abstract.Text") as string;
                    entity.ContentLength = data.Properties.Get("Control.TotalDataSize") as string;

                    await ObroLixServiceManager.Instance.UploadStringToContainerAsync(jsonstr , string.IsNullOrEmpty(entity.MicroDocumentBloBName) ? entity.MicroDocumentGuid : entity.MicroDocumentBloBName, ObroLixServiceManager.SelviMexDataContainer);

                    await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(entity);
                }
            }

            // Localized records are keyed by the book's RowKey as partition, Kind "SelviMex" and
            // Item. There is one record per Item, and it is reused if found.
            var titlelang1 = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIALangDataItemEntity>(e => e.PartitionKey == entity.RowKey && e.Kind == "SelviMex"  && e.Item == "TitleText") ;
            // When the title record is missing, it is created with a new upper-case GUID as RowKey
            // and the story's RowKey as partition, and a failed save is ignored. When it exists,
            // its text and locale are overwritten with the entity's title and the current culture
            // name.
            if (titlelang1 == null)
            {
                titlelang1 = new PELTAVIALangDataItemEntity((Guid.NewGuid()).ToString().ToUpper(), entity.RowKey)
                {
                    Kind = "SelviMex",
                    Item = "TitleText",
                    Data = entity.TitleText,
                    Locale = System.Globalization.CultureInfo.CurrentCulture.Name
                };
                if (!await ObroLixServiceManager.Instance.SaveTableDataAsync(titlelang1))
                {

                }
            }
            else
            {
                titlelang1.Data = entity.TitleText;
                titlelang1.Locale = System.Globalization.CultureInfo.CurrentCulture.Name;
                await ObroLixServiceManager.Instance.SaveTableDataAsync(titlelang1);
            }
            // The description record holds the entity's AbstractText and is created or updated the
            // same way as the title record.
            var titlelang2 = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIALangDataItemEntity>(e => e.PartitionKey == entity.RowKey && e.Kind == "SelviMex" && e.Item == "DescriptionText");
            if (titlelang2 == null)
            {
                titlelang2 = new PELTAVIALangDataItemEntity((Guid.NewGuid()).ToString().ToUpper(), entity.RowKey)
                {
                    Kind = "SelviMex",
                    Item = "DescriptionText",
                    Data = entity.AbstractText,
                    Locale = System.Globalization.CultureInfo.CurrentCulture.Name
                };
                if (!await ObroLixServiceManager.Instance.SaveTableDataAsync(titlelang2))
                {

                }
            }
            else
            {
                titlelang2.Data = entity.AbstractText;
                titlelang2.Locale = System.Globalization.CultureInfo.CurrentCulture.Name;
                await ObroLixServiceManager.Instance.SaveTableDataAsync(titlelang2);
            }

            var sw = new Stopwatch();
            sw.Start();

            // This saves _currentSelviMexDataEntity, not the entity parameter, together with
            // SavedSelviMexContent.
            await SaveOnDB(_currentSelviMexDataEntity, SavedSelviMexContent);

            // The first save with loadable true loads the story once through LoadCurrentSelviMex
            // and then sets _isDataLoaded, so later saves don't reload. If that load throws, the
            // flag stays false.
            if (loadable && !_isDataLoaded)
            {
                await LoadCurrentSelviMex(true);
                _isDataLoaded = true;
            }
        }


        /// <summary>
        /// Appends to data.Items each row stored under guid whose section is a block, a collection
        /// or a book chapter, and skips rows of any other section. Each row's JSON is its Data
        /// followed by its DataMore. Collections are filled recursively with their own RowKey as
        /// the next guid, so the nesting follows the stored rows. Calling this twice for the same
        /// item appends the rows twice.
        /// </summary>
        public async Task LoadFromDBNext(string guid, DataItem data)
        {

            var dds = await ObroLixServiceManager.Instance.GetSelviMexDataItemEntityAsync(guid);

            // The editing mode is read from the item being filled. The four timeline-like modes
            // listed sort rows by RecordTimestamp, and every other mode sorts by Index.
            var editingmode = data.Properties.Get("Document.EditingMode") as string;
            if (editingmode == "Social" || editingmode == "TimeLine" || editingmode == "MDXTimelineDoc" || editingmode == "CommMDXTimelineDoc" )
            {
               dds = dds.OrderBy(s => s.RecordTimestamp).ToList();
            }
            else
            {
                dds = dds.OrderBy(s => s.Index).ToList();
            }

            foreach (var dd in dds)
            {
                switch (dd.Section)
                {
                    case "BlockSection":
                        var block = DravaRen.Helpers.JsonDataController.LoadDataFromJSON<DataItem>(dd.Data + dd.DataMore);
                        data.Items.Add(block);
                        break;
                    case "CollectionSection":
                        var collection = DravaRen.Helpers.JsonDataController.LoadDataFromJSON<DataItem>(dd.Data + dd.DataMore);
                        data.Items.Add(collection);
                        await LoadFromDBNext(dd.RowKey, collection);
                        break;
                    case "BookChapterSection":
                        var bookchapter = DravaRen.Helpers.JsonDataController.LoadDataFromJSON<DataItem>(dd.Data + dd.DataMore);
                        data.Items.Add(bookchapter);
                        break;
                }
            }
        }
        /// <summary>
        /// Parses the entity's Data plus DataMore, and when that text is empty it returns null and
        /// changes no state. Otherwise it makes the entity current, resets ObroLixItems and passes
        /// each top-level item to LoadFromDBNext with the entity's RowKey. Each of those items
        /// therefore receives the rows stored under that key.
        /// </summary>
        public async Task<DataItem> LoadFromDB(SelviMexDataEntity entity)
        {
            var data = GetContentsJsonData(entity.Data + entity.DataMore);
            if (data != null)
            {
                _currentSelviMexDataEntity = entity;

                ObroLixItems = new ObservableCollection<SelviMexContentViewItemViewModel>();
                foreach (DataItem item in data.Items)
                {
                    await LoadFromDBNext(entity.RowKey, item);
                }
            }
    
            return data;
        }
    }
}
