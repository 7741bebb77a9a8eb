/*
 * Builds a selectable table-of-contents tree from a DataItem document and sends page actions to
 * the view through the messenger. The constructor stores the root item, creates the navigate
 * command and an empty ToCList. The "Opened" parameter triggers UpdateToCList, which clears the
 * list, adds a root "Home" entry for a TitleSection and then walks the children with
 * UpdateToCListNext, nesting collection and inner-document entries under their parents. Tree
 * selection records SelectedToCGuid, and GetSelectedDataItem later searches the tree for that Guid
 * to return the matching DataItem. Every message uses this instance's hash code string as its
 * token, so only a recipient registered with that token receives it.
 */
using Microsoft.Maui.ApplicationModel;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using HtmlAgilityPack;
using Microsoft.Maui.Controls;
using DravaRen.Data;
using DravaRen.Helpers;
using Newtonsoft.Json;
using Plugin.Maui.Audio;
using Syncfusion.Maui.TreeView;
using X.Web.MetaExtractor;

namespace RensaTix.ViewModel
{
    public partial class SelviMexToCSelectorViewModel : ObservableObject
    {
        #region Properties

        /// <summary>
        /// Root document item given to the constructor; each rebuild of the tree reads it again,
        /// and nothing here reassigns it.
        /// </summary>
        DataItem _data;

        #endregion Properties

        #region Constructor

        public SelviMexToCSelectorViewModel(DataItem data)
        {
            _data = data;
            // InitPage creates ToCList, so until it runs the property is null and a rebuild or
            // selection lookup would fail.
            InitPage();
        }

        #endregion Constructor

        #region Command

        public ICommand NavigateCommand { get; set; }
        public ICommand MDXContentItemCommand { get; set; }

        void InitPage()
        {
#pragma warning disable CS8622
            // The parameter string chooses the action, and any unrecognised string does nothing;
            // the can-execute delegate always returns true.
            NavigateCommand = new Command<string>(
                async (param) =>
                {
                    switch (param)
                    {
                        case "Opened":
                            // The rebuild is posted to the main thread because it clears and fills
                            // ToCList, which the tree view is bound to. Any exception during the
                            // rebuild is written to the trace output, and a failed load leaves a
                            // partial or empty tree.
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                try
                                {
                                    await UpdateToCList();
                                }
                                catch (Exception ex)
                                {
                                    Trace.WriteLine("UpdateToCList failed: " + ex);
                                }
                            });
                            break;
                        case "Apply":
                            // "Apply" is sent to the view as a "Save" command parameter, not as
                            // "Apply".
                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                            break;
                        case "ExitPage":
                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                            break;
                        default:
                            break;
                    }
                }, (arg) => true);
#pragma warning restore CS8622

