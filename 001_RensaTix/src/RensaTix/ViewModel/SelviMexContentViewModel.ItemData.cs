/*
 * Creates new document blocks and places each one both in the observable SelviMexContentItems list
 * and in the current content's view section, so that the screen and the saved data stay in the
 * same order. A block is a DataItem, normally named BlockSection or, for a collection,
 * CollectionSection. It gets a fresh upper-case Guid, its timestamps, the editing mode, the owner
 * when a user is signed in, and properties that depend on its kind. The editing mode picks where
 * the block goes: timeline-style modes put it at the top, and other modes put it after the
 * selected entry or at the top. Each path builds the view model, inserts it into the list, inserts
 * the data into the view section and selects the new entry. Only then does it save the content and
 * refresh the table of contents. FindSelviMexItemViewModel stops the same Guid from being added
 * twice.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

using RensaTix;
using RensaTix.Model;
using RensaTix.ViewModel;
using RensaTix.Views;
using RensaTix.Controls;

using DravaRen;
using DravaRen.Data;

using DravaRen.Helpers;


using VelleRio.CloudService;
using VelleRio.CloudService.Azure.TableDataEntity;

using System.Net.NetworkInformation;
using System.Net.Sockets;

using RensaTix.Views.SelviMex;
using Markdig;


using Microsoft.Maui.Controls;

namespace RensaTix.ViewModel
{
	public partial class SelviMexContentViewModel : ObservableObject, IDisposable
	{
		/// <summary>
		/// Builds a block with default content for the given kind, places it, saves, refreshes the
		/// table of contents and then opens the editor on the selected entry. This overload has no
		/// try/catch, so any exception reaches the caller. A kind that no case matches still adds a
		/// block, but that block has no Block.BlockKind.
		/// </summary>
		async Task AddSelviMexItemData(string kind)
		{
			// Read once and used twice: it is copied onto the new block, and it chooses the
			// placement branch below. A missing or non-string value gives null, and a null switch
			// value falls to the default branch.
			var editingmode = CurrentSelviMexContent.Properties.Get("Document.EditingMode") as string;

            DataItem dataitem = new DataItem
			{
				Name = "BlockSection"
			};

			// Because the Guid is newly made, the duplicate checks below match only an entry whose
			// Data.Guid is this exact string.
			dataitem.Guid = Guid.NewGuid().ToString().ToUpper();

			dataitem.Properties = new Properties();

            dataitem.Items = new List<DataItem>();

            // Flags are stored as the text "True" or "False", not as booleans.
            dataitem.Properties.Set("Document.Preview", "True");

            // Only this overload records Document.ParentEditingMode. The Collection case below and
            // the other creating overload do not set it.
            dataitem.Properties.Set("Document.ParentEditingMode", editingmode);
			dataitem.Properties.Set("Document.EditingMode", editingmode);

			// Each value comes from its own UtcNow call and uses the round-trip "O" format, which
			// keeps the offset. The create and update stamps can therefore differ by a few ticks.
			dataitem.Properties.Set("Data.CreateTimestamp", DateTimeOffset.UtcNow.ToString("O"));
			dataitem.Properties.Set("Data.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

			dataitem.Properties.Set("Comment.HasComment", "False");

			// This is a second fresh Guid, separate from dataitem.Guid, paired with its own
			// timestamp.
			dataitem.Properties.Set("Control.UpdateFlag", Guid.NewGuid().ToString().ToUpper());
			dataitem.Properties.Set("Control.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

            var entity = GlobalParameters.Instance.UserEntity;
            if(entity != null)
			{
                dataitem.Properties.Set("CopyrightData.OwnerUserGuid", entity.RowKey);
            }

            switch (kind)
            {
                // A new image list block starts in SimpleMode with the Fill aspect and no child
                // images.
                case "ImageList":
                    dataitem.Properties.Set("Block.ViewMode", "SimpleMode");
                    dataitem.Properties.Set("Block.Source.Aspect", "Fill");
                    dataitem.Properties.Set("Block.BlockKind", "ImageList");

					DataItem itemData = new DataItem
					{
						Name = "ImageListItem"
					};

					itemData.Guid = Guid.NewGuid().ToString().ToUpper();
					itemData.Properties = new Properties();
					itemData.Items = new List<DataItem>();
					break;
                // Text and HeaderText blocks start with a fixed default Block.Text that the user
                // replaces in the editor.
                case "Text":
                    dataitem.Properties.Set("Block.BlockKind", "Text");
					dataitem.Properties.Set("Block.Text", "새로운 문장을 입력하세요");
					break;
				case "Video":
                    dataitem.Properties.Set("Block.BlockKind", "Video");
                    break;
                case "HeaderText":
                    dataitem.Properties.Set("Block.BlockKind", "HeaderText");
					dataitem.Properties.Set("Block.Text", "새로운 제목을 입력하세요");
					break;
                // The file box's content is files: a files block.
                case "FileBoxContent":
                case "FileContainer":
                    dataitem.Properties.Set("Block.BlockKind", "FileContainer");
                    break;
                case "HTMLText":
                    dataitem.Properties.Set("Block.BlockKind", "HTMLText");
                    break;
                case "Webpage":
                    dataitem.Properties.Set("Block.BlockKind", "Webpage");
                    break;
                case "YoutubeVideo":
                    dataitem.Properties.Set("Block.BlockKind", "YoutubeVideo");
                    break;
                case "PDFDocument":
                    dataitem.Properties.Set("Block.BlockKind", "PDFDocument");
                    break;
                case "MapContainer":
                    dataitem.Properties.Set("Block.BlockKind", "MapContainer");
                    break;
                // A Decorator starts as a separator, with its line colour and width stored as
                // strings.
                case "Decorator":
                    dataitem.Properties.Set("Block.BlockKind", "Decorator");
                    dataitem.Properties.Set("Block.DecoratorKind", "Separator");
                    dataitem.Properties.Set("Block.DecoratorLineColor", "#050000");
                    dataitem.Properties.Set("Block.DecoratorLineWidth", "1");
                    break;
				// The Collection case does not extend the BlockSection built above. It replaces it
				// with a new CollectionSection. That section sets its own copies of the common
				// properties but has no Block.BlockKind and no Document.ParentEditingMode.
				case "Collection":
					{
						DataItem cdataitem = new DataItem
						{
							Name = "CollectionSection"
						};

						cdataitem.Guid = Guid.NewGuid().ToString().ToUpper();

						cdataitem.Properties = new Properties();

						cdataitem.Items = new List<DataItem>();

						// From here on, the placement, the save and the editor lookup all work on
						// the collection item. The BlockSection built earlier is dropped.
						dataitem = cdataitem;

						dataitem.Properties.Set("Document.Preview", "True");

						dataitem.Properties.Set("Document.EditingMode", editingmode);

						dataitem.Properties.Set("Data.CreateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

						dataitem.Properties.Set("Data.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

						dataitem.Properties.Set("Comment.HasComment", "False");

						dataitem.Properties.Set("Control.UpdateFlag", Guid.NewGuid().ToString().ToUpper());

						dataitem.Properties.Set("Control.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

						var signedInUser = GlobalParameters.Instance.UserEntity;
						if (signedInUser != null)
						{
							dataitem.Properties.Set("CopyrightData.OwnerUserGuid", signedInUser.RowKey);
						}

						dataitem.Properties.Set("Document.EditingMode", editingmode);

						dataitem.Properties.Set("Collection.Text", "새로운 모아보기");
					}
					break;
				case "SelviMexLink":
					dataitem.Properties.Set("Block.BlockKind", "SelviMexLink");
					break;
			}

			// MDXDoc, Story and Browser share the default branch. Any mode not listed in the
			// timeline group, null included, therefore inserts relative to the selection.
			switch (editingmode)
			{
				case "MDXDoc":
				case "Story":
				case "Browser":
				default:
					{
						var selected = GetCurrentSelectedSelviMexIemViewModel();

						if (selected != null)
						{
							// The new entry goes right after the selected one. For example, if the
							// selection is at index 3, the new entry lands at index 4 and later
							// entries shift down by one.
							int index = SelviMexContentItems.IndexOf(selected);
							// A selected item that is no longer in SelviMexContentItems adds
							// nothing at all, but the book is still saved and the table of
							// contents refreshed.
							if (index > -1)
							{
								if (FindSelviMexItemViewModel(dataitem) == null)
								{
									var item = await GetSelviMexItemViewModel(dataitem, editingmode);

									SelviMexContentItems.Insert(index + 1, item);

									// The data goes after selected.Data in the view section, so
									// the saved order matches the list order.
									SelviMexUtility.InsertDocumentViewItem(GetViewSection(CurrentSelviMexContent), selected.Data, dataitem);

									// Selecting the new entry moves the selection to it, so the
									// next addition goes after this block.
									SelectSelviMexContentItem(item);
								}
							}
						}
						else
						{
						    if (FindSelviMexItemViewModel(dataitem) == null)
						    {
							    var item = await GetSelviMexItemViewModel(dataitem, editingmode);

							    // With no selection, the entry goes to index 1, leaving whatever
							    // is at index 0 in front. The list must already hold at least one
							    // entry, because Insert(1, …) on an empty collection throws
							    // ArgumentOutOfRangeException.
							    SelviMexContentItems.Insert(1, item);

							    // The matching data is placed at the top of the view section,
							    // mirroring list position 1.
							    SelviMexUtility.AddDocumentViewItemOnTop(GetViewSection(CurrentSelviMexContent), dataitem);

							    SelectSelviMexContentItem(item);
						    }
						}
					}
					break;
				// In these modes the newest block always goes to the top, whatever is selected.
				case "Social":
				case "ShortStory":
				case "JournalBook":
				case "TimeLine":
				case "MDXTimelineDoc":
				case "CommMDXTimelineDoc":
					{
						if (FindSelviMexItemViewModel(dataitem) == null)
						{
							var item = await GetSelviMexItemViewModel(dataitem, editingmode);

							SelviMexContentItems.Insert(1, item);

                            SelviMexUtility.AddDocumentViewItemOnTop(GetViewSection(CurrentSelviMexContent), dataitem);

							SelectSelviMexContentItem(item);
						}

                    }
					break;
			}

			// The save runs whether or not a block was inserted, because the duplicate and index
			// checks can skip the insert.
			await SaveSelviMexContent(_currentSelviMexDataEntity, null, false);

			// The table of contents is rebuilt after the save, so it reflects the new block and
			// its position.
			await UpdateToCList();

            // The 500 ms wait comes before the editor lookup, so SelectSelviMexContentItem has time
            // to mark IsSelected on the new entry first; the editor opens only if some entry is
            // selected.
            await Task.Delay(500);

            var stem = SelviMexContentItems.Where((item) => item.IsSelected == true).FirstOrDefault();

            if (stem != null)
            {
                // Only this overload opens the editor. The bool-returning methods below stop after
                // the table-of-contents refresh.
                await SelectSelviMexItemEditor(stem);
            }
        }
		/// <summary>
		/// Places a block that the caller has already built, then saves and refreshes the table of
		/// contents. It returns true on success. Any exception is written to Trace and returns
		/// false instead.
		/// </summary>
		async Task<bool> AppendSelviMexItemData(DataItem dataitem)
		{
			try
			{
				// The mode comes from the item itself, not from CurrentSelviMexContent. A block
				// without Document.EditingMode therefore takes the default branch.
				var editingmode = dataitem.Properties.Get("Document.EditingMode") as string;

				switch (editingmode)
				{
					case "MDXDoc":
					case "Story":
					case "Browser":
					default:
						{
							// Selection is taken from IsSelected on the list, not from
							// GetCurrentSelectedSelviMexIemViewModel as in the other two methods.
							var selected = SelviMexContentItems.Where((item) => item.IsSelected == true).FirstOrDefault();

							if (selected != null)
							{
								int index = SelviMexContentItems.IndexOf(selected);
								if (index > -1)
								{
									// A block whose Guid is already in the list is not placed
									// again. The content is still saved and true is returned.
									if (FindSelviMexItemViewModel(dataitem) == null)
									{
										var item = await GetSelviMexItemViewModel(dataitem, editingmode);

										SelviMexContentItems.Insert(index + 1, item);

										// Only the top level of the view section is searched. If
										// the selected block is not found there, InsertDocumentViewItem
										// places the new item as the other overloads do: at the top
										// for the title, otherwise at the end.
										var resultSection = GetViewSection(CurrentSelviMexContent).Items.Where((item) => item.Guid == selected.Data.Guid).FirstOrDefault();

										if(resultSection != null)
                                        { 
										    // If the selected block sits at index 2 of the view
										    // section's top level, the new data is inserted at
										    // index 3.
										    var selectectedIndex = GetViewSection(CurrentSelviMexContent).Items.IndexOf(resultSection);
										    if (selectectedIndex > -1)
										    {
											    GetViewSection(CurrentSelviMexContent).Items.Insert(selectectedIndex + 1, dataitem);
										    }
									    }
									    else
                                        {
											SelviMexUtility.InsertDocumentViewItem(GetViewSection(CurrentSelviMexContent), selected.Data, dataitem);
										}

										SelectSelviMexContentItem(item);
									}
								}
							}
							else
							{
								if (FindSelviMexItemViewModel(dataitem) == null)
								{
									var item = await GetSelviMexItemViewModel(dataitem, editingmode);

									SelviMexContentItems.Insert(1, item);

									SelviMexUtility.AddDocumentViewItemOnTop(GetViewSection(CurrentSelviMexContent), dataitem);

									SelectSelviMexContentItem(item);
								}
							}
						}
						break;
					case "Social":
					case "ShortStory":
					case "JournalBook":
					case "TimeLine":
					case "MDXTimelineDoc":
					case "CommMDXTimelineDoc":
						{
							// In timeline-style modes an appended block goes to the top, the same
							// as a newly created one.
							if (FindSelviMexItemViewModel(dataitem) == null)
							{
								var item = await GetSelviMexItemViewModel(dataitem, editingmode);

								SelviMexContentItems.Insert(1, item);

								SelviMexUtility.AddDocumentViewItemOnTop(GetViewSection(CurrentSelviMexContent), dataitem);

								SelectSelviMexContentItem(item);
							}

						}
						break;
				}

				// The save and the table-of-contents refresh happen inside the try, so a failure
				// in either one also returns false.
				await SaveSelviMexContent(_currentSelviMexDataEntity, null, false);

				await UpdateToCList();

				return true;
			}
			catch (Exception ex)
			{
				// The log line carries the message, the inner exception's message when there is
				// one, and the stack trace.
				Trace.WriteLine($"{this.GetType().Name} AddSelviMexItemData Error = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");

				return false;
			}
		}

        /// <summary>
        /// Builds a block from supplied content: files for images and video, source text for text
        /// blocks, and coverimage plus sourcedata for web pages and maps. It then places the block
        /// like the other overload. Unlike that overload, it sets no Document.Preview. It returns
        /// true after the save and the table-of-contents refresh, and false if any step throws.
        /// </summary>
        async Task<bool> AddSelviMexItemData(string kind, string option, string source, string coverimage, List<CopyBlobData> files = null, DataItem sourcedata = null)
		{
			try
			{
				var editingmode = CurrentSelviMexContent.Properties.Get("Document.EditingMode") as string;

				DataItem dataitem = new DataItem
				{
					Name = "BlockSection"
				};

				dataitem.Guid = Guid.NewGuid().ToString().ToUpper();

				dataitem.Properties = new Properties();

				dataitem.Items = new List<DataItem>();

				dataitem.Properties.Set("Document.EditingMode", editingmode);

				dataitem.Properties.Set("Data.CreateTimestamp", DateTimeOffset.UtcNow.ToString("O"));
				dataitem.Properties.Set("Data.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

				dataitem.Properties.Set("Comment.HasComment", "False");

				dataitem.Properties.Set("Control.UpdateFlag", Guid.NewGuid().ToString().ToUpper());
				dataitem.Properties.Set("Control.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

				var entity = GlobalParameters.Instance.UserEntity;
				if (entity != null)
				{
					dataitem.Properties.Set("CopyrightData.OwnerUserGuid", entity.RowKey);
				}

				switch (kind)
				{
					case "ImageList":
						// The view mode depends on how many files there are. Three files give
						// ListViewMode. One file, or a null list (null > 1 is false), gives
						// SimpleMode.
						if(files?.Count > 1)
						{
							dataitem.Properties.Set("Block.ViewMode", "ListViewMode");
						}
						else
						{
							dataitem.Properties.Set("Block.ViewMode", "SimpleMode");
						}
						dataitem.Properties.Set("Block.Source.Aspect", "Fill");
						dataitem.Properties.Set("Block.BlockKind", "ImageList");

						// Each file becomes one ImageListItem child that carries its cover image,
						// source and size, in the order the files were given.
						foreach (CopyBlobData file in files)
						{
							DataItem itemData = AXIUIUtility.NewDataItem("ImageListItem");
							itemData.Properties.Set("Block.CoverImage", file.CoverImage);
							itemData.Properties.Set("Block.Source", file.Source);
							itemData.Properties.Set("Data.CoverImage.ContentLength", file.Size);

							dataitem.Items.Add(itemData);
						}

						// The first child's cover image, checksum and content length are copied
						// onto the block itself, so the block shows the first image. With no
						// children, these block properties are not set.
						var rfile = dataitem.Items.FirstOrDefault();
						if(rfile != null)
						{
							dataitem.Properties.Set("Block.CoverImage", rfile.Properties.Get("Block.CoverImage") as string);
							dataitem.Properties.Set("Block.CoverImage.Checksum", rfile.Properties.Get("Block.CoverImage.Checksum") as string);
							dataitem.Properties.Set("Data.CoverImage.ContentLength", rfile.Properties.Get("Data.CoverImage.ContentLength") as string);
						}

						break;
					case "Text":
						// The AXIMLM, Gemini and GPT options all convert Markdown to HTML with
						// Markdig and save an HTMLText block. For example, the source "**hi**" is
						// stored as "<p><strong>hi</strong></p>\n". Any other option, null
						// included, saves the raw source as a plain Text block.
						switch (option)
						{
							case "AXIMLM":
								dataitem.Properties.Set("Block.BlockKind", "HTMLText");
								var htmlpage = Markdown.ToHtml(source);
								dataitem.Properties.Set("Block.Source", htmlpage);
								break;
							case "Gemini":
								dataitem.Properties.Set("Block.BlockKind", "HTMLText");
								var htmlpage2 = Markdown.ToHtml(source);
								dataitem.Properties.Set("Block.Source", htmlpage2);
								break;
							case "GPT":
								dataitem.Properties.Set("Block.BlockKind", "HTMLText");
								var htmlpage3 = Markdown.ToHtml(source);
								dataitem.Properties.Set("Block.Source", htmlpage3);
								break;
							default:
								dataitem.Properties.Set("Block.BlockKind", "Text");
								dataitem.Properties.Set("Block.Text", source);
								break;
						}
						break;
					case "Video":
						dataitem.Properties.Set("Block.BlockKind", "Video");

						// Only the first file is used. Any further files are ignored.
						var movfile = files.FirstOrDefault();
						if (movfile != null)
						{
							dataitem.Properties.Set("Block.Source", movfile.Source);
							dataitem.Properties.Set("Block.CoverImage", movfile.CoverImage);
						}
						break;
					case "HeaderText":
						dataitem.Properties.Set("Block.BlockKind", "HeaderText");
						// This overload ignores source for headers and always stores the default
						// header text.
						dataitem.Properties.Set("Block.Text", "새로운 제목을 입력하세요");
						break;
					case "FileContainer":
						dataitem.Properties.Set("Block.BlockKind", "FileContainer");
						break;
					case "HTMLText":
						dataitem.Properties.Set("Block.BlockKind", "HTMLText");
						break;
					case "Webpage":
						dataitem.Properties.Set("Block.BlockKind", "Webpage");
						// Without sourcedata, a Webpage block gets only its kind. With sourcedata,
						// UrlTitle becomes the caption, Url becomes Block.Source, and the
						// coverimage argument is stored as the cover.
						if (sourcedata != null)
						{
							dataitem.Properties.Set("Block.CoverImage", coverimage);

							var title = sourcedata?.Properties.Get("UrlTitle") as string;
							var url = sourcedata?.Properties.Get("Url") as string;

							dataitem.Properties.Set("Block.CaptionText", title);
							dataitem.Properties.Set("Block.Source", url);
						}
						break;
					case "YoutubeVideo":
						dataitem.Properties.Set("Block.BlockKind", "YoutubeVideo");
						break;
					case "PDFDocument":
						dataitem.Properties.Set("Block.BlockKind", "PDFDocument");
						break;
					case "MapContainer":
						dataitem.Properties.Set("Block.BlockKind", "MapContainer");
						// Map data is copied only when sourcedata is given: Lat is stored as
						// Block.MapGPSX and Lng as Block.MapGPSY, both kept as strings.
						if (sourcedata != null)
						{
							dataitem.Properties.Set("Block.CoverImage", coverimage);

							var title = sourcedata?.Properties.Get("MapTitle") as string;
							var address = sourcedata?.Properties.Get("MapAddress") as string;

							dataitem.Properties.Set("Block.CaptionText", title);
							dataitem.Properties.Set("Block.MapAddress", address);

							var gpsx = sourcedata?.Properties.Get("Lat") as string;
							var gpsy = sourcedata?.Properties.Get("Lng") as string;

							dataitem.Properties.Set("Block.MapGPSX", gpsx);
							dataitem.Properties.Set("Block.MapGPSY", gpsy);
						}
						break;
					// Like Decorator in the other overload, this saves a Decorator block.
					case "Separator":
						dataitem.Properties.Set("Block.BlockKind", "Decorator");
						dataitem.Properties.Set("Block.DecoratorKind", "Separator");
						dataitem.Properties.Set("Block.DecoratorLineColor", "#050000");
						dataitem.Properties.Set("Block.DecoratorLineWidth", "1");
						break;
					// As in the other overload, the collection replaces the BlockSection built
					// above and repeats the common properties on the new item.
					case "Collection":
						{
							DataItem cdataitem = new DataItem
							{
								Name = "CollectionSection"
							};

							cdataitem.Guid = Guid.NewGuid().ToString().ToUpper();

							cdataitem.Properties = new Properties();

							cdataitem.Items = new List<DataItem>();

							dataitem = cdataitem;

							dataitem.Properties.Set("Document.Preview", "True");

							dataitem.Properties.Set("Document.EditingMode", editingmode);

							dataitem.Properties.Set("Data.CreateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

							dataitem.Properties.Set("Data.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

							dataitem.Properties.Set("Comment.HasComment", "False");

							dataitem.Properties.Set("Control.UpdateFlag", Guid.NewGuid().ToString().ToUpper());

							dataitem.Properties.Set("Control.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

							var signedInUser = GlobalParameters.Instance.UserEntity;
							if (signedInUser != null)
							{
								dataitem.Properties.Set("CopyrightData.OwnerUserGuid", signedInUser.RowKey);
							}

							dataitem.Properties.Set("Document.EditingMode", editingmode);

							dataitem.Properties.Set("Collection.Text", "새로운 모아보기");
						}
						break;
					case "SelviMexLink":
						dataitem.Properties.Set("Block.BlockKind", "SelviMexLink");
						break;
					// SocialFeedData is accepted only by this overload and sets nothing but the
					// kind.
					case "SocialFeedData":
						dataitem.Properties.Set("Block.BlockKind", "SocialFeedData");
						break;
				}

				// The placement rules are the same as in the first overload: relative to the
				// selection in most modes, and at the top in timeline-style modes.
				switch (editingmode)
				{
					case "MDXDoc":
					case "Story":
					case "Browser":
					default:
						{
							var selected = GetCurrentSelectedSelviMexIemViewModel();

							if (selected != null)
							{
								int index = SelviMexContentItems.IndexOf(selected);
								if (index > -1)
								{
									if (FindSelviMexItemViewModel(dataitem) == null)
									{
										var item = await GetSelviMexItemViewModel(dataitem, editingmode);

										SelviMexContentItems.Insert(index + 1, item);

										SelviMexUtility.InsertDocumentViewItem(GetViewSection(CurrentSelviMexContent), selected.Data, dataitem);

										SelectSelviMexContentItem(item);
									}
								}
							}
							else
							{
								if (FindSelviMexItemViewModel(dataitem) == null)
								{
									var item = await GetSelviMexItemViewModel(dataitem, editingmode);

									SelviMexContentItems.Insert(1, item);

									SelviMexUtility.AddDocumentViewItemOnTop(GetViewSection(CurrentSelviMexContent), dataitem);

									SelectSelviMexContentItem(item);
								}
							}
						}
						break;
					case "Social":
					case "ShortStory":
					case "JournalBook":
					case "TimeLine":
					case "MDXTimelineDoc":
					case "CommMDXTimelineDoc":
						{
							if (FindSelviMexItemViewModel(dataitem) == null)
							{
								var item = await GetSelviMexItemViewModel(dataitem, editingmode);

								SelviMexContentItems.Insert(1, item);

								SelviMexUtility.AddDocumentViewItemOnTop(GetViewSection(CurrentSelviMexContent), dataitem);

								SelectSelviMexContentItem(item);
							}

						}
						break;
				}

				await SaveSelviMexContent(_currentSelviMexDataEntity, null, false);

				await UpdateToCList();

				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine($"{this.GetType().Name} AddSelviMexItemData Error = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");

				return false;
			}
		}

        /// <summary>
        /// Scans the whole list and returns the first entry whose Data.Guid equals the item's Guid,
        /// or null if none matches. The ?. operator makes entries with null Data compare as a null
        /// Guid instead of throwing. String equality here is ordinal, so Guids that differ only in
        /// letter case do not match.
        /// </summary>
        SelviMexContentViewItemViewModel FindSelviMexItemViewModel(DataItem item)
        {
            foreach (var viewitem in SelviMexContentItems)
            {
                if (viewitem.Data ?.Guid == item.Guid)
                {
                    return viewitem;
                }
            }

            return null;
        }
    }
}
