/*
 * Holds the nested data types and small helpers for the SelviMex content view model. A navigation
 * payload carries a kind, optional parent and selected items, and a guid. Table-of-contents nodes
 * pick an icon from their kind and own child nodes that are disposed with them. The shell-item
 * predicates compare routes against _currentSelviMexDataEntity or _shellsharedata as they are at
 * call time, so those fields must be set before the predicates run.
 */
using RensaTix.Views.SelviMex;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using HtmlAgilityPack;
using DravaRen.Data;
using VelleRio.CloudService.Azure.TableDataEntity;
using Syncfusion.Maui.Core.Carousel;
using System;
using System.Buffers;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace RensaTix.ViewModel
{
    public partial class SelviMexContentViewModel : ObservableObject, IDisposable
    {
        public partial class SelviMexNavigationData
        {
            public string Kind { get; set; }
            public DataItem? Parent { get; set; } = null;
            public DataItem? Selected { get; set; } = null;
            public string SelviMexGuid { get; set; } = null;
        }
        public class TableofContentItem : INotifyPropertyChanged, IDisposable
        {
            /// <summary>
            /// Drops the icon and disposes every child before dropping the list, so disposing a
            /// root tears down the whole subtree; a null child list is skipped.
            /// </summary>
            public void Dispose()
            {
                ImageIcon = null;
                if (SubToCList != null)
                {
                    foreach (var subitem in SubToCList)
                    {
                        subitem.Dispose();
                    }
                }
                SubToCList = null;
            }
            /// <summary>
            /// The kind picks a bundled icon. For example, "InnerDoc" shares "collection_s_64.png"
            /// with "Collection", and an unrecognised kind leaves ImageIcon null.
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
            public string Guid { get; set; }
            public ObservableCollection<TableofContentItem> SubToCList {  get; set; }
            public string ItemName { get; set; }
            public ImageSource ImageIcon { get; set; }
            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged([CallerMemberName] string? propertyName = "")
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Matches the shell item for the current book's chat, whose route is "IMPL_Chat." plus the
        /// entity's RowKey. It reads _currentSelviMexDataEntity on every call, so that field
        /// must be set before this is used as a predicate.
        /// </summary>
        bool IsBookChatShellItem(ShellItem s)
        {
            return s.Route == "IMPL_Chat." + _currentSelviMexDataEntity.RowKey;
        }
        /// <summary>
        /// Applies the same route test as IsBookChatShellItem.
        /// </summary>
        bool MatchesBookChatShellItem(ShellItem s)
        {
            return s.Route == "IMPL_Chat." + _currentSelviMexDataEntity.RowKey;
        }
        /// <summary>
        /// Matches the shell item whose route is "IMPL_" plus the shared data's Guid, reading
        /// _shellsharedata on each call.
        /// </summary>
        bool IsSharedPageShellItem(ShellItem s)
        {
            return s.Route == "IMPL_" + _shellsharedata.Guid;
        }

        partial void OnChapterIndexChanged(int value)
        {
            // Keeps ChapterIndexText in step with ChapterIndex, so an index of 3 becomes "3".
            ChapterIndexText = value.ToString() ?? "";
        }
    }
}
