/*
 * Prepares the story editor for one story kind and its selected section, then saves the edits back
 * as a block data item. SaveAddContent writes into the selected section's data in Edit mode, or
 * into a new "BlockSection" item otherwise. It uploads any new cover first, then branches on
 * CurrentEditingKind to write the keyed fields and upload the video, PDF, files or images that
 * kind needs. SetBlock writes the block kind only when adding. The save shares the _updates change
 * flags, which it clears only on success, and it hides the progress indicator once the try block
 * has been entered.
 */
using DravaRen.Data;
using DravaRen.Helpers;
using RensaTix.Views.SelviMex;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The story editor's view model for one story kind and, when a section is being edited, the
    /// section's item; and the save of what was edited back into the section's data (or into a
    /// new block), uploading the files it needs.
    /// </summary>
    public partial class SelviMexContentEditorViewModel
    {
        /// <summary>
        /// The section under edit; SaveAddContent writes into its Data only in Edit mode, and if it
        /// is null an edit save returns false without touching anything.
        /// </summary>
        SelviMexContentViewItemViewModel _selectedbookitemviewmodel;

        /// <summary>
        /// Starts on the "MediaSelector" state and preselects the first entry of each chip and mode
        /// list, so each of those lists needs at least one entry by the time this constructor runs.
        /// </summary>
        public SelviMexContentEditorViewModel(SelviMexKindEnum kind, SelviMexContentViewItemViewModel selected)
        {
            _kind = kind;
            _selectedbookitemviewmodel = selected;
            CurrentState = "MediaSelector";
            SelectedCommonChipViewModel = ViewModeList[0];
            SelectedViewTypeChipViewModel = ViewTypeList[0];
            SelectedCollectionTypeChipViewModel = CollectionTypeList[0];
            CollectionEditorSelectedMode = CollectionEditorModeList[0];
        }

        /// <summary>
        /// Writes the edited fields into the section's data (an edit) or into a new block item (an
        /// add), uploading a new cover, video, PDF or files first. Reports "Edit" or "Add" with the
        /// item; result false when nothing is being edited or an upload failed.
        /// </summary>
        public async Task<ContentUpdateResult> SaveAddContent()
        {
            // Fixed before any work so that every outcome, success or failure, reports the same
            // "Edit" or "Add".
            var status = _editmode == EditorModeEnum.Edit ? "Edit" : "Add";
            // An edit changes the section's existing item in place. A later failed upload returns
            // false, but fields set before that upload stay written on it.
            DataItem data = _editmode == EditorModeEnum.Edit ? _selectedbookitemviewmodel?.Data : AXIUIUtility.NewDataItem("BlockSection");
            if (data == null)
                return new ContentUpdateResult() { result = false, status = status };

            _source = new CancellationTokenSource();
            var container = ObroLixServiceManager.SelviMexDataContainer;
            try
            {
                // A new cover is uploaded under a new blob name.
                string coverblob = null;
                // The cover is uploaded only when it was flagged in _updates and the file is still
                // on disk. Uploading it before the switch means a failed upload returns before any
                // field is written. The blob name is an upper-case GUID plus the local extension,
                // so "cover.jpg" yields a name ending in ".jpg".
                if (_updates.Contains("CoverImage") && File.Exists(_coverImageFile))
                {
                    coverblob = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(_coverImageFile);
                    if (!await UploadFileOnSSAzureContainer(_coverImageFile, coverblob, container))
                        return new ContentUpdateResult() { result = false, status = status };
                }

                // An editing kind with no case here writes no fields but still returns a
                // successful result.
                switch (CurrentEditingKind)
                {
                    case MediaEditingKind.Title:
                        data.SetString("Title.Text", TitleText);
                        data.SetString("Abstract.Text", DescriptionText);
                        // A null coverblob leaves any earlier Title.CoverImage in place.
                        if (coverblob != null) data.SetString("Title.CoverImage", coverblob);
                        break;
                    case MediaEditingKind.Collection:
                        data.SetString("Collection.Text", TitleText);
                        data.SetString("Abstract.Text", DescriptionText);
                        data.SetString("Block.ViewMode", SelectedCommonChipViewModel?.Key);
                        data.SetString("Block.ViewType", SelectedCollectionTypeChipViewModel?.Key);
                        data.SetString("Document.EditingMode", CollectionEditorSelectedMode?.Code);
                        if (coverblob != null) data.SetString("Collection.CoverImage", coverblob);
                        break;
                    case MediaEditingKind.Video:
                        SetBlock(data, "Video");
                        data.SetString("Block.CaptionText", TitleText);
                        data.SetString("Abstract.Text", DescriptionText);
                        data.SetString("MediaOption.AutoPlay", IsVideoAutoPlayMode ? "True" : "False");
                        data.SetString("Block.ViewMode", SelectedCommonChipViewModel?.Key);
                        data.SetString("Block.ViewType", SelectedViewTypeChipViewModel?.Key);
                        // This upload is not gated by _updates. Whenever VideoSource names an
                        // existing local file, the video is uploaded under a new name; a value
                        // that is not a local file keeps the earlier Block.Source.
                        if (File.Exists(VideoSource))
                        {
                            var videoblob = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(VideoSource);
                            if (!await UploadFileOnSSAzureContainer(VideoSource, videoblob, container))
                                return new ContentUpdateResult() { result = false, status = status };
                            data.SetString("Block.Source", videoblob);
                        }
                        break;
                    case MediaEditingKind.Webpage:
                    case MediaEditingKind.YoutubeVideo:
                        SetBlock(data, CurrentEditingKind == MediaEditingKind.Webpage ? "Webpage" : "YoutubeVideo");
                        data.SetString("Block.CaptionText", TitleText);
                        data.SetString("Abstract.Text", DescriptionText);
                        // Web pages and YouTube videos store the address itself as the source,
                        // with no upload.
                        data.SetString("Block.Source", Url);
                        if (coverblob != null) data.SetString("Block.CoverImage", coverblob);
                        break;
                    case MediaEditingKind.PDFDocument:
                        SetBlock(data, "PDFDocument");
                        data.SetString("Block.CaptionText", TitleText);
                        data.SetString("Abstract.Text", DescriptionText);
                        // The PDF is uploaded only when flagged in _updates. Its blob name always
                        // ends in ".pdf", whatever the local file's extension.
                        if (_updates.Contains("PDFFIle") && File.Exists(_pdfFileName))
                        {
                            var pdfblob = Guid.NewGuid().ToString().ToUpper() + ".pdf";
                            if (!await UploadFileOnSSAzureContainer(_pdfFileName, pdfblob, container))
                                return new ContentUpdateResult() { result = false, status = status };
                            data.SetString("Block.Source", pdfblob);
                        }
                        if (coverblob != null) data.SetString("Block.CoverImage", coverblob);
                        break;
                    case MediaEditingKind.HtmlText:
                        SetBlock(data, "HTMLText");
                        data.SetString("Block.Source", HTMLContentText);
                        break;
                    case MediaEditingKind.Text:
                        SetBlock(data, "Text");
                        data.SetString("Block.Text", CurrentFormattedText?.ContentText);
                        // The title is stored only when EnableTitleText is on; otherwise the key
                        // is set to null.
                        data.SetString("Block.Text.Title", CurrentFormattedText?.EnableTitleText == true ? CurrentFormattedText.TitleText : null);
                        data.SetString("Block.Text.Tag", CurrentFormattedText?.TagText);
                        data.SetString("Block.Text.Format.Color", CurrentFormattedText?.TextColor?.ToArgbHex());
                        // If CurrentFormattedText is null, the conditional access makes this value
                        // null rather than a number string.
                        data.SetString("Block.Text.Format.Size", CurrentFormattedText?.TextFontSize.ToString());
                        data.SetString("Block.Text.Format.Weight", (CurrentFormattedText?.EnableBoldText ?? false) ? "Bold" : null);
                        data.SetString("Block.Text.Format.Style", (CurrentFormattedText?.EnableItalicText ?? false) ? "Italic" : null);
                        data.SetString("Block.Text.Format.Decoration", (CurrentFormattedText?.EnableUnderlineText ?? false) ? "Underline" : null);
                        break;
                    case MediaEditingKind.HeaderText:
                    case MediaEditingKind.Decorator:
                        SetBlock(data, CurrentEditingKind == MediaEditingKind.HeaderText ? "HeaderText" : "Decorator");
                        data.SetString("Block.Text", ContentText);
                        data.SetString("Block.Text.Format.TextColor", TextColor?.ToArgbHex());
                        data.SetString("Block.Text.Format.FontSize", TextFontSize.ToString());
                        // Bold wins over italic: with both enabled, only "Bold" is stored, and
                        // with neither, "None" is stored.
                        data.SetString("Block.Text.Format.FontAttributes", EnableBoldText ? "Bold" : EnableItalicText ? "Italic" : "None");
                        data.SetString("Block.Text.Format.Decoration", EnableUnderlineText ? "Underline" : "None");
                        data.SetString("Block.Text.Format.TextAlignment", TextAlignment.ToString());
                        // Only decorators carry the line text, width and colour; header text
                        // writes just the shared format keys.
                        if (CurrentEditingKind == MediaEditingKind.Decorator)
                        {
                            data.SetString("Block.DecoratorText", DecoLineText);
                            data.SetString("Block.DecoratorLineWidth", DecoLineWidth.ToString());
                            data.SetString("Block.DecoratorLineColor", DecoLineColor?.ToArgbHex());
                        }
                        break;
                    case MediaEditingKind.MapContainer:
                        SetBlock(data, "MapContainer");
                        data.SetString("Block.CaptionText", TitleText);
                        data.SetString("Abstract.Text", DescriptionText);
                        data.SetString("Block.MapAddress", CurrentAddress);
                        // Coordinates are written only when a location is known. Latitude goes to
                        // MapGPSX and longitude to MapGPSY.
                        if (LastLocation != null)
                        {
                            data.SetString("Block.MapGPSX", LastLocation.Latitude.ToString());
                            data.SetString("Block.MapGPSY", LastLocation.Longitude.ToString());
                        }
                        break;
                    case MediaEditingKind.SelviMexLink:
                        SetBlock(data, "SelviMexLink");
                        // The reader opens a link block's Guid as the linked story's RowKey; rows are
                        // saved by Guid, so the block's row under its earlier Guid, in its partition, goes.
                        var earlier = data.Guid;
                        // With no linked story chosen, the Guid stays as it was and no row lookup
                        // or delete happens.
                        data.Guid = CurrentSelviMexCoverViewModel?.Entity?.RowKey ?? data.Guid;
                        // The lookup is skipped when the Guid did not change or no partition is
                        // known, and the delete runs only if a row was found.
                        var row = earlier == data.Guid || CurrentPartitionKey == null ? null : await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.RowKey == earlier && e.PartitionKey == CurrentPartitionKey);
                        if (row != null) await ObroLixServiceManager.Instance.DeleteSelviMexDataItemEntityAsync(row);
                        data.SetString("Block.LinkDocContentGuid", CurrentSelviMexCoverViewModel?.Entity?.MicroDocumentGuid);
                        break;
                    case MediaEditingKind.FileContainer:
                        SetBlock(data, "FileContainer");
                        data.SetString("Block.CaptionText", TitleText);
                        data.SetString("Abstract.Text", DescriptionText);
                        // Only "Remove" entries that already have a saved item, and "Add" entries
                        // whose local file exists, do anything. Other statuses are left alone. A
                        // failed upload part-way returns false, with earlier removals and
                        // additions already applied to data.Items and the container.
                        foreach (var file in FileInfoListOperation)
                        {
                            if (file.Status == "Remove" && file.CurrentDataItem != null)
                            {
                                // The stored blob is deleted from the container before its item
                                // leaves the list.
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(file.Blob, container);
                                data.Items.Remove(file.CurrentDataItem);
                            }
                            else if (file.Status == "Add" && File.Exists(file.LocalFilePath))
                            {
                                var blob = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(file.LocalFilePath);
                                if (!await UploadFileOnSSAzureContainer(file.LocalFilePath, blob, container))
                                    return new ContentUpdateResult() { result = false, status = status };
                                var item = AXIUIUtility.NewDataItem("FileListItem");
                                item.SetString("File.FileName", file.FileName);
                                item.SetString("File.FileSource", blob);
                                // The size is the local file's length in bytes, written as text.
                                item.SetString("File.FileSize", new System.IO.FileInfo(file.LocalFilePath).Length.ToString());
                                data.Items.Add(item);
                            }
                        }
                        break;
                    case MediaEditingKind.Images:
                        {
                            SetBlock(data, "ImageList");
                            data.SetString("Block.CaptionText", TitleText);
                            data.SetString("Abstract.Text", DescriptionText);
                            data.SetString("Block.ViewMode", SelectedCommonChipViewModel?.Key);
                            data.SetString("Block.ViewType", SelectedViewTypeChipViewModel?.Key);
                            // Any upload status other than "Success" ends the save with result
                            // false before the item list is touched.
                            var upload = await UploadSelectedImagesToAzureContainer();
                            if (upload.Status != "Success")
                                return new ContentUpdateResult() { result = false, status = status };
                            // The image list is rebuilt from the upload contents, in their order.
                            // Entries that already had a data item reuse it, and the rest get a
                            // new "ImageItem".
                            data.Items.Clear();
                            foreach (var content in upload.Contents)
                            {
                                var item = content.Data ?? AXIUIUtility.NewDataItem("ImageItem");
                                // A null ContentBlob keeps the source already on a reused item.
                                if (content.ContentBlob != null) item.SetString("Block.Source", content.ContentBlob);
                                item.SetString("Block.CaptionText", content.TitleText);
                                item.SetString("Abstract.Text", content.DescriptionText);
                                data.Items.Add(item);
                            }
                            break;
                        }
                }
                // Filled in the editor: the block shows its content, no longer its placeholder.
                if (data.Name == "BlockSection") data.Properties.Remove("Document.Preview");
                // The change flags are cleared only on success, so after a failure they remain set
                // and a retry uploads the same cover or PDF again.
                _updates.Clear();
                return new ContentUpdateResult() { result = true, status = status, newdataitem = data };
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "SelviMexContentEditorViewModel.SaveAddContent", ex);
                // Exceptions are logged and reported as result false with the same status, so
                // callers see only the result flag.
                return new ContentUpdateResult() { result = false, status = status };
            }
            finally
            {
                // Runs on every exit once the try block is entered, including the early returns
                // for failed uploads, but not on the null-data return above it.
                IsProgressVisible = false;
            }
        }

        /// <summary>A new block gets its kind; an edited one keeps it.</summary>
        void SetBlock(DataItem data, string kind)
        {
            // In Edit mode the stored kind is kept, so switching the editing kind of an existing
            // block does not change its Block.BlockKind.
            if (_editmode != EditorModeEnum.Edit)
            {
                data.SetString("Block.BlockKind", kind);
            }
        }
    }
}
