/*
 * Saves a story's DataItem tree to table storage one row per item, builds the table-of-contents
 * outline from the same tree, and finds items and the navigation path to them by Guid.
 * GetSelviMexItemListV2 is the shared step that picks each level's children, so saving, outlining
 * and counting all see the same items. SaveOnDB writes the root and the top level under the book
 * entity's partition and hands each collection or inner document to SaveOnDBNext, which recurses
 * with the container row's RowKey as the next partition. The two outline builders walk the tree
 * level by level and append nested TableofContentItem entries. FindTargetDataItem searches
 * SavedSelviMexContent, refilling the shared _navigationContentsList stack whose count
 * UpdateNavigatorButtons reads. LoadCurrentSelviMex reloads the current book entity and sets the
 * read/edit button state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Maui.Alerts;

using DravaRen.Data;
using DravaRen.Helpers;

using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.TableDataEntity;

using RensaTix.Views.SelviMex;
using System.Collections.Immutable;

using MetadataExtractor;
using System.Diagnostics.Tracing;
using static Azure.Data.Tables.TableEntity;


namespace RensaTix.ViewModel
{
    using CloudServices = VelleRio.CloudService.Azure.CloudServices;
    public partial class SelviMexContentViewModel : ObservableObject
    {
        #region Methods
        /// <summary>
        /// Walks one level of book items and appends table-of-contents entries to toclist,
        /// recursing into collections and inner documents so their entries nest under their own
        /// SubToCList. Only header blocks produce an entry here; link blocks are matched but add
        /// nothing. The list parameter is passed down unchanged and never read.
        /// </summary>
        private async Task UpdateSelviMexTableOfContentsNext(ObservableCollection<SelviMexContentViewItemViewModel> list, DataItem data, ObservableCollection<TableofContentItem> toclist)
        {
            string editingMode = data.Properties.Get("Document.EditingMode") as string;
            // Children come from the "ViewSection" child when one exists, otherwise from the
            // item's own Items, so both shapes of document produce the same outline.
            List<DataItem> selvimexitems = GetSelviMexItemListV2(data);
            // Each child is routed by its Name. A child whose name is none of the three section
            // kinds adds no entry, and its subtree is not visited, so headers nested under it
            // never reach the outline.
            foreach (DataItem item in selvimexitems)
            {
                switch (item.Name)
                {
                    case "BlockSection":
                    {
                        // Every property is read with an as-cast, so a property that is absent or
                        // holds a value that is not a string comes out as null here rather than
                        // throwing.
                        string blockkind = item.Properties.Get("Block.BlockKind") as string;
                        string coverImagePath = item.Properties.Get("Block.CoverImage") as string;
                        string captionText = item.Properties.Get("Block.CaptionText") as string;
                        string text = item.Properties.Get("Block.Text") as string;
                        string abstractText = item.Properties.Get("Abstract.Text") as string;
                        // A block with a null or unrecognised kind matches no case and adds
                        // nothing, so only blocks whose kind is exactly "HeaderText"
                        // (case-sensitive) appear in this outline.
                        switch (blockkind)
                        {
                            case "HeaderText": 
                            {
                                // A header with no Block.Text still gets an entry with an empty
                                // name, so the entry's Guid stays selectable.
                                TableofContentItem header = new TableofContentItem("Header")
                                {
                                    ItemName = text ?? "",
                                    SubToCList = new ObservableCollection<TableofContentItem>(),
                                    Guid = item.Guid,
                                };
                                // Header entries are always leaves in this builder. Their
                                // SubToCList is still created empty because GetSelectedToCItem
                                // recurses into every entry's SubToCList without a null check.
                                toclist.Add(header);
                            }
                            break;
                            case "SelviMexLink":
                            case "MDXLinkDoc":
                            {
                            }
                            break;
                        }
                    }
                    break;
                    // A collection adds its entry first and then recurses, so the collection's own
                    // headers nest beneath its entry. The recursion goes through
                    // GetSelviMexItemListV2 again, so a collection that has a ViewSection child is
                    // outlined from that child's items.
                    case "CollectionSection":
                    {
                        string editingMode2 = item.Properties.Get("Document.EditingMode") as string;
                        switch (editingMode2)
                        {
                            case "MDXDoc":
                            case "MDXTimelineDoc":
                            {
                            }
                            break;
                        }

                        string collectiontitle = item.Properties.Get("Collection.Text") as string;
                        string abstractText2 = item.Properties.Get("Abstract.Text") as string;
                        // A missing Collection.Text yields the prefix followed by nothing, because
                        // string concatenation treats null as empty.
                        TableofContentItem chaptercontent = new TableofContentItem("Collection")
                        {
                            ItemName = "문서제목: " + collectiontitle,
                            SubToCList = new ObservableCollection<TableofContentItem>(),
                            Guid = item.Guid,
                        };
                        // Added before the recursive call, so the entry sits at its document
                        // position in toclist even while its SubToCList is still being filled.
                        toclist.Add(chaptercontent);
                        // The recursive call is awaited before the loop moves on, so sibling
                        // entries keep document order after nested ones are filled.
                        await UpdateSelviMexTableOfContentsNext(list, item, chaptercontent.SubToCList);
                    }
                    break;
                    // Inner documents follow the same steps as collections, but they take their
                    // title from InnerDocument.Text and tag their entry "InnerDoc", which lets the
                    // outline tell the two kinds apart.
                    case "InnerDocSection":
                    {
                        string editingMode3 = item.Properties.Get("Document.EditingMode") as string;
                        switch (editingMode3)
                        {
                            case "MDXDoc":
                            case "MDXTimelineDoc":
                            {
                            }
                            break;
                        }

                        string innerTitle = item.Properties.Get("InnerDocument.Text") as string;
                        string abstractText3 = item.Properties.Get("Abstract.Text") as string;
                        // With InnerDocument.Text set to "Part 2", the entry's ItemName is "문서제목:
                        // Part 2". With no text, only the prefix is left.
                        TableofContentItem chaptercontent2 = new TableofContentItem("InnerDoc")
                        {
                            ItemName = "문서제목: " + innerTitle,
                            SubToCList = new ObservableCollection<TableofContentItem>(),
                            Guid = item.Guid,
                        };
                        toclist.Add(chaptercontent2);
                        // The list passed down is this entry's own SubToCList, which is how depth
                        // in the outline follows depth in the tree: two nested collections give an
                        // entry inside an entry inside toclist.
                        await UpdateSelviMexTableOfContentsNext(list, item, chaptercontent2.SubToCList);
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Saves every child of dataparent as a row partitioned by the parent row's RowKey, so a
        /// nested collection's children live in their own partition. Index restarts at 1 for each
        /// parent and counts every child, including names that match no case, so saved indexes can
        /// have gaps.
        /// </summary>
        private async Task SaveOnDBNext(SelviMexDataItemEntity entityparent, DataItem dataparent, string userguid)
        {
            // The index is positional. For children [BlockSection, Foo, CollectionSection], the
            // rows get Index 1 and 3, Foo gets no row, and no row is saved with 2.
            int index = 1;

            List<DataItem> selvimexitems = GetSelviMexItemListV2(dataparent);
            foreach (DataItem item in selvimexitems)
            {
                string membertype = item.Name;

                // The mode is read from each child, not from the container. A nested child with no
                // Document.EditingMode of its own keeps DataMode "Story" even when its container
                // is a timeline.
                string editingmode = item.Properties.Get("Document.EditingMode") as string;
                string createdtimestring = item.Properties.Get("Data.CreateTimestamp") as string;
                string modifiedtimestring = item.Properties.Get("Data.UpdateTimestamp") as string;
                // An empty or missing update timestamp falls back to the current UTC time. A
                // non-empty string that DateTimeOffset.Parse cannot read throws FormatException
                // and stops the rest of the save.
                DateTimeOffset? datetoupdate = string.IsNullOrEmpty(modifiedtimestring) ?
                    DateTimeOffset.UtcNow :
                    DateTimeOffset.Parse(modifiedtimestring);

                // The cases run their awaited lookups and saves one after another. An exception
                // part-way through leaves the rows already saved in place and never writes the
                // later ones.
                switch (membertype)
                {
                    case "BlockSection":
                    {
                        string kind = item.Properties.Get("Block.BlockKind") as string;
                        // The lookup decides only which RecordTimestamp the new entity gets. An
                        // existing row's timestamp is kept and the item's own update time is used
                        // only for rows not yet stored.
                        var dbitem = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.RowKey == item.Guid && e.PartitionKey == entityparent.RowKey);
                        // A row is identified by the item's Guid within its parent's partition.
                        // The same item moved under another parent is therefore looked up and
                        // saved as a separate row, and its old row is not touched here.
                        if (dbitem == null)
                        {
                            // The cast on datetoupdate cannot fail. Both branches of the
                            // conditional above yield a value, and the nullable type comes only
                            // from the variable's declaration.
                            dbitem = new SelviMexDataItemEntity(item.Guid, entityparent.RowKey)
                            {
                                RecordTimestamp = (DateTimeOffset)datetoupdate,
                                Section = item.Name,
                                Kind = kind,
                                Data = JsonDataController.GetJSONStringFromData(item),
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else
                        {
                            // The entity is rebuilt instead of edited, so every field that is not
                            // set here takes its default value in the saved row.
                            dbitem = new SelviMexDataItemEntity(item.Guid, entityparent.RowKey)
                            {
                                Section = item.Name,
                                Kind = kind,
                                Data = JsonDataController.GetJSONStringFromData(item),
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                                RecordTimestamp = dbitem.RecordTimestamp
                            };
                        }
                        // Block rows store the full item JSON. Container rows below store
                        // SimpleDeepCopy with children removed, because the children get rows of
                        // their own.
                        dbitem.SetData(JsonDataController.GetJSONStringFromData(item));
                        // Unknown or null modes leave DataMode as "Story". The three timeline
                        // spellings are all stored as "Timeline".
                        switch (editingmode)
                        {
                            case "ShortStory":
                                dbitem.DataMode = "ShortStory";
                            break;
                            case "Social":
                                dbitem.DataMode = "Social";
                            break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                dbitem.DataMode = "Timeline";
                            break;
                        }
                        // Saved only after the mode switch, because DataMode is set to "Story" at
                        // construction and may be overwritten just above.
                        await CloudServices.ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(dbitem);
                    }
                    break;
                    // Both container kinds are stored with Section "CollectionSection". An inner
                    // document's row therefore cannot be told from a collection's by Section
                    // alone; only the stored JSON keeps the item's real Name.
                    case "CollectionSection":
                    case "InnerDocSection":
                    {
                        var dbitem = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.RowKey == item.Guid && e.PartitionKey == entityparent.RowKey);
                        if (dbitem == null)
                        {
                            dbitem = new SelviMexDataItemEntity(item.Guid, entityparent.RowKey)
                            {
                                RecordTimestamp = (DateTimeOffset)datetoupdate,
                                Section = "CollectionSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else
                        {
                            dbitem = new SelviMexDataItemEntity(item.Guid, entityparent.RowKey)
                            {
                                Section = "CollectionSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                                RecordTimestamp = dbitem.RecordTimestamp
                            };
                        }
                        // The stripped copy keeps the container's own properties, such as its
                        // title and editing mode, in its row. Its children are left to the
                        // recursive call after the save.
                        dbitem.SetData(JsonDataController.GetJSONStringFromData(SimpleDeepCopy(item)));
                        switch (editingmode)
                        {
                            case "ShortStory":
                                dbitem.DataMode = "ShortStory";
                            break;
                            case "Social":
                                dbitem.DataMode = "Social";
                            break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                dbitem.DataMode = "Timeline";
                            break;
                        }
                        await CloudServices.ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(dbitem);
                        // Children are saved after the container row, and the container's RowKey
                        // becomes their PartitionKey. Recursion depth follows the nesting depth of
                        // the document.
                        await SaveOnDBNext(dbitem, item, userguid);
                    }
                    break;
                    // Chapter rows are saved without their children; unlike collections, nothing
                    // recurses into them here.
                    case "BookChapterSection":
                    {
                        // Chapters are looked up and rebuilt the same way as the other kinds, in
                        // the parent's partition with the current positional index.
                        var dbitem = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.RowKey == item.Guid && e.PartitionKey == entityparent.RowKey);
                        if (dbitem == null)
                        {
                            dbitem = new SelviMexDataItemEntity(item.Guid, entityparent.RowKey)
                            {
                                RecordTimestamp = (DateTimeOffset)datetoupdate,
                                Section = "BookChapterSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else
                        {
                            dbitem = new SelviMexDataItemEntity(item.Guid, entityparent.RowKey)
                            {
                                Section = "BookChapterSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                                RecordTimestamp = dbitem.RecordTimestamp
                            };
                        }
                        // The copy drops Items, and this case does not recurse, so no part of a
                        // chapter's subtree is written by this method.
                        dbitem.SetData(JsonDataController.GetJSONStringFromData(SimpleDeepCopy(item)));
                        switch (editingmode)
                        {
                            case "ShortStory":
                                dbitem.DataMode = "ShortStory";
                            break;
                            case "Social":
                                dbitem.DataMode = "Social";
                            break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                dbitem.DataMode = "Timeline";
                            break;
                        }
                        await CloudServices.ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(dbitem);
                    }
                    break;
                }
                index++;
            }
        }
        /// <summary>
        /// Copies by JSON round-trip and then empties Items, giving a childless copy whose
        /// properties do not share the original's property objects. The original keeps its
        /// children.
        /// </summary>
        public DataItem SimpleDeepCopy(DataItem dataorg)
        {
			// Only the copy's Items are cleared, so the caller's tree stays whole. Every
			// descendant is still serialised once before being dropped, so the cost grows with the
			// size of the subtree, not just the container.
			var dataresult = JsonDataController.LoadDataFromJSON<DataItem>(JsonDataController.GetJSONStringFromData(dataorg));
            dataresult.Items.Clear();

            return dataresult;
        }
        /// <summary>
        /// Saves the root and its top-level items under the book entity's RowKey as partition. The
        /// editing mode and owner guid come from the root, and every row in the tree is written
        /// with that same owner as Author.
        /// </summary>
        private async Task SaveOnDB(SelviMexDataEntity selvimexentity, DataItem dataroot)
        {
            var userentity = GlobalParameters.Instance.UserEntity;
            string editingmode = dataroot.Properties.Get("Document.EditingMode") as string;
            // A root without an owner property gives a null userguid. Every row in the tree is
            // then written with a null Author, since the same value is passed down to
            // SaveOnDBNext.
            string userguid = dataroot.Properties.Get("CopyrightData.OwnerUserGuid") as string;

            string createdtimestring = dataroot.Properties.Get("Data.CreateTimestamp") as string;
            string modifiedtimestring = dataroot.Properties.Get("Data.UpdateTimestamp") as string;
            // A non-empty root timestamp that DateTimeOffset.Parse cannot read throws here, before
            // the title row or any child row has been written.
            var datetoupdate = string.IsNullOrEmpty(modifiedtimestring) ?
                DateTimeOffset.UtcNow : 
                DateTimeOffset.Parse(modifiedtimestring);

            // Only a root named "TitleSection" gets its own row, at Index 0; the children start at
            // 1 either way.
            if(dataroot.Name == "TitleSection")
            {
				// The title row is stored in the book's own partition and keyed by the root's
				// Guid, alongside the top-level children saved in the loop below.
				var dbitem = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.RowKey == dataroot.Guid && e.PartitionKey == selvimexentity.RowKey);
                if (dbitem == null)
                {
                    dbitem = new SelviMexDataItemEntity(dataroot.Guid, selvimexentity.RowKey)
                    {
                        RecordTimestamp = (DateTimeOffset)datetoupdate,
                        Section = dataroot.Name,
                        DataMode = "Story",
                        Author = userguid,
                        Index = 0,
                    };
                }
                else
                {
                    dbitem = new SelviMexDataItemEntity(dataroot.Guid, selvimexentity.RowKey)
                    {
                        Section = dataroot.Name,
                        DataMode = "Story",
                        Author = userguid,
                        Index = 0,
                        RecordTimestamp = dbitem.RecordTimestamp
                    };
                }
                // Saved with its children stripped, because each top-level item is written as a
                // separate row in the loop that follows.
                dbitem.SetData(JsonDataController.GetJSONStringFromData(SimpleDeepCopy(dataroot)));
                switch (editingmode)
                {
                    case "ShortStory":
                        dbitem.DataMode = "ShortStory";
                    break;
                    case "Social":
                        dbitem.DataMode = "Social";
                    break;
                    case "TimeLine":
                    case "MDXTimelineDoc":
                    case "CommMDXTimelineDoc":
                        dbitem.DataMode = "Timeline";
                    break;
                }
                await CloudServices.ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(dbitem);
            }

            // Top-level children share the book's partition with the title row, so in that
            // partition Index 0 marks the title and 1, 2, 3… follow the children's order in
            // GetSelviMexItemListV2.
            int index = 1;
            List<DataItem> selvimexitems = GetSelviMexItemListV2(dataroot);
            foreach (DataItem item in selvimexitems)
            {
                string membertype = item.Name;

                string createdtimestring2 = item.Properties.Get("Data.CreateTimestamp") as string;
                string modifiedtimestring2 = item.Properties.Get("Data.UpdateTimestamp") as string;
                // This reuses the root's datetoupdate variable, so from here on each item's own
                // timestamp replaces the root's.
                datetoupdate = string.IsNullOrEmpty(modifiedtimestring2) ?
                    DateTimeOffset.UtcNow :
                    DateTimeOffset.Parse(modifiedtimestring2);

                switch (membertype)
                {
                    // Same per-kind steps as in SaveOnDBNext, except that the partition is the
                    // book entity's RowKey instead of a parent row's RowKey.
                    case "BlockSection":
                    {
                        string kind = item.Properties.Get("Block.BlockKind") as string;
                        // A lookup that finds an existing row keeps that row's RecordTimestamp.
                        // The item's parsed update time is used only when the row is created.
                        var dbitem = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.RowKey == item.Guid && e.PartitionKey == selvimexentity.RowKey);
                        if (dbitem == null)
                        {
                            dbitem = new SelviMexDataItemEntity(item.Guid, selvimexentity.RowKey)
                            {
                                RecordTimestamp = (DateTimeOffset)datetoupdate,
                                Section = item.Name,
                                Kind = kind,
                                Data = JsonDataController.GetJSONStringFromData(item),
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else
                        {
							dbitem = new SelviMexDataItemEntity(item.Guid, selvimexentity.RowKey)
							{
								Section = item.Name,
								Kind = kind,
								Data = JsonDataController.GetJSONStringFromData(item),
								DataMode = "Story",
								Author = userguid,
								Index = index,
								RecordTimestamp = dbitem.RecordTimestamp
							};
						}
                        dbitem.SetData(JsonDataController.GetJSONStringFromData(item));
                        // The root's editing mode decides DataMode for top-level rows. Nested rows
                        // are decided by each item's own mode in SaveOnDBNext.
                        switch (editingmode)
                        {
                            case "ShortStory":
                                dbitem.DataMode = "ShortStory";
                            break;
                            case "Social":
                                dbitem.DataMode = "Social";
                            break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                dbitem.DataMode = "Timeline";
                            break;
                        }
                        await CloudServices.ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(dbitem);
                    }
                    break;
                    case "CollectionSection":
                    case "InnerDocSection":
                    {
                        var dbitem = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.RowKey == item.Guid && e.PartitionKey == selvimexentity.RowKey);
                        if (dbitem == null)
                        {
                            dbitem = new SelviMexDataItemEntity(item.Guid, selvimexentity.RowKey)
                            {
                                RecordTimestamp = (DateTimeOffset)datetoupdate,
                                Section = "CollectionSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else 
                        {
                            dbitem = new SelviMexDataItemEntity(item.Guid, selvimexentity.RowKey)
                            {
                                Section = "CollectionSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                                RecordTimestamp = dbitem.RecordTimestamp
                            };
                        }
                        dbitem.SetData(JsonDataController.GetJSONStringFromData(SimpleDeepCopy(item)));
                        switch (editingmode)
                        {
                            case "ShortStory":
                                dbitem.DataMode = "ShortStory";
                            break;
                            case "Social":
                                dbitem.DataMode = "Social";
                            break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                dbitem.DataMode = "Timeline";
                            break;
                        }
                        await CloudServices.ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(dbitem);
                        // The container row is saved before its children are saved, so an
                        // exception while saving a child leaves the container row stored with its
                        // new data.
                        await SaveOnDBNext(dbitem, item, userguid);
                    }
                    break;
                    case "BookChapterSection":
                    {
                        var dbitem = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.RowKey == item.Guid && e.PartitionKey == selvimexentity.RowKey);
                        if (dbitem == null)
                        {
                            dbitem = new SelviMexDataItemEntity(item.Guid, selvimexentity.RowKey)
                            {
                                RecordTimestamp = (DateTimeOffset)datetoupdate,
                                Section = "BookChapterSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else
                        {
                            dbitem = new SelviMexDataItemEntity(item.Guid, selvimexentity.RowKey)
                            {
                                Section = "BookChapterSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                                RecordTimestamp = dbitem.RecordTimestamp
                            };
                        }
                        // The chapter row is stored without its children, and no call saves them,
                        // so a chapter's content has to be saved by some other path.
                        dbitem.SetData(JsonDataController.GetJSONStringFromData(SimpleDeepCopy(item)));
                        switch (editingmode)
                        {
                            case "ShortStory":
                                dbitem.DataMode = "ShortStory";
                            break;
                            case "Social":
                                dbitem.DataMode = "Social";
                            break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                dbitem.DataMode = "Timeline";
                            break;
                        }
                        await CloudServices.ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(dbitem);
                    }
                    break;
                }
                index++;
            }
        }
        /// <summary>
        /// Does nothing when no book entity is loaded. Any exception is swallowed, and IsBusy is
        /// then reset in the catch, as the reset in the try comes after the awaited call.
        /// </summary>
        private async Task LoadCurrentSelviMex(bool updatetoc = false)
        {
            // The field is copied to a local, so the null check and the reload use the same entity
            // even if the field is reassigned during the await.
            var entity = _currentSelviMexDataEntity;
            if (entity != null)
            {
                try
                {
                    IsBusy = true;
                    // An exception from the reload skips the icon and text updates below, so the
                    // button keeps whatever icon and text it showed before.
                    await UpdateProtoSelviMexContents(entity, updatetoc);
                    // In editor mode the button offers reading, otherwise editing. HasEditingTool
                    // is only ever set to true here, never cleared.
                    if (IsEditorMode)
                    {
                        // The icon and text describe the mode the button switches to, not the
                        // current mode: while editing, the button shows the reading icon and "읽기".
                        EditModeIcon = "bookread_b_90.png";
                        EditModeText = "읽기";
                        HasEditingTool = true;
                    }
                    else
                    {
                        EditModeIcon = "bookwrite_b_100.png";
                        EditModeText = "편집";
                    }
                    IsBusy = false;
                }
                catch (Exception)
                {
                    IsBusy = false;
                }
            }
        }
        /// <summary>
        /// Returns a new list that is never null; an empty source gives an empty list. When
        /// GetDataItemByName finds a child named "ViewSection", that child's Items are used and
        /// data's other direct children are not included. Otherwise data.Items is used. Callers
        /// iterate over the copy, so changes to the source collection during an awaited save or
        /// outline do not affect the loop in progress.
        /// </summary>
        private List<DataItem> GetSelviMexItemListV2(DataItem data)
        {
            List<DataItem> result = new List<DataItem>();

            var selvimexviewitem = data.GetDataItemByName("ViewSection");
            var selvimexitems = selvimexviewitem != null ? selvimexviewitem.Items : data.Items;
            foreach (DataItem imember in selvimexitems)
            {
                result.Add(imember);
            }
            return result;
        }
        #endregion
        #region SelviMex Navigation
        /// <summary>
        /// Back and home are enabled only while the navigation path holds at least one entry. A
        /// null path counts as empty.
        /// </summary>
        private void UpdateNavigatorButtons()
        {
            if(_navigationContentsList != null)
            {
                if(_navigationContentsList.Count > 0)
                {
                    IsGoBackButtonEnable = true;
                    IsHomeButtonEnable = true;
                }
                else
                {
                    IsGoBackButtonEnable = false;
				    IsHomeButtonEnable = false;
                }
            }
            else
            {
				IsGoBackButtonEnable = false;
				IsHomeButtonEnable = false;
			}
		}
        /// <summary>
        /// Depth-first search below data. Each level that is on the way to the match adds a
        /// navigation entry as the recursion unwinds, so the stack fills from the deepest level
        /// outward (FindTargetDataItem turns it over). A direct match adds an entry only for inner
        /// documents and collections (one under the ViewSection with the root content as parent).
        /// </summary>
        private DataItem FindTargetDataItemNext(DataItem data, string guid)
        {
            // Each child is tested before its own subtree is searched (pre-order), so if a Guid
            // occurs twice, the first occurrence in document order is returned.
            foreach (DataItem item in data.Items)
            {
                // string.Equals treats two nulls as equal, so a null guid matches the first item
                // whose Guid is null.
                if(string.Equals(item.Guid, guid))
                {
                    switch (item.Name)
                    {
                        case "InnerDocSection":
                        {
                            _navigationContentsList.Push(new SelviMexNavigationData()
                            {
                                Parent = data.Name == "ViewSection" ? SavedSelviMexContent : data,
                                Selected = item
                            });
                        }
                        break;
                        case "CollectionSection":
                        {
                            _navigationContentsList.Push(new SelviMexNavigationData()
                            {
                                Parent = data.Name == "ViewSection" ? SavedSelviMexContent : data,
                                Selected = item
                            });
                        }
                        break;
                        case "ViewSection":
                        {
                        }
                        break;
                    }
                    // A matched item of any other kind, such as a block or ViewSection, is
                    // returned without a push, so the path ends at the level that contains it.
                    return item;
                }
                // For root > ViewSection V > Collection C > Block B, searching for B works as
                // follows: the level inside C matches B and pushes nothing because B is a block,
                // then the V level pushes {Parent = root, Selected = C}, leaving one entry.
                var found = FindTargetDataItemNext(item, guid);
                if (found != null)
                {
                    // Under a ViewSection the parent is recorded as the root content, since the
                    // view wrapper itself is not a navigable level.
                    if(data.Name == "ViewSection")
                    {
                        _navigationContentsList.Push(new SelviMexNavigationData()
                        {
                            Parent = SavedSelviMexContent,
                            Selected = item
                        });
                    }
                    else
                    {
                        _navigationContentsList.Push(new SelviMexNavigationData()
                        {
                            Parent = data,
                            Selected = item
                        });
                    }
                    return found;
                }
            }
            return null;
        }
        /// <summary>
        /// Clears the navigation path before every search, so a failed search leaves it empty. A
        /// match on the root or on a direct child adds no entries.
        /// </summary>
        private DataItem FindTargetDataItem(string guid)
        {
            // With no content loaded, this returns null and leaves the existing navigation path as
            // it is, since the clear happens only inside this branch.
            if(SavedSelviMexContent != null)
            {
                if (_navigationContentsList == null)
                {
                    _navigationContentsList = new Stack<SelviMexNavigationData>();
                }
                _navigationContentsList.Clear();

				if (string.Equals(SavedSelviMexContent.Guid, guid))
                {
                    return SavedSelviMexContent;
                }
                // Top-level items are compared here, and only their descendants are searched by
                // FindTargetDataItemNext, so a top-level match returns with an empty path.
                foreach (DataItem item in SavedSelviMexContent.Items)
                {
                    if (string.Equals(item.Guid, guid))
                    {
                        return item;
                    }
                    var found = FindTargetDataItemNext(item, guid);
                    if (found != null)
                    {
                        // Turned over, so the nearest level is on top for GoBackward.
                        _navigationContentsList = new Stack<SelviMexNavigationData>(_navigationContentsList);
                        return found;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the item whose Items directly contain the guid, searching depth-first. This is
        /// the structural parent, so for content under a ViewSection it is the ViewSection itself.
        /// </summary>
        private DataItem FindParentTargetDataItemNext(DataItem data, string guid)
        {
            foreach (DataItem item in data.Items)
            {
				if (string.Equals(item.Guid, guid))
                {
                    return data as DataItem;
                }

				var found = FindParentTargetDataItemNext(item, guid);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null when no content is loaded or the Guid is not found. Only the descendants of
        /// the root's direct children are searched, so the Guid of a top-level item returns null.
        /// For root &gt; ViewSection V &gt; Block B, searching for B returns V.
        /// </summary>
        private DataItem FindParentTargetDataItem(string guid)
        {
            if (SavedSelviMexContent != null)
            {
                // The root has no parent, so asking for it returns the root.
                if (guid == SavedSelviMexContent.Guid)
                {
                    return SavedSelviMexContent as DataItem;
                }
                foreach (DataItem item in SavedSelviMexContent.Items)
                {
                    var found = FindParentTargetDataItemNext(item, guid);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Depth-first search through nested entries. This needs every entry's SubToCList to be
        /// non-null, which the builders above always ensure.
        /// </summary>
        private TableofContentItem GetSelectedToCItem(ObservableCollection<TableofContentItem> toclist, string guid)
        {
            // Each entry is compared before its nested list, so if a parent entry and a nested
            // entry share a Guid, the parent entry is returned.
            foreach (var item in toclist)
            {
                if (string.Equals(guid, item.Guid))
                {
                    return item;
                }
                var found = GetSelectedToCItem(item.SubToCList, guid);
                if (found != null) 
                {
                    return found;
                }
            }
            return null;
        }
        #endregion
        #region SelviMex TOC
        /// <summary>
        /// Same outline builder as UpdateSelviMexTableOfContentsNext, except that link blocks also
        /// add a "Link" entry named by their caption and each block is written to the trace output.
        /// </summary>
        private async Task UpdateToCListNext(DataItem data, ObservableCollection<TableofContentItem> toclist)
        {
            string editingMode = data.Properties.Get("Document.EditingMode") as string;
            List<DataItem> selvimexitems = GetSelviMexItemListV2(data);
            foreach (DataItem item in selvimexitems)
            {
                switch (item.Name)
                {
                    case "BlockSection":
                    {
                        string blockkind = item.Properties.Get("Block.BlockKind") as string;
                        string coverImagePath = item.Properties.Get("Block.CoverImage") as string;
                        string captionText = item.Properties.Get("Block.CaptionText") as string;
                        string text = item.Properties.Get("Block.Text") as string;
                        string abstractText = item.Properties.Get("Abstract.Text") as string;
                        // Written for every block, whether it is a header or not, before its kind
                        // is checked. A block with no text or kind is printed with empty values.
                        System.Diagnostics.Trace.WriteLine($"{item.Name}={blockkind}, {text}");
                        switch (blockkind)
                        {
                            case "HeaderText": 
                            {
                                TableofContentItem header = new TableofContentItem("Header")
                                {
                                    ItemName = text ?? "",
                                    SubToCList = new ObservableCollection<TableofContentItem>(),
                                    Guid = item.Guid,
                                };
                                toclist.Add(header);
                            }
                            break;
                            case "SelviMexLink":
                            case "MDXLinkDoc":
                            {
                                string dockmode = item.Properties.Get("Block.LinkDockMode") as string;
                                string linkeddocguid = item.Properties.Get("Block.LinkDocContentGuid") as string;
                                string docitemguid = item.Properties.Get("Block.LinkDocContentItemGuid") as string;
                                switch (dockmode)
                                {
                                    case "Included":
                                    case "Linked":
                                        {
                                        }
                                        break;
                                }
                                // A link entry is named by Block.CaptionText, not Block.Text, so a
                                // link with no caption gets an entry with an empty name but its
                                // Guid stays selectable.
                                TableofContentItem header = new TableofContentItem("Link")
                                {
                                    ItemName = captionText ?? "",
                                    SubToCList = new ObservableCollection<TableofContentItem>(),
                                    Guid = item.Guid,
                                };
                                toclist.Add(header);
                            }
                            break;
                        }
                    }
                    break;
                    case "CollectionSection":
                    {
                        string editingMode2 = item.Properties.Get("Document.EditingMode") as string;
                        switch (editingMode2)
                        {
                            case "MDXDoc":
                            case "MDXTimelineDoc":
                            {
                            }
                            break;
                        }

                        string collectiontitle = item.Properties.Get("Collection.Text") as string;
                        string abstractText2 = item.Properties.Get("Abstract.Text") as string;
                        TableofContentItem chaptercontent = new TableofContentItem("Collection")
                        {
                            ItemName = "문서제목: " + collectiontitle,
                            SubToCList = new ObservableCollection<TableofContentItem>(),
                            Guid = item.Guid,
                        };
                        toclist.Add(chaptercontent);
                        // Recursing into this same method means links inside collections and inner
                        // documents also get entries at their nested level, which
                        // UpdateSelviMexTableOfContentsNext does not add at any level.
                        await UpdateToCListNext(item, chaptercontent.SubToCList);
                    }
                    break;
                    case "InnerDocSection":
                    {
                        string editingMode3 = item.Properties.Get("Document.EditingMode") as string;
                        switch (editingMode3)
                        {
                            case "MDXDoc":
                            case "MDXTimelineDoc":
                            {
                            }
                            break;
                        }

                        string innerTitle = item.Properties.Get("InnerDocument.Text") as string;
                        string abstractText3 = item.Properties.Get("Abstract.Text") as string;
                        TableofContentItem chaptercontent2 = new TableofContentItem("InnerDoc")
                        {
                            ItemName = "문서제목: " + innerTitle,
                            SubToCList = new ObservableCollection<TableofContentItem>(),
                            Guid = item.Guid,
                        };
                        toclist.Add(chaptercontent2);
                        await UpdateToCListNext(item, chaptercontent2.SubToCList);
                    }
                    break;
                }
            }
        }
        #endregion
    }
}