            ToCList = new ObservableCollection<TableofContentItem>();
        }

        /// <summary>
        /// RelayCommand generates TocSelectionChangedCommand from this method. Only the first added
        /// item counts; if none was added or it is not a TableofContentItem, SelectedToCGuid
        /// becomes null.
        /// </summary>
        [RelayCommand]
        async Task TocSelectionChanged(ItemSelectionChangedEventArgs e)
        {
            var tocitem = e.AddedItems.FirstOrDefault() as TableofContentItem;
            SelectedToCGuid = tocitem?.Guid;
        }

        #endregion Command

        #region methods

        public string SelectedToCGuid { get; set; }

        public DataItem GetSelectedDataItem()
        {
            // Returns null when nothing matches the stored Guid, including before any selection.
            return GetSelectedToCItem(ToCList, SelectedToCGuid)?.Data;
        }
        /// <summary>
        /// Depth-first pre-order search where the first match wins, so duplicate Guids resolve to
        /// the earliest entry. For Home &gt; [Header A, Collection B &gt; [Header C]], looking for
        /// C's Guid visits Home, A, B, then C. string.Equals treats two nulls as equal, so a null
        /// guid matches an entry whose Guid is null. Every entry built here has a non-null
        /// SubToCList, which the recursion needs.
        /// </summary>
        TableofContentItem GetSelectedToCItem(ObservableCollection<TableofContentItem> toclist, string guid)
        {
            foreach (var tocitem in toclist)
            {
                if (string.Equals(guid, tocitem.Guid))
                {
                    return tocitem;
                }
                else
                {
                    var rtitem = GetSelectedToCItem(tocitem.SubToCList, guid);
                    if (rtitem != null)
                    {
                        return rtitem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Appends one entry to toclist for each child whose Name is BlockSection (header blocks
        /// only), CollectionSection or InnerDocSection; children with any other name are skipped
        /// along with their descendants.
        /// </summary>
        async Task UpdateToCListNext(DataItem data, ObservableCollection<TableofContentItem> toclist)
        {
            string mode = data.Properties.Get("Document.EditingMode") as string;
            var selvimexitems = SelviMexHelper.GetSelviMexItemListV2(data);

            foreach (DataItem selvimexitem in selvimexitems)
            {
                string itemName = selvimexitem.Name;

                switch (itemName)
                {
                    case "BlockSection":
                        var blockkind = selvimexitem.Properties.Get("Block.BlockKind") as string;
                        var cover_image = selvimexitem.Properties.Get("Block.CoverImage");
                        var caption_text = selvimexitem.Properties.Get("Block.CaptionText");
                        var text = selvimexitem.Properties.Get("Block.Text") as string;
                        string? descriptiontext = selvimexitem.Properties.Get("Abstract.Text") as string;

                        Trace.WriteLine($"{itemName}={blockkind}, {text}");
                        // Only header blocks become entries; blocks of any other kind add nothing
                        // to the tree.
                        if (("HeaderText") == blockkind)
                        {
                            TableofContentItem headeritem = new TableofContentItem("Header")
                            {
                                ItemName = text ?? "",
                                ItemDescription = descriptiontext ?? "",
                                SubToCList = new ObservableCollection<TableofContentItem>(),
                                Guid = selvimexitem.Guid,
                                Data = selvimexitem
                            };
                            toclist.Add(headeritem);
                        }
                        break;

                    case "CollectionSection":
                        string? innermode = selvimexitem.Properties.Get("Document.EditingMode") as string;
                        string? collectiontext = selvimexitem.Properties.Get("Collection.Text") as string;
                        string? collectiondescriptiontext = selvimexitem.Properties.Get("Abstract.Text") as string;

                        // The label is a fixed prefix plus the collection text; when the text is
                        // null, concatenation yields the prefix alone.
                        TableofContentItem collectionitem = new TableofContentItem("Collection")
                        {
                            ItemName = "문서제목: " + collectiontext,
                            ItemDescription = collectiondescriptiontext ?? "",
                            SubToCList = new ObservableCollection<TableofContentItem>(),
                            Guid = selvimexitem.Guid,
                            Data = selvimexitem
                        };

                        toclist.Add(collectionitem);
                        // Recursing into the new entry's own SubToCList makes nested collections
                        // appear nested, with depth following the document's nesting.
                        await UpdateToCListNext(selvimexitem, collectionitem.SubToCList);
                        break;

                    case "InnerDocSection":
                        string? innermode2 = selvimexitem.Properties.Get("Document.EditingMode") as string;
                        string? innerdoctext = selvimexitem.Properties.Get("InnerDocument.Text") as string;
                        string? innerdocdescriptiontext = selvimexitem.Properties.Get("Abstract.Text") as string;

                        TableofContentItem innerdocitem = new TableofContentItem("InnerDoc")
                        {
                            ItemName = "문서제목: " + innerdoctext,
                            ItemDescription = innerdocdescriptiontext ?? "",
                            SubToCList = new ObservableCollection<TableofContentItem>(),
                            Guid = selvimexitem.Guid,
                            Data = selvimexitem
                        };

                        toclist.Add(innerdocitem);
                        // Same nesting as for collections, so an inner document's sections appear
                        // beneath its entry.
                        await UpdateToCListNext(selvimexitem, innerdocitem.SubToCList);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Set only when the root is a TitleSection; otherwise it keeps its previous value.
        /// </summary>
        public string Title { get; set; }
        async Task UpdateToCList()
        {
            var data = _data;
            // Clearing first means repeated "Opened" calls rebuild the tree instead of appending
            // duplicates.
            ToCList.Clear();
            // Only a TitleSection root gets a "Home" entry, and that entry becomes the parent of
            // everything added afterwards.
            if ("TitleSection" == data.Name)
            {
                Title = data.Properties.Get("Title.Text") as string;
                var titlecoverimage = data.Properties.Get("Title.CoverImage") as string;
                var titletext = data.Properties.Get("Title.Text") as string;
                var titledescriptiontext = data.Properties.Get("Abstract.Text") as string;

                Trace.WriteLine("coverimage=" + titlecoverimage + ", titletext=" + titletext);
                // Either text or a cover image counts as a non-empty title. With text null and
                // image "x.png" the entry is kept but its name is an empty string.
                if (!string.IsNullOrEmpty(titletext) || !string.IsNullOrEmpty(titlecoverimage))
                {
                    TableofContentItem titleitem = new TableofContentItem("Home")
                    {
                        ItemName = titletext ?? "",
                        ItemDescription = titledescriptiontext ?? "",
                        SubToCList = new ObservableCollection<TableofContentItem>(),
                        Guid = data.Guid,
                        Data = _data
                    };

                    ToCList.Add(titleitem);
                }
                else //if empty title
                {
                    // When both title text and cover image are empty, a fixed placeholder label is
                    // used as the name.
                    TableofContentItem titleitem = new TableofContentItem("Home")
                    {
                        ItemName = "빈문서",
                        ItemDescription = titledescriptiontext ?? "",
                        SubToCList = new ObservableCollection<TableofContentItem>(),
                        Guid = data.Guid,
                        Data = _data
                    };

                    ToCList.Add(titleitem);
                }
            }
            // When the root is not a TitleSection, ToCList is empty and the entries are added
            // directly to ToCList.
            await UpdateToCListNext(data, ToCList?.FirstOrDefault()?.SubToCList ?? ToCList);
            // Yielding and waiting 100 ms lets the collection change notifications be handled
            // before ExpandAll is sent to the view.
            await Task.Yield();
            await Task.Delay(100);
            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExpandAll" }), this.GetHashCode().ToString());
        }

        /// <summary>
        /// Top level of the bound tree; after a rebuild it holds either one Home entry or the
        /// root's sections directly.
        /// </summary>
        public ObservableCollection<TableofContentItem> ToCList { get; set; }

        #endregion Methods

        #region class TableofContent
        public partial class TableofContentItem : ObservableObject
        {
            /// <summary>
            /// The kind only chooses the icon file; an unmatched kind leaves ImageIcon null.
            /// </summary>
            public TableofContentItem(string kind)
            {
                switch (kind)
                {
                    case "Home":
                        ImageIcon = ImageSource.FromFile("collection_64.png");
                        break;
                    case "Link":
                        ImageIcon = ImageSource.FromFile("link_48.png");
                        break;
                    case "Collection":
                    case "InnerDoc":
                        ImageIcon = ImageSource.FromFile("collection_s_64.png");
                        break;
                    case "Header":
                        ImageIcon = ImageSource.FromFile("header_48.png");
                        break;
                    default:
                        break;
                }
            }
            /// <summary>
            /// Copied from the DataItem's Guid and used as the key that links tree selection back
            /// to the entry.
            /// </summary>
            public string Guid { get; set; }
            public ObservableCollection<TableofContentItem> SubToCList { get; set; }
            public string ItemName { get; set; }
            public string ItemDescription { get; set; }
            public ImageSource ImageIcon { get; set; }

            /// <summary>
            /// Source item for the entry, returned by GetSelectedDataItem; for the Home entry it is
            /// the root document itself.
            /// </summary>
            public DataItem Data { get; set; }
        }
        #endregion class TableofContent
    }
}
