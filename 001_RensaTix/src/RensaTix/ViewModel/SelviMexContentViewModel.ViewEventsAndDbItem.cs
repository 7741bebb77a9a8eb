/*
 * Builds a document tree from stored table rows and handles the content view's tap, scroll and
 * selection events. BuildSelviMexDataItemAsync fetches the rows for an entity and turns them into
 * one tree. The root comes from the TitleSection row, and a "ViewSection" child holds the block,
 * collection and chapter items. UpdateSelviMexdbItemAsync sets that tree, through
 * Mapper.BuildSelviMexContentVM, as CurrentSelviMexContent and starts loading it.
 * Table-of-contents taps change CurrentSelviMexContent, then clear and reload SelviMexContentItems
 * before scrolling. Scroll, selection and tap handlers set per-item flags and the forward button,
 * using the current document's "Document.EditingMode" and editor mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Views.Options;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel.Communication;

using Syncfusion.Maui.TabView;

using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Behaviors;

using RensaTix.Models;
using RensaTix.Views;
using RensaTix.Views.SelviMex;

using Plugin.Maui.Audio;

using YoutubeExplode;
using YoutubeExplode.Common;
using YoutubeExplode.Videos.Streams;

using LocalizationResourceManager.Maui;
using Newtonsoft.Json;
using Microsoft.Maui.Controls.Shapes;
using static System.Net.Mime.MediaTypeNames;
using static System.Collections.Specialized.BitVector32;
using System.Runtime.ConstrainedExecution;
using System.Data;

namespace RensaTix.ViewModel
{
    public partial class SelviMexContentViewModel : ObservableObject,IDisposable
    {
        /// <summary>
        /// Returns null when no row has Section "TitleSection"; otherwise returns the parsed root,
        /// whose last child is the "ViewSection" holding every BlockSection, CollectionSection and
        /// BookChapterSection row's item.
        /// </summary>
        async Task<DravaRen.Data.DataItem> BuildSelviMexDataItemAsync(VelleRio.CloudService.Azure.TableDataEntity.SelviMexDataEntity entity)
        {
            DravaRen.Data.DataItem section = null;
            DravaRen.Data.DataItem dataviewsection = null;
            // Every row for this document is read in one call, keyed by the entity's RowKey, and
            // both passes below run over this same list.
            var isectionList = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetSelviMexDataItemEntityAsync(entity.RowKey);
            // Binding necessary item
            isectionList = isectionList.OrderBy(s => s.Index).ToList();
            foreach (var item in isectionList)
            {
                // If several TitleSection rows exist, each one replaces section and
                // dataviewsection, so only the last one in Index order becomes the result.
                if (item.Section == "TitleSection")
                {
                    // A row's JSON is split across the Data and DataMore columns, so the two are
                    // joined before parsing; parsing either column alone would give a cut-off
                    // document.
                    section = DravaRen.Helpers.JsonDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.Data+ item.DataMore);
                    // The ViewSection takes the root's Guid, which is why the table-of-contents
                    // handler maps a parent named "ViewSection" back to the saved root document.
                    dataviewsection = new DravaRen.Data.DataItem() //create ViewSection
                    {
                        Guid = section.Guid,
                        Name = "ViewSection",
                        Properties = new DravaRen.Data.Properties(),
                        Items = new List<DravaRen.Data.DataItem>()
                    };
                    section.Items.Add(dataviewsection);
                }
            }
            //Loading DataItems
            if (section != null)
            {
                // The editing mode comes from the parsed title row, so it can only be read after
                // the first pass has found that row.
                var editingmode = section.Properties.Get("Document.EditingMode") as string;
                // Feed-like modes list entries by RecordTimestamp so they appear in time order;
                // every other mode, including a missing mode, keeps the authored Index order.
                if (editingmode == "ShortStory" || editingmode == "Social" || editingmode == "TimeLine" || editingmode == "MDXTimelineDoc" || editingmode == "CommMDXTimelineDoc")
                {
                    isectionList = isectionList.OrderBy(s => s.RecordTimestamp).ToList();
                }
                else
                    isectionList = isectionList.OrderBy(s => s.Index).ToList();
                // entity transfer DravaRen.Data.DataItem
                foreach (var item in isectionList)
                {
                    // Rows with any other Section value, the TitleSection row included, are
                    // skipped in this pass, so the root is never added under its own ViewSection.
                    if (item.Section == "BlockSection")
                    {
                        DravaRen.Data.DataItem itemsub = DravaRen.Helpers.JsonDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.Data + item.DataMore);
                        // dataviewsection is set together with section, so inside this branch it
                        // is non-null whenever a title row was found.
                        if (dataviewsection != null)
                            dataviewsection.Items.Add(itemsub); //add first level con dataview section              
                    }
                    else if (item.Section == "CollectionSection")
                    {
                        DravaRen.Data.DataItem itemsub = DravaRen.Helpers.JsonDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.Data + item.DataMore);
                        if (dataviewsection != null)
                        {
                            dataviewsection.Items.Add(itemsub); //add first level con dataview section
                        }
                        // Unlike a plain block, a collection also has its row's RowKey and parsed
                        // item passed to LoadFromDBNext; the call is awaited before the next row,
                        // so rows are handled one at a time in the chosen order.
                        await LoadFromDBNext(item.RowKey, itemsub);
                    }
                    else if (item.Section == "BookChapterSection")
                    {
                        // Chapter rows are handled the same way as collection rows: added under
                        // the ViewSection, then passed with their RowKey to LoadFromDBNext.
                        DravaRen.Data.DataItem itemsub = DravaRen.Helpers.JsonDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.Data + item.DataMore);
                        if (dataviewsection != null)
                            dataviewsection.Items.Add(itemsub); //add first level con dataview section
                        await LoadFromDBNext(item.RowKey, itemsub);
                    }
                }
            }
            return section;
        }


        /// <summary>
        /// Does nothing for a null entry or a Guid that FindTargetDataItem cannot resolve.
        /// Container items (InnerDocSection, CollectionSection, TitleSection) become the current
        /// document and are reloaded. Blocks of the three link or header kinds are selected and
        /// scrolled to within their parent document. Any other block kind or item name is ignored.
        /// </summary>
        public async Task SelviMexTOCTreeView_ItemTappedAtionAsync(TableofContentItem selectedtoc)
        {
            if (selectedtoc != null)
            {
                var dataItem = FindTargetDataItem(selectedtoc.Guid);
                if (dataItem != null)
                {
                    // The block kind may be null when the property is missing, and then no block
                    // branch below matches.
                    string? itemKindP = dataItem.Properties.Get("Block.BlockKind") as string;
                    switch (dataItem.Name)
                    {
                        case "BlockSection":
                            {
                                if (itemKindP == "SelviMexLink" || itemKindP == "MDXLinkDoc" || itemKindP == "HeaderText")
                                {
                                    var parenttag = FindParentTargetDataItem(selectedtoc.Guid);
                                    // When the block already belongs to the shown document, the
                                    // reload is skipped and only the search and scroll run.
                                    if (parenttag.Guid != this.CurrentSelviMexContent.Guid)
                                    {
                                        // Switching to the parent before searching is needed
                                        // because SelviMexContentItems only holds the items of the
                                        // current document.
                                        // A block on the story's top has the root's ViewSection for its parent; the root is loaded, with its title.
                                        this.CurrentSelviMexContent = parenttag.Name == "ViewSection" ? SavedSelviMexContent : parenttag;
                                        this.SelviMexContentItems.Clear();
                                        await LoadCurrentSelviMex(false);
                                        UpdateNavigatorButtons();
                                    }
                                 
                                    // Items are matched on their Data.Guid against the tapped
                                    // entry; when several match, the first one is selected and
                                    // scrolled to.
                                    var searchitem = this.SelviMexContentItems.Where(c => c.Data.Guid == selectedtoc.Guid);
                                    if (searchitem != null && searchitem.Any())
                                    {
                                        await SelectSelviMexItem(searchitem.FirstOrDefault());
                                        // Scrolling starts one second after the selection is
                                        // applied, so the target row is centered only after that
                                        // pause.
                                        await Task.Delay(1000);
                                        // With no collection view attached, the null-conditional
                                        // skips the scroll but the selection still stands.
                                        this._collectionView?.ScrollTo(searchitem.FirstOrDefault(), position: Microsoft.Maui.Controls.ScrollToPosition.Center, animate: true);
                                    }
                                }
                            }
                            break;
                        // Each container case repeats the same three steps: make the item current,
                        // clear the shown list, reload without updating the table of contents,
                        // then refresh the navigator buttons.
                        case "InnerDocSection":
                            {
                                this.CurrentSelviMexContent = dataItem;
                                this.SelviMexContentItems.Clear();
                                await LoadCurrentSelviMex(false);
                                UpdateNavigatorButtons();
                            }
                            break;
                        case "CollectionSection":
                            {
                                this.CurrentSelviMexContent = dataItem;
                                this.SelviMexContentItems.Clear();
                                await LoadCurrentSelviMex(false);
                                UpdateNavigatorButtons();

                            }
                            break;
                        case "TitleSection":
                            {
                                this.CurrentSelviMexContent = dataItem;
                                this.SelviMexContentItems.Clear();
                                await LoadCurrentSelviMex(false);
                                UpdateNavigatorButtons();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Records the first visible index, then sets per-item flags by editing mode; a null
        /// document or missing mode takes the default branch. Any exception thrown while doing this
        /// is swallowed, so a failed pass leaves the flags as they were part-way.
        /// </summary>
        public void BookContentCollectionView_Scrolled(object? sender, ItemsViewScrolledEventArgs e)
        {
            try
            {
                // Get the first visible item index
                this._scrolledPostion = e.FirstVisibleItemIndex;
                var editingmode = this.CurrentSelviMexContent?.Properties.Get("Document.EditingMode") as string;
                switch (editingmode)//Filter Timeline
                {
                    case "MDXDoc":
                    case "Story":
                    // Markdown-style documents turn on only the item at CenterItemIndex: with five
                    // items and center 2, item 2 gets IsVisibleOn true and items 0, 1, 3 and 4 get
                    // false.
                    default:
                        {
                            //VisibleOn in markdown doc
                            int i = 0;
                            // The counter i follows enumeration order, so it matches the view's
                            // indices only while SelviMexContentItems is in display order; each
                            // flag is written only when it differs from the target value.
                            foreach (SelviMexContentViewItemViewModel item in this.SelviMexContentItems)
                            {
                                if (e.CenterItemIndex == i)
                                {
                                    if (!item.IsVisibleOn)
                                    {
                                        item.IsVisibleOn = true;
                                    }
                                }
                                else
                                {
                                    if (item.IsVisibleOn)
                                    {
                                        item.IsVisibleOn = false;
                                    }
                                }
                                i++;
                            }
                        }
                        break;
                    case "ShortStory":
                        {
                            // While _isSWScrolling is false, a vertical move of more than 10
                            // either way steps _scrolledCenterPosition by one. The step happens
                            // only when it still equals _currentscrolledCenterPosition. It is kept
                            // within 0 and Count - 1, so with 4 items and position 3, a delta of
                            // 15 leaves it at 3.
                            if (!this._isSWScrolling)
                            {
                                if (e.VerticalDelta > 10)
                                {
                                    if (this._currentscrolledCenterPosition == this._scrolledCenterPosition)
                                    {
                                        if (this._scrolledCenterPosition < this.SelviMexContentItems.Count - 1)
                                        {
                                            this._scrolledCenterPosition++;
                                        }
                                    }
                                }
                                else if (e.VerticalDelta < -10)
                                {
                                    if (this._currentscrolledCenterPosition == this._scrolledCenterPosition)
                                    {
                                        if (this._scrolledCenterPosition > 0)
                                        {
                                            this._scrolledCenterPosition--;
                                        }
                                    }
                                }
                            }
                            // Short stories use LastVisibleItemIndex rather than the center index,
                            // and set both IsVisibleOn and IsVideoPlay on that item and clear them
                            // on all others.
                            int i = 0;
                            foreach (SelviMexContentViewItemViewModel item in this.SelviMexContentItems)
                            {
                                if (e.LastVisibleItemIndex == i)
                                {
                                    if (!item.IsVisibleOn)
                                    {
                                        item.IsVisibleOn = true;
                                    }
                                    if (!item.IsVideoPlay)
                                    {
                                        item.IsVideoPlay = true;
                                    }
                                }
                                else
                                {
                                    if (item.IsVisibleOn)
                                    {
                                        item.IsVisibleOn = false;
                                    }
                                    if (item.IsVideoPlay)
                                    {
                                        item.IsVideoPlay = false;
                                    }
                                }
                                i++;
                            }
                        }
                        break;
                    case "Social":
                    case "TimeLine":
                    case "MDXTimelineDoc":
                    case "CommMDXTimelineDoc":
                        {
                            //VideoPlay in Video 
                            if (!this.IsEditorMode)
                            {
                                int i = 0;
                                foreach (SelviMexContentViewItemViewModel item in this.SelviMexContentItems)
                                {
                                    if (e.CenterItemIndex == i)
                                    {
                                        if (!item.IsVideoPlay)
                                        {
                                            item.IsVideoPlay = true;
                                        }
                                    }
                                    else
                                    {
                                        if (item.IsVideoPlay)
                                        {
                                            item.IsVideoPlay = false;
                                        }
                                    }
                                    // SetVideoPlayState runs for every item on every scroll event,
                                    // after its IsVideoPlay flag has been set, not only for items
                                    // whose flag changed.
                                    item.SetVideoPlayState();
                                    i++;
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Acts only in editor mode with a non-null selection. It marks the one item whose
        /// Data.Guid matches as selected and clears all others. The forward button is enabled only
        /// for CollectionSection and InnerDocSection. Errors are written to the trace and not
        /// rethrown.
        /// </summary>
        public async Task BookContentCollectionView_SelectionChangedAsync(SelviMexContentViewItemViewModel selected)
        {
            try
            {
                if ((selected != null) && (_isEditorMode == true))
                {
                    foreach (SelviMexContentViewItemViewModel item in this.SelviMexContentItems)
                    {
                        Trace.WriteLine("MDXContentTapped = " + item.Name);
                        // The "EndofDoc" item is cleared and skipped before its Data is read, so
                        // it never becomes selected even when its Guid would match.
                        if (item.Name == "EndofDoc")
                        {
                            item.IsSelected = false;
                            continue;
                        }
                        if (item.Data.Guid == selected.Data.Guid)
                        {
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                        }
                    }
                    // The forward button state follows the selected item's Name, not the entry
                    // whose IsSelected was set in the loop.
                    switch (selected.Name)
                    {
                        case "CollectionSection":
                        case "InnerDocSection":
                            IsGoForwardButtonEnable = true;
                            break;
                        default:
                            IsGoForwardButtonEnable = false;
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine($"{this.GetType().Name}= {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Outside editor mode nothing happens. In editor mode a tap enables the content editor and
        /// applies the same forward-button rule as selection, without changing IsSelected. No step
        /// awaits, so the task is already complete when the method returns.
        /// </summary>
        public async Task BookContentCollectionView_Tapped(SelviMexContentViewItemViewModel selected)
        {
            try
            {
                if (this._isEditorMode)
                {
                    IsContentEditorEnable = true;
                    switch (selected.Name)
                    {
                        case "CollectionSection":
                        case "InnerDocSection":
                            IsGoForwardButtonEnable = true;
                            break;
                        default:
                            IsGoForwardButtonEnable = false;
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine($"{this.GetType().Name}= {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
            }
        }



        /// <summary>
        /// Rebuilds the document from storage, makes it current, and then starts the load and the
        /// timeline positioning without awaiting them. The method can therefore return before the
        /// list is filled, and failures in those two calls surface on their own tasks.
        /// </summary>
        public async Task UpdateSelviMexdbItemAsync(VelleRio.CloudService.Azure.TableDataEntity.SelviMexDataEntity entity,bool updatetoctree=false)
        {
            try
            {
                DravaRen.Data.DataItem dw = await BuildSelviMexDataItemAsync(entity);
                // If no TitleSection row exists, dw is null and this throws; the catch below
                // then leaves the current document as it was and passes the error on.
                var editingmode = dw.Properties.Get("Document.EditingMode") as string;
                switch (editingmode)
                {
                    case "ShortStory":
                        break;
                    case "MDXDoc":
                        {
                            string? itemKind = dw.Properties.Get("Document.EditingMode") as string;
                            if (itemKind != null)
                            {
                                switch (itemKind)
                                {
                                    case "MDXDoc":
                                        break;
                                }
                            }
                        }
                        break;
                    case "Social":
                    case "TimeLine":
                    case "CommTimeLine":
                        break;
                }
                // CurrentSelviMexContent is set before LoadCurrentSelviMex, the same order the
                // table-of-contents handler uses before each reload.
                this.CurrentSelviMexContent=Mapper.BuildSelviMexContentVM(dw);
                _ = LoadCurrentSelviMex(updatetoctree);
                // The saved chapter position in _chapterguidTimeLinePos is applied right after the
                // load starts; neither call is awaited, so the two can overlap.
                _ = EnterCurrentMDXTimeLinePos(this._chapterguidTimeLinePos);
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"{this.GetType().Name}= {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                // A bare throw passes the original exception on with its stack trace, after it has
                // been logged.
                throw;
            }
        }
    }
}
