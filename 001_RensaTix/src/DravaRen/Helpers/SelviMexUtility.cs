/*
 * Static helpers that work on DataItem document trees and on the blob files those trees name in
 * the SelviMexDataContainer storage container, reached through the ObroLixServiceManager
 * singleton. The editing helpers insert, remove and reorder children in a parent's Items list by
 * index. The size and removal helpers walk a tree by section Name and, inside BlockSection, by the
 * Block.BlockKind property, reading blob names stored in the item properties. Size walks write
 * each blob's length back into the tree as Data.<key>.ContentLength strings, so a later walk of
 * the same tree skips the storage query. Document load and delete take the blob name from
 * MicroDocumentBloBName, or from MicroDocumentGuid when that is empty, and delete the referenced
 * files before the document blob and its entity.
 */
using DravaRen.Data;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace DravaRen.Helpers
{
	/// <summary>
	/// The class holds no instance state: every member is static, and its one field is the name of
	/// the platform container.
	/// </summary>
	public class SelviMexUtility
	{

		/// <summary>
		/// Source container used by CopyBlobFromPlatformData; copies made there land in
		/// SelviMexDataContainer.
		/// </summary>
		static string platformdata = "platformdata";

		/// <summary>
		/// Maps an editing-kind string to the display label used for it, reusing the parameter as
		/// the result variable.
		/// </summary>
		public static string GetSelviMexKind(string kind)
		{
			// A null string is allowed in a C# string switch and falls to default, so this never
			// throws. Null, empty and unknown kinds all get the same label as "Story"; for example
			// "Video" returns the Story label.
			switch (kind)
			{
				case "Story": kind = "스토리"; break;
				case "TimeLine": kind = "타임라임"; break;
				case "Social": kind = "소셜피드"; break;
				case "ShortStory": kind = "쵸츠스토리"; break;
				default: kind = "스토리"; break;
			}
			return kind;
		}
		/// <summary>
		/// The as cast gives null instead of throwing when the property is missing or holds a
		/// non-string value, so callers must expect null.
		/// </summary>
		public static string GetSelviMexAuthorGuid(DataItem data)
		{
			return data.Properties.Get("CopyrightData.OwnerUserGuid") as string;
		}
        public static async Task<PELTAVIAPlatformUserSignInItemEntity> GetSelviMexAuthorEntityAsync(DataItem data)
        {
            string authoruserguid = data.Properties.Get("CopyrightData.OwnerUserGuid") as string;
			// A missing or empty owner GUID returns null without calling the service, so a null
			// result does not show that a lookup ran.
			if (string.IsNullOrEmpty(authoruserguid)) return null;

			return await ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(authoruserguid);
        }
        /// <summary>
        /// Reads Document.EditingMode and maps it to the enum, folding the MDX document names into
        /// the three current modes.
        /// </summary>
        public static SelviMexEditingMode GetSelviMexEditingMode(DataItem data)
		{
			// Story is set before the try, so if reading the property throws, the catch leaves
			// this starting value and Story is returned.
			SelviMexEditingMode result = SelviMexEditingMode.Story;
			try
			{
				string kind = data.Properties.Get("Document.EditingMode") as string;

				switch(kind)
				{
					case "Story": result = SelviMexEditingMode.Story; break;
					case "TimeLine": result = SelviMexEditingMode.TimeLine; break;
					case "ShortStory": result = SelviMexEditingMode.ShortStory; break;

					// The MDX names map onto existing modes: MDXDoc to Story, and both timeline
					// variants to TimeLine; for example "CommMDXTimelineDoc" yields TimeLine.
					case "MDXDoc": result = SelviMexEditingMode.Story; break;
					case "MDXTimelineDoc": result = SelviMexEditingMode.TimeLine; break;
					case "CommMDXTimelineDoc": result = SelviMexEditingMode.TimeLine; break;


					// Unknown, empty or null strings, including a missing property, fall back to
					// Story, so a new mode string needs its own case above to be recognised.
					default: result = SelviMexEditingMode.Story; break;
				}
			}
			catch (Exception e)
			{

			}
			return result;
		}

		//new collection file copy 

		public async static Task<string> CopyBlobFromPlatformData(string imageatplatformdata)
		{
			//copy blob
			string targetfile = Guid.NewGuid().ToString().ToUpper() + System.IO.Path.GetExtension(imageatplatformdata);
			
			// The property read confirms that the source blob exists before any copy starts. For
			// example "art/cover.jpg" is copied to "<NEW-GUID>.jpg" in SelviMexDataContainer, and
			// that new name is returned.
			if (await ObroLixServiceManager.Instance.GetBlobProperties(imageatplatformdata, platformdata) != null)
			{
				await ObroLixServiceManager.Instance.CopyBlobAsync(platformdata,ObroLixServiceManager.SelviMexDataContainer,imageatplatformdata, targetfile);
			}
			else
			{
				// The message carries the source name so the caller can tell which platform image
				// was missing; no target blob has been written at this point.
				throw new Exception("NO image at " + imageatplatformdata + " ");
			}

			// The returned name is relative to SelviMexDataContainer, not to the platform
			// container it was copied from.
			return targetfile;
		}



		/// <summary>
		/// Null (nothing selected) and the title section both count as having no insertion anchor.
		/// The name test is ordinal and case-sensitive, so "titlesection" returns false.
		/// </summary>
		public static bool IsTitleOrUnselectedSection(DataItem data)
		{
			if (data == null)
            {
				return true;
            }

			if (string.Equals(data.Name, "TitleSection"))
            {
				return true;
            }

			return false;
		}
		/// <summary>
		/// Places data in dataparent relative to the current selection: at the end when nothing is
		/// selected, at index 0 when the title section is selected, and directly after the
		/// selection otherwise.
		/// </summary>
		public static void InsertDocumentViewItem(DataItem dataparent,DataItem dataselected, DataItem data)
		{
			//선택된 단락이 없거나 내용이 없는 단락이면 맨위 혹은 맨 아래에 추가 함
			if (IsTitleOrUnselectedSection(dataselected))
            {
				// Here a non-null selection must be the title section, because null and
				// TitleSection are the only inputs for which the check above is true.
				if (dataselected != null)
                {
					AddDocumentViewItemOnTop(dataparent, data);
                }
				else
                {
					AddDocumentViewItem(dataparent, data);
                }
				// Returning here keeps the after-selection insert in the else branch from also
				// running.
				return;
            }
            else
            {
				//선택된 목록이 있을 경우
				int index = dataparent.Items.IndexOf(dataselected);
				// IndexOf gives -1 when the selection is not a child of this parent, and data is
				// then appended. For example, with Items [A, B, C] and B selected, the index is 1
				// and data goes in at 2, giving [A, B, X, C].
				if (index > -1)
                {
					dataparent.Items.Insert(index + 1, data);
                }
				else
                {
					dataparent.Items.Add(data);
                }
            }
		}
		/// <summary>
		/// Puts data first in Items; when the list is empty, either branch gives a one-item list.
		/// </summary>
		public static void AddDocumentViewItemOnTop(DataItem dataparent, DataItem data)
		{
			if (dataparent.Items.Count > 0)
			{
				dataparent.Items.Insert(0, data);
			}
			else
			{
				dataparent.Items.Add(data);
			}
		}
		public static void AddDocumentViewItem(DataItem dataparent, DataItem data)
		{
			dataparent.Items.Add(data);
		}
		public static void RemoveDocumentViewItem(DataItem dataparent, DataItem data)
		{
			// The null-conditional checks only dataparent; if the parent is present, its Items
			// must be non-null.
			dataparent?.Items.Remove(data);
		}
		/// <summary>
		/// Swaps data with its previous sibling and returns true. It returns false and changes
		/// nothing when data is already first or is not in Items. For example, moving C in [A, B,
		/// C]: index 2, removal leaves [A, B], inserting at 1 gives [A, C, B].
		/// </summary>
		public static bool MoveForwardDocumentViewItem(DataItem dataparent, DataItem data)
		{
			// IndexOf finds the first equal entry, so if the same item appears twice, only the
			// first occurrence moves.
			int index = dataparent.Items.IndexOf(data);
			if (index > -1)
            {
				if (index > 0)
                {
					DataItem tempdata = dataparent.Items[index];
					// Removal comes before the insert; the previous sibling sits before the
					// removed slot, so index - 1 still points at it afterwards.
					dataparent.Items.RemoveAt(index);

					dataparent.Items.Insert(index - 1, tempdata);
					return true;
				}
            }
			return false;
		}
		/// <summary>
		/// Swaps data with its next sibling. For example, moving A in [A, B, C]: index 0, removal
		/// leaves [B, C], inserting at 1 gives [B, A, C]. The last item, or one not found, returns
		/// false.
		/// </summary>
		public static bool MoveBackwardDocumentViewItem(DataItem dataparent, DataItem data)
		{
			int index = dataparent.Items.IndexOf(data);
			if (index > -1)
			{
				if (index < dataparent.Items.Count - 1)
				{
					DataItem tempdata = dataparent.Items[index];
					dataparent.Items.RemoveAt(index);

					// After removal the former next sibling sits at index, so inserting at index +
					// 1 puts data just past it. Because index was below Count - 1, index + 1 is at
					// most the new Count and the insert stays in range.
					dataparent.Items.Insert(index + 1, tempdata);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Moves data to the front and keeps the others in order. For example, moving C in [A, B,
		/// C] gives [C, A, B]; false is returned when data is already first or absent.
		/// </summary>
		public static bool MoveFirstDocumentViewItem(DataItem dataparent, DataItem data)
		{
			int index = dataparent.Items.IndexOf(data);
			if (index > -1)
			{
				if (index > 0)
				{
					DataItem tempdata = dataparent.Items[index];
					dataparent.Items.RemoveAt(index);

					dataparent.Items.Insert(0, tempdata);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Moves data to the end and keeps the others in order; false is returned when data is
		/// already last or absent.
		/// </summary>
		public static bool MoveLastDocumentViewItem(DataItem dataparent, DataItem data)
		{
			int index = dataparent.Items.IndexOf(data);
			if (index > -1)
			{
				if (index < (dataparent.Items.Count - 1))
				{
					// Count is taken before removal. After RemoveAt the list holds lastindex - 1
					// entries, so inserting at lastindex - 1 appends. For example, moving A in [A,
					// B, C]: lastindex 3, removal leaves [B, C], inserting at 2 gives [B, C, A].
					int lastindex = dataparent.Items.Count;
					DataItem tempdata = dataparent.Items[index];
					dataparent.Items.RemoveAt(index);

					dataparent.Items.Insert(lastindex - 1, tempdata);
					return true;
				}
			}
			return false;
		}




		/// <summary>
		/// Downloads a stored document's JSON text for an entity and parses it into a DataItem
		/// tree.
		/// </summary>
		public static async Task<DataItem> GetMicroBookContent(SelviMexDataEntity entity)
		{
			// The stored blob name is used when it is set; otherwise the document GUID serves as
			// the blob name in SelviMexDataContainer.
			string data = await ObroLixServiceManager.Instance.DownloadToStringFromContainerAsync(string.IsNullOrEmpty(entity.MicroDocumentBloBName) ? entity.MicroDocumentGuid: entity.MicroDocumentBloBName, ObroLixServiceManager.SelviMexDataContainer);
			// A null or empty download returns null before parsing, so the JSON loader never sees
			// empty text here.
			if (string.IsNullOrEmpty(data)) return null;

			return JSONDataController.LoadDataFromJSON(data);
		}

		/// <summary>
		/// Reads a size cached by GetMicroDocSize under "Data.&lt;key&gt;.ContentLength". For
		/// example, key "Source" reads "Data.Source.ContentLength", and a stored "2048" returns
		/// 2048.
		/// </summary>
		public static long? GetContentLength(DataItem data, string key)
        {
			string contentlengthstring = data.Properties.Get("Data." + key + ".ContentLength") as string;
			// A missing, empty or non-string value gives null, which makes GetMicroDocSize query
			// storage instead. A non-numeric string makes long.Parse throw FormatException, and
			// that propagates to the caller.
			if (!string.IsNullOrEmpty(contentlengthstring))
			{
				return long.Parse(contentlengthstring);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Sums the byte sizes of the blobs that data's children reference, recursing into nested
		/// inner-document and collection sections. A cached length is used when present; otherwise
		/// the size is fetched from SelviMexDataContainer and written into the item, so this call
		/// changes the tree. Text blocks, unknown section names and unknown block kinds add
		/// nothing.
		/// </summary>
		public static async Task<long> GetMicroDocSize(DataItem data)
		{
			long size = 0;
			// This loop looks only at direct children; deeper levels are reached through the
			// recursive calls for InnerDocSection and CollectionSection.
			foreach (DataItem dataitem in data.Items)
			{
				switch(dataitem.Name)
                {

					case "HeaderSection":
						{
							// The header's cover blob is named by Title.CoverImage, but its length
							// is cached under Data.CoverImage.ContentLength like every other
							// cover.
							long? contentlength = GetContentLength(dataitem, "CoverImage");
							if (contentlength != null)
							{
								size += contentlength.Value;
								// continue moves to the next child. Nothing follows the switch in
								// the loop body, so this has the same effect as break.
								continue;
							}
							string coverimage = dataitem.Properties.Get("Title.CoverImage") as string;
							// A header with neither a cached length nor a cover image adds 0.
							if (!string.IsNullOrEmpty(coverimage))
							{
								long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
								// The length is stored as a decimal string, the format
								// GetContentLength parses back on the next walk.
								dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
								size += contentsize;
							}
							break;
						}

					case "BlockSection":
						{
							// All the blob-name properties are read up front; each kind below uses
							// only the ones that apply to it.
							string kind = dataitem.Properties.Get("Block.BlockKind") as string;
							string coverimage = dataitem.Properties.Get("Block.CoverImage") as string;
							string source = dataitem.Properties.Get("Block.Source") as string;
							string orgsource = dataitem.Properties.Get("Block.OriginalSource") as string;
							string caption = dataitem.Properties.Get("Block.CaptionText") as string;
							switch (kind)
							{
								case "Image":
									{
										// Cover and source are counted separately, each from its
										// cache or from storage. For example, a cached cover of
										// "1000" and an uncached 5000-byte source add 6000 and
										// store "5000" under Data.Source.ContentLength.
										long? contentlength = GetContentLength(dataitem, "CoverImage");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
											if (!string.IsNullOrEmpty(coverimage))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
											size += contentsize;
										}

										// The source lookup runs whatever happened for the cover,
										// so a block with a cover but no source still counts its
										// cover.
										contentlength = GetContentLength(dataitem, "Source");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
										if (!string.IsNullOrEmpty(source))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(source, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.Source.ContentLength", contentsize.ToString());
											size += contentsize;
										}
										break;
									}

								case "ImageList":
									{
										// The list's own cover is counted once; then each child
										// image adds only its Block.Source size, cached on the
										// child rather than on the list.
										long? contentlength = GetContentLength(dataitem, "CoverImage");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
											if (!string.IsNullOrEmpty(coverimage))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
											size += contentsize;
										}

										// Children can carry their own cache entries, so a partly
										// cached list mixes cached and fetched sizes within one
										// walk.
										foreach (DataItem subitem in dataitem.Items)
										{
											coverimage = subitem.Properties.Get("Block.CoverImage") as string;
											source = subitem.Properties.Get("Block.Source") as string;
											contentlength = GetContentLength(subitem, "Source");
											if (contentlength != null)
											{
												size += contentlength.Value;
											}
											else
											if (!string.IsNullOrEmpty(source))
											{
												long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(source, ObroLixServiceManager.SelviMexDataContainer);
												subitem.Properties.Set("Data.Source.ContentLength", contentsize.ToString());
												size += contentsize;
											}

										}
										break;

									}
								case "Video":
									{
										// A video counts its cover, its source and its original
										// source, so a block that holds both source blobs adds
										// both sizes.
										long? contentlength = GetContentLength(dataitem, "CoverImage");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
											if (!string.IsNullOrEmpty(coverimage))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
											size += contentsize;
										}

										string checksum = dataitem.Properties.Get("Block.Source.Checksum") as string;
										// "ReadyToComplete" means the checksum has not been
										// recorded yet. It is refreshed from the blob metadata's
										// "contentmd5" entry, and the source size is counted and
										// cached only when that entry is non-empty. If the
										// metadata is null or the entry is empty, the source adds
										// nothing on this pass. A missing entry counts as
										// empty.
										if (string.Equals(checksum, "ReadyToComplete"))
										{
											// This metadata read is a synchronous call, unlike the
											// awaited size queries, and happens only while the
											// checksum holds the placeholder value.
											IDictionary<string, string> filemetadata = ObroLixServiceManager.Instance.GetFileMetaData(source, ObroLixServiceManager.SelviMexDataContainer);
											if (filemetadata != null)
											{
												filemetadata.TryGetValue("contentmd5", out checksum);
												if (!string.IsNullOrEmpty(checksum))
												{
													// Storing the real checksum ends the placeholder
													// state, so later walks go to the else branch and
													// use the cached length.
													dataitem.Properties.Set("Block.Source.Checksum", checksum);

													long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(source, ObroLixServiceManager.SelviMexDataContainer);
													dataitem.Properties.Set("Data.Source.ContentLength", contentsize.ToString());
													size += contentsize;
												}
											}
										}
										else
										{
											// Once a real checksum is stored, the source is
											// handled like any other blob: cached length first,
											// then a storage query that fills the cache.
											contentlength = GetContentLength(dataitem, "Source");
											if (contentlength != null)
											{
												size += contentlength.Value;
											}
											else
											if (!string.IsNullOrEmpty(source))
											{
												long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(source, ObroLixServiceManager.SelviMexDataContainer);
												dataitem.Properties.Set("Data.Source.ContentLength", contentsize.ToString());
												size += contentsize;
											}
										}

										// The original source is counted whatever the checksum
										// state, so on a pass where the source adds nothing, the
										// original can still add its size.
										contentlength = GetContentLength(dataitem, "OriginalSource");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
											if (!string.IsNullOrEmpty(orgsource))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(orgsource, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.OriginalSource.ContentLength", contentsize.ToString());
											size += contentsize;
										}
										
										break;
									}

								case "YouttubeVideo":
								// Both spellings are accepted so that blocks saved with either
								// kind string are sized; for these kinds only the cover counts.
								case "YoutubeVideo":
									{
										long? contentlength = GetContentLength(dataitem, "CoverImage");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
											if (!string.IsNullOrEmpty(coverimage))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
											size += contentsize;
										}

										break;
									}

								case "PDFDocument":
									{
										// A PDF block counts its cover and its document source,
										// each cached under its own key.
										long? contentlength = GetContentLength(dataitem, "CoverImage");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
											if (!string.IsNullOrEmpty(coverimage))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
											size += contentsize;
										}

										contentlength = GetContentLength(dataitem, "Source");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
											if (!string.IsNullOrEmpty(source))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(source, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.Source.ContentLength", contentsize.ToString());
											size += contentsize;
										}
										break;
									}
								// Webpage, MapContainer and the two link kinds count only their
								// cover image.
								case "Webpage":
									{
										long? contentlength = GetContentLength(dataitem, "CoverImage");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
											if (!string.IsNullOrEmpty(coverimage))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
											size += contentsize;
										}

										break;
									}

								case "MapContainer":
									{
										long? contentlength = GetContentLength(dataitem, "CoverImage");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
											if (!string.IsNullOrEmpty(coverimage))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
											size += contentsize;
										}
										break;
									}
								case "MDXLinkDoc":
								// The two link kind strings share one branch.
								case "SelviMexLink": //PELTAVIA Document Link
									{
										long? contentlength = GetContentLength(dataitem, "CoverImage");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
											if (!string.IsNullOrEmpty(coverimage))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
											size += contentsize;
										}
										break;
									}
								case "FileContainer":
									{
										// Each attached file is a child item whose blob is
										// File.FileSource. Its cache key is
										// Data.File.ContentLength, separate from the Source key
										// that media blocks use.
										long? contentlength = GetContentLength(dataitem, "CoverImage");
										if (contentlength != null)
										{
											size += contentlength.Value;
										}
										else
											if (!string.IsNullOrEmpty(coverimage))
										{
											long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
											dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
											size += contentsize;
										}

										foreach (DataItem subitem in dataitem.Items)
										{
											source = subitem.Properties.Get("File.FileSource") as string;
											contentlength = GetContentLength(subitem, "File");
											if (contentlength != null)
											{
												size += contentlength.Value;
											}
											else
											if (!string.IsNullOrEmpty(source))
											{
												long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(source, ObroLixServiceManager.SelviMexDataContainer);
												subitem.Properties.Set("Data.File.ContentLength", contentsize.ToString());
												size += contentsize;
											}
										}
										break;
									}
								case "HeaderText":
								case "Text":
                                    {
										break;
                                    }

							}
							// Ends the BlockSection case once the inner kind switch has finished.
							break;
						}
					case "InnerDocSection":
						{
							// Inner documents keep their cover under InnerDocument.CoverImage, but
							// the cache uses the shared Data.CoverImage key.
							string coverimage = dataitem.Properties.Get("InnerDocument.CoverImage") as string;

							long? contentlength = GetContentLength(dataitem, "CoverImage");
							if (contentlength != null)
							{
								size += contentlength.Value;
							}
							else
								if (!string.IsNullOrEmpty(coverimage))
							{
								long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
								dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
								size += contentsize;
							}
							// The recursive call adds the nested document's blobs and writes its
							// cached lengths into the nested items.
							size += await GetMicroDocSize(dataitem);
							break;
						}


					case "CollectionSection":
						{
							// Collections follow the inner-document pattern: their own cover comes
							// from Collection.CoverImage, then the recursive call adds their
							// children.
							string coverimage = dataitem.Properties.Get("Collection.CoverImage") as string;
							long? contentlength = GetContentLength(dataitem, "CoverImage");
							if (contentlength != null)
							{
								size += contentlength.Value;
							}
							else
								if (!string.IsNullOrEmpty(coverimage))
							{
								long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(coverimage, ObroLixServiceManager.SelviMexDataContainer);
								dataitem.Properties.Set("Data.CoverImage.ContentLength", contentsize.ToString());
								size += contentsize;
							}
							size += await GetMicroDocSize(dataitem);
							break;
						}
					case "FunctionSection":
						{
							// Each function child may name a text-to-speech media blob, which is
							// sized and cached on that child.
							foreach (DataItem functionitem in dataitem.Items)
							{
								string source = functionitem.Properties.Get("Function.TextToSpeechMediaSource") as string;
								long? contentlength = GetContentLength(functionitem, "TextToSpeechMediaSource");
								if (contentlength != null)
								{
									size += contentlength.Value;
								}
								else
								if (!string.IsNullOrEmpty(source))
								{
									long contentsize = await ObroLixServiceManager.Instance.GetBlobFileSizeAsync(source, ObroLixServiceManager.SelviMexDataContainer);
									functionitem.Properties.Set("Data.TextToSpeechMediaSource.ContentLength", contentsize.ToString());
									size += contentsize;
								}
							}
							break;
						}
				}
			}

			return size;
		}

		/// <summary>
		/// Returns a payment kind string. The Payment.Kind read comes from data's own properties
		/// when data is named InnerDocSection or CollectionSection, and the read happens once for
		/// each child in the loop.
		/// </summary>
		public static string GetMicroBookPaymentKindOnCollection(DataItem data)
        {
			string paymentkind = null;

			// The body runs only once per child, so an item with no children returns null whatever
			// its own Payment.Kind holds.
			foreach (DataItem item in data.Items)
			{
				string name = data.Name;
				switch (name)
				{
					case "InnerDocSection":
                        {
							string kind = data.Properties.Get("Payment.Kind") as string;
							switch (kind)
							{
								case "Donation": paymentkind = kind; break;
								case "Purchase": paymentkind = kind; break;
								default: paymentkind = kind; break;
							}
						}

						break;
					case "CollectionSection":
						{
							string kind = data.Properties.Get("Payment.Kind") as string;
							switch (kind)
							{
								case "Donation": paymentkind = kind; break;
								case "Purchase": paymentkind = kind; break;
								default: paymentkind = kind; break;
							}
						}
						break;
				}
				// While no kind has been found, the child is searched recursively and its result
				// is kept; a non-empty kind stops further descent but not the loop.
				if (string.IsNullOrEmpty(paymentkind))
				{
					paymentkind = GetMicroBookPaymentKindOnCollection(item);
				}
			}
			return paymentkind;
		}
		/// <summary>
		/// Returns a purchase price found the same way as the payment kind: data's own properties
		/// when it is a known section, otherwise a recursive search of the children.
		/// </summary>
		public static int GetMicroBookPaymentPriceOnCollection(DataItem data)
        {
			int paymentprice = 0;
			
			foreach (DataItem item in data.Items)
			{
				string name = data.Name;
				switch (name)
				{
					case "InnerDocSection":
						{
							string kind = data.Properties.Get("Payment.Kind") as string;
							switch (kind)
							{
								case "Donation": break;
								// int.Parse throws when a Purchase has a missing or non-numeric
								// Payment.Price; a Donation leaves the price at 0.
								case "Purchase": paymentprice = int.Parse(data.Properties.Get("Payment.Price") as string); break;
							}
						}

						break;
					case "CollectionSection":
						{
							string kind = data.Properties.Get("Payment.Kind") as string;
							switch (kind)
							{
								case "Donation": break;
								case "Purchase": paymentprice = int.Parse(data.Properties.Get("Payment.Price") as string); break;
							}
						}
						break;
				}
				// Zero also means not found, so a Purchase priced at 0 still goes on to take the
				// child's result.
				if (paymentprice == 0)
				{
					paymentprice = GetMicroBookPaymentPriceOnCollection(item);
				}
			}
			return paymentprice;
		}

		public async static Task SaveMicroDocument(SelviMexDataEntity entity, DataItem data)
		{
		}

		/// <summary>
		/// Returns the child named TitleDataSection, creating and appending an empty one when it is
		/// absent, so calling this can change data.
		/// </summary>
		public static DataItem GetTitleDataSection(DataItem data)
        {
			DataItem titledata = data.GetDataItemByName("TitleDataSection");
			if (titledata == null)
            {
				// The new section gets an uppercase GUID string and non-null Properties and Items,
				// so callers can add to it at once.
				titledata = new DataItem
				{
					Guid = Guid.NewGuid().ToString().ToUpper(),
					Name = "TitleDataSection",
					Properties = new Properties(),
					Items = [],

				};
				data.Items.Add(titledata);
			}
			return titledata;
        }

		/// <summary>
		/// Same get-or-create pattern for the child named DataSection; a created section is
		/// appended after the existing children.
		/// </summary>
		public static DataItem GetDataSection(DataItem data)
		{
			DataItem titledata = data.GetDataItemByName("DataSection");
			if (titledata == null)
			{
				titledata = new DataItem
				{
					Guid = Guid.NewGuid().ToString().ToUpper(),
					Name = "DataSection",
					Properties = new Properties(),
					Items = [],

				};
				data.Items.Add(titledata);
			}
			return titledata;
		}

		/// <summary>
		/// Same get-or-create pattern for the child named ListData, with the lookup going through
		/// GetDataItemByName as in the two helpers above.
		/// </summary>
		public static DataItem GetDataSectionListData(DataItem data)
		{
			DataItem titledata = data.GetDataItemByName("ListData");
			if (titledata == null)
			{
				titledata = new DataItem
				{
					Guid = Guid.NewGuid().ToString().ToUpper(),
					Name = "ListData",
					Properties = new Properties(),
					Items = [],

				};
				data.Items.Add(titledata);
			}
			return titledata;
		}

		/// <summary>
		/// Turns data into an independent copy in place: it gets a new GUID, and each listed
		/// blob-reference property is pointed at a fresh copy of its blob in SelviMexDataContainer.
		/// Only data's own properties are handled; child items keep their GUIDs and blob names.
		/// </summary>
		public static async Task Copy(DataItem data)
		{
			string newguid = System.Guid.NewGuid().ToString().ToUpper();
			data.Guid = newguid;
			Properties copyproperty = new();
			// New blob names are gathered in copyproperty and written back after the loop, so the
			// collection being enumerated is not changed during the enumeration.
			foreach (KeyValuePair<string, object> property in data.Properties.properties)
			{
				switch (property.Key)
				{
					// Only properties with these keys are copied as blobs; every other property
					// keeps its value.
					case "FunctionItem.FileFileSource":
					case "FunctionItem.TextToSpeechMediaSource":
					case "Block.Source":
					case "File.FileSource":
					case "InnerDocument.CoverImage":
					case "Title.CoverImage":
					case "Block.CoverImage":
					case "Speech.SpeechDataFile":
						{
							try
							{
								string blob = property.Value as string;
								// The original extension is kept; for example "a.png" becomes
								// "<NEW-GUID>.png".
								string newblob = System.Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(blob);
								bool result = await ObroLixServiceManager.Instance.CopyBlobAsync(ObroLixServiceManager.SelviMexDataContainer, blob, newblob);
								// A false result or an exception leaves the key pointing at the
								// original blob, so that property still shares the source's blob
								// after the copy.
								if (result)
                                {
									System.Diagnostics.Trace.WriteLine($"Copy Complete data ={data.Properties.properties[property.Key]}");
									copyproperty.Set(property.Key, newblob);
								}
							}
							catch (Exception e)
							{
								System.Diagnostics.Trace.WriteLine("error =" + e.Message);
							}
							break;
						}
				}
			}
			// Writes the new names back, overwriting only the keys whose blob copy succeeded.
			foreach (var item in copyproperty.properties)
			{
				data.Properties.Set(item.Key, item.Value);
			}
		}

		/// <summary>
		/// Copies one blob within SelviMexDataContainer to a new GUID name with the same extension;
		/// an exception is traced and yields null.
		/// </summary>
		public static async Task<string> CopyBlob(string blob)
		{
			try
			{
				string newblob = System.Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(blob);
				bool result = await ObroLixServiceManager.Instance.CopyBlobAsync(ObroLixServiceManager.SelviMexDataContainer, blob, newblob);
				return newblob;
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("error =" + e.Message);
			}
			return null;
		}

        /// <summary>
        /// A null or empty name returns false without calling storage; otherwise the container's
        /// removal result is passed through.
        /// </summary>
        public static async Task<bool> RemoveFileOnContainer(string blob)
        {
			if (!string.IsNullOrEmpty(blob))
			{
				return await ObroLixServiceManager.Instance.RemoveFileAtContainer(blob, ObroLixServiceManager.SelviMexDataContainer);
			}
			return false;
		}
		/// <summary>
		/// Deletes the cover and source blobs of a single item, chosen by its section name;
		/// children are not visited, and the item stays in the tree. Each section uses its own pair
		/// of keys, for example InnerDocSection reads InnerDocument.CoverImage and InnerDoc.Source.
		/// </summary>
		public static async Task RemoveDataItemWithFiles(DataItem data)
		{
            string name = data.Name;
            // Any other section name, including FunctionSection, deletes nothing.
            switch (name)
            {
                case "TitleSection":
                    {
                        string coverimage = data.Properties.Get("Title.CoverImage") as string;
						string source = data.Properties.Get("Title.Source") as string;
						{
							// Each blob is deleted only when its property is non-empty, so a
							// missing reference is skipped rather than sent to storage.
							if (!string.IsNullOrEmpty(coverimage))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage, ObroLixServiceManager.SelviMexDataContainer);
							}

							if (!string.IsNullOrEmpty(source))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
							}

						}
						break;
                    }

                case "BlockSection":
                    {
                        string coverimage = data.Properties.Get("Block.CoverImage") as string;
                        string source = data.Properties.Get("Block.Source") as string;
                        {
                            if (!string.IsNullOrEmpty(coverimage))
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            if (!string.IsNullOrEmpty(source))
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                            }

                        }
                        break;
                    }
                case "InnerDocSection":
                    {
                        string coverimage = data.Properties.Get("InnerDocument.CoverImage") as string;
                        string source = data.Properties.Get("InnerDoc.Source") as string;
						{
							if (!string.IsNullOrEmpty(coverimage))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage, ObroLixServiceManager.SelviMexDataContainer);
							}

							if (!string.IsNullOrEmpty(source))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
							}
						}
						break;
                    }
                case "CollectionSection":
                    {
                        string coverimage = data.Properties.Get("Collection.CoverImage") as string;
						string source = data.Properties.Get("Collection.Source") as string;
						{
							if (!string.IsNullOrEmpty(coverimage))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage, ObroLixServiceManager.SelviMexDataContainer);
							}

							if (!string.IsNullOrEmpty(source))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
							}

						}
						break;
                    }
            }

        }

        /// <summary>
        /// Walks data's children and deletes the blobs each one references, using the section names
        /// and block kinds that GetMicroDocSize uses. The DataItem tree itself is not changed, so
        /// its properties still name the deleted blobs afterwards.
        /// </summary>
        public static async Task RemoveCollectionData(DataItem data)
        {
            foreach (DataItem item in data.Items)
            {
                string name = item.Name;
                switch (name)
                {
					case "TitleSection":
						{
							// A title child contributes only its cover image here.
							string timage = item.Properties.Get("Title.CoverImage") as string;
							if (!string.IsNullOrEmpty(timage))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
							}
							break;
						}
					case "BlockSection":
                        {
							string kind = item.Properties.Get("Block.BlockKind") as string;
							string timage = item.Properties.Get("Block.CoverImage") as string;
							string source = item.Properties.Get("Block.Source") as string;
							string orgsource = item.Properties.Get("Block.OriginalSource") as string;
							// Unlisted kinds, such as Text, name no blobs and delete nothing.
							switch (kind)
							{
								case "FileContainer":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}

										// Children of a file container keep their files under
										// File.FileSource, with an optional Block.CoverImage.
										foreach (DataItem subitem in item.Items)
										{
											source = subitem.Properties.Get("File.FileSource") as string;
											timage = subitem.Properties.Get("Block.CoverImage") as string;
											if (!string.IsNullOrEmpty(source))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
											}
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											}
										}
										break;
									}
								case "Image":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}

										break;
									}
								case "ImageList":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}

										// Image list children use Block.Source and
										// Block.CoverImage, the same keys as the parent block.
										foreach (DataItem subitem in item.Items)
										{
											source = subitem.Properties.Get("Block.Source") as string;
											timage = subitem.Properties.Get("Block.CoverImage") as string;
											if (!string.IsNullOrEmpty(source))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
											}
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											}
										}
										break;
									}
								case "SocialFeedData":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}

										// Social feed entries keep their blobs under
										// SocialFeedData.CoverImage and SocialFeedData.Source on
										// each child.
										foreach (DataItem subitem in item.Items)
										{
											timage = subitem.Properties.Get("SocialFeedData.CoverImage") as string;
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											}

											source = subitem.Properties.Get("SocialFeedData.Source") as string;
											if (!string.IsNullOrEmpty(source))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
											}

										}
										break;
									}

								case "PresenationData":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}

										// Children of this kind use the same Block.Source and
										// Block.CoverImage keys as image list children.
										foreach (DataItem subitem in item.Items)
										{
											source = subitem.Properties.Get("Block.Source") as string;
											timage = subitem.Properties.Get("Block.CoverImage") as string;
											if (!string.IsNullOrEmpty(source))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
											}
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											}
										}
										break;
									}
								case "Video":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}
										// Video also removes the blob named by
										// Block.OriginalSource.
										if (!string.IsNullOrEmpty(orgsource))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(orgsource, ObroLixServiceManager.SelviMexDataContainer);
										}
										break;
									}
								case "YouttubeVideo":
								case "YoutubeVideo":
									{
										// These kinds reference only a cover image, so an empty
										// cover ends the case at once.
										if (string.IsNullOrEmpty(timage)) break;
										await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										break;
									}
								case "Webpage":
									{
										if (string.IsNullOrEmpty(timage)) break;
										await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										break;
									}
								case "PDFDocument":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}
										break;
									}
								case "MapContainer":
									{
										if (string.IsNullOrEmpty(timage)) break;
										await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										break;
									}
								case "SelviMexLink":
								case "MDXLinkDoc":
									{
										if (string.IsNullOrEmpty(timage)) break;
										await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										break;
									}

							}
							break;
                        }

					case "InnerDocSection":
						{
							string coverimage = item.Properties.Get("InnerDocument.CoverImage") as string;
							if (!string.IsNullOrEmpty(coverimage))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage, ObroLixServiceManager.SelviMexDataContainer);
							}
							await RemoveCollectionData(item);
							break;
						}
					case "CollectionSection":
						{
							string coverimage = item.Properties.Get("Collection.CoverImage") as string;
							if (!string.IsNullOrEmpty(coverimage))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage, ObroLixServiceManager.SelviMexDataContainer);
							}
							await RemoveCollectionData(item);
							break;
						}
					// Each function child may name a text-to-speech media blob to delete.
					case "FunctionSection":
						{
							foreach (DataItem subitem in item.Items)
							{
								string source = subitem.Properties.Get("Function.TextToSpeechMediaSource") as string;
								if (!string.IsNullOrEmpty(source))
								{
									await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
								}
							}
							break;
						}

                }
				await RemoveCollectionData(item);
			}

		}

		/// <summary>
		/// Deletes a stored document completely: the blobs it references, then the document blob,
		/// then its entity. A null entity does nothing; when the document cannot be loaded, only
		/// the entity is deleted.
		/// </summary>
		public static async Task RemoveSelviMexContent(SelviMexDataEntity selectedentity)
		{
			if (selectedentity != null)
			{
				// The document is loaded first because the names of the blobs to delete are read
				// from its properties.
				DataItem data = await GetMicroDocument(selectedentity);
				if (data != null)
				{
					DataItem selected = data;
					string name = selected.Name;
					// The root's own name decides which of its properties hold blobs; the tree
					// below is handled by RemoveCollectionData.
					switch (name)
					{
						case "TitleSection":
                            {
								string coverimage = selected.Properties.Get("Title.CoverImage") as string;
								if (!string.IsNullOrEmpty(coverimage))
								{
									await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage, ObroLixServiceManager.SelviMexDataContainer);
								}

								DataItem titleitem = GetTitleDataSection(data);
								foreach (DataItem item in titleitem.Items)
								{
									string timage = item.Properties.Get("Block.CoverImage") as string;
									string source = item.Properties.Get("Block.Source") as string;
									if (!string.IsNullOrEmpty(timage))
									{
										await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
									}
									if (!string.IsNullOrEmpty(source))
									{
										await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
									}
								}

								break;
                            }

                        case "BlockSection":
							{
								string kind = selected.Properties.Get("Block.BlockKind") as string;
								string timage = selected.Properties.Get("Block.CoverImage") as string;
								string source = selected.Properties.Get("Block.Source") as string;
								string orgsource = selected.Properties.Get("Block.OriginalSource") as string;
								// A root block deletes its blobs by kind, like a BlockSection
								// child in RemoveCollectionData.
								switch (kind)
								{
									case "Image":
										{
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											}
											if (!string.IsNullOrEmpty(source))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
											}

											break;
										}
									case "ImageList":
										{
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											}
											if (!string.IsNullOrEmpty(source))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
											}

											foreach (DataItem subitem in selected.Items)
											{
												source = subitem.Properties.Get("Block.Source") as string;
												timage = subitem.Properties.Get("Block.CoverImage") as string;
												if (!string.IsNullOrEmpty(source))
												{
													await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
												}
												if (!string.IsNullOrEmpty(timage))
												{
													await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
												}
											}
											break;
										}
									case "Video":
										{
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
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
										}
									case "YouttubeVideo":
									case "YoutubeVideo":
										{
											if (string.IsNullOrEmpty(timage)) break;
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											break;
										}
									case "Webpage":
										{
											if (string.IsNullOrEmpty(timage)) break;
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											break;
										}
									case "PDFDocument":
										{
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											}
											if (!string.IsNullOrEmpty(source))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
											}
											break;
										}
									case "MapContainer":
										{
											if (string.IsNullOrEmpty(timage)) break;
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											break;
										}

								}
								break;
							}

						case "InnerDocSection":
							{
								string coverimage = selected.Properties.Get("InnerDocument.CoverImage") as string;
								if (!string.IsNullOrEmpty(coverimage))
								{
									await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage, ObroLixServiceManager.SelviMexDataContainer);
								}
								await RemoveCollectionData(selected);
								break;
							}
						case "CollectionSection":
							{
								string coverimage = selected.Properties.Get("Collection.CoverImage") as string;
								if (!string.IsNullOrEmpty(coverimage))
								{
									await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage, ObroLixServiceManager.SelviMexDataContainer);
								}
								await RemoveCollectionData(selected);
								break;
							}
						case "FunctionSection":
							{
								foreach (DataItem subitem in selected.Items)
								{
									string source = subitem.Properties.Get("Function.TextToSpeechMediaSource") as string;
									if (!string.IsNullOrEmpty(source))
									{
										await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
									}
								}
								break;
							}
					}
					// Every child of the root goes through RemoveCollectionData here, whatever the
					// root's name.
					await RemoveCollectionData(selected);

					// The document blob goes after its referenced files, so if an earlier deletion
					// throws, the document and entity remain and still list the files.
					await ObroLixServiceManager.Instance.RemoveFileAtContainer(string.IsNullOrEmpty(selectedentity.MicroDocumentBloBName) ? selectedentity.MicroDocumentGuid: selectedentity.MicroDocumentBloBName
						, ObroLixServiceManager.SelviMexDataContainer);
					// user library 에서 제거
					await ObroLixServiceManager.Instance.DeleteSelviMexDataEntity(selectedentity);
				}
				else
				{
					// With no loadable document, no blob names are known, so only the entity is
					// removed.
					await ObroLixServiceManager.Instance.DeleteSelviMexDataEntity(selectedentity);
				}
			}

		}


        /// <summary>
        /// Returns null for a null entity; otherwise it downloads the JSON and passes it to the
        /// generic loader.
        /// </summary>
        public static async Task<DataItem> GetMicroDocument(SelviMexDataEntity entity)
        {
			if (entity != null)
			{
				// The blob name is chosen as in GetMicroBookContent: MicroDocumentBloBName when
				// set, else MicroDocumentGuid.
				string data = await ObroLixServiceManager.Instance.DownloadToStringFromContainerAsync(string.IsNullOrEmpty(entity.MicroDocumentBloBName)? entity.MicroDocumentGuid: entity.MicroDocumentBloBName, ObroLixServiceManager.SelviMexDataContainer);
				return JsonDataController.LoadDataFromJSON<DataItem>(data);
			}
			return null;
		}

        /// <summary>
        /// Walks data's children and deletes the blobs they reference, by section name and block
        /// kind, with the same keys as RemoveCollectionData.
        /// </summary>
        public static async Task RemoveBlobData(DataItem data)
        {
            foreach (DataItem item in data.Items)
            {
                string name = item.Name;
                switch (name)
                {
					case "TitleSection":
						{
							// A title child contributes only its cover image here.
							string timage = item.Properties.Get("Title.CoverImage") as string;
							if (!string.IsNullOrEmpty(timage))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
							}
							break;
						}
					case "BlockSection":
                        {
							string kind = item.Properties.Get("Block.BlockKind") as string;
							string timage = item.Properties.Get("Block.CoverImage") as string;
							string source = item.Properties.Get("Block.Source") as string;
							string orgsource = item.Properties.Get("Block.OriginalSource") as string;
							// Kinds not listed, such as Text, delete nothing.
							switch (kind)
							{
								case "FileContainer":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}

										// Children of a file container name their files under
										// File.FileSource, each with an optional Block.CoverImage.
										foreach (DataItem subitem in item.Items)
										{
											source = subitem.Properties.Get("File.FileSource") as string;
											timage = subitem.Properties.Get("Block.CoverImage") as string;
											if (!string.IsNullOrEmpty(source))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
											}
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											}
										}
										break;
									}
								case "Image":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}

										break;
									}
								case "ImageList":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}

										foreach (DataItem subitem in item.Items)
										{
											source = subitem.Properties.Get("Block.Source") as string;
											timage = subitem.Properties.Get("Block.CoverImage") as string;
											if (!string.IsNullOrEmpty(source))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
											}
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											}
										}
										break;
									}
								case "SocialFeedData":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}

										// Social feed children name their blobs with
										// SocialFeedData.* keys rather than Block.* keys.
										foreach (DataItem subitem in item.Items)
										{
											timage = subitem.Properties.Get("SocialFeedData.CoverImage") as string;
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											}

											source = subitem.Properties.Get("SocialFeedData.Source") as string;
											if (!string.IsNullOrEmpty(source))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
											}

										}
										break;
									}

								case "PresenationData":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}

										foreach (DataItem subitem in item.Items)
										{
											source = subitem.Properties.Get("Block.Source") as string;
											timage = subitem.Properties.Get("Block.CoverImage") as string;
											if (!string.IsNullOrEmpty(source))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
											}
											if (!string.IsNullOrEmpty(timage))
											{
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
											}
										}
										break;
									}
								// Video deletes its cover, its source and Block.OriginalSource.
								case "Video":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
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
									}
								case "YouttubeVideo":
								case "YoutubeVideo":
									{
										// These kinds reference only a cover image, so an empty
										// cover ends the case.
										if (string.IsNullOrEmpty(timage)) break;
										await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										break;
									}
								case "Webpage":
									{
										if (string.IsNullOrEmpty(timage)) break;
										await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										break;
									}
								case "PDFDocument":
									{
										if (!string.IsNullOrEmpty(timage))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										}
										if (!string.IsNullOrEmpty(source))
										{
											await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
										}
										break;
									}
								case "MapContainer":
									{
										if (string.IsNullOrEmpty(timage)) break;
										await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										break;
									}
								case "SelviMexLink":
								case "MDXLinkDoc":
									{
										if (string.IsNullOrEmpty(timage)) break;
										await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage, ObroLixServiceManager.SelviMexDataContainer);
										break;
									}

							}
							break;
                        }

					case "InnerDocSection":
						{
							// Inner documents delete their own cover, then their nested children
							// through the recursive call.
							string coverimage = item.Properties.Get("InnerDocument.CoverImage") as string;
							if (!string.IsNullOrEmpty(coverimage))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage, ObroLixServiceManager.SelviMexDataContainer);
							}
							await RemoveBlobData(item);
							break;
						}
					case "CollectionSection":
						{
							string coverimage = item.Properties.Get("Collection.CoverImage") as string;
							if (!string.IsNullOrEmpty(coverimage))
							{
								await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage, ObroLixServiceManager.SelviMexDataContainer);
							}
							await RemoveBlobData(item);
							break;
						}
					case "FunctionSection":
						{
							// Each function child may name a text-to-speech media blob to delete.
							foreach (DataItem subitem in item.Items)
							{
								string source = subitem.Properties.Get("Function.TextToSpeechMediaSource") as string;
								if (!string.IsNullOrEmpty(source))
								{
									await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
								}
							}
							break;
						}

                }
				await RemoveBlobData(item);

			}

		}


	}
}
