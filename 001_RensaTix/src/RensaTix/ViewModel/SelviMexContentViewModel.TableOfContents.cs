/*
 * Builds the table-of-contents tree from the saved content and numbers its chapter sections.
 * UpdateToCList makes the top "Home" entry from a title section, then hands the rest to
 * UpdateToCListNext, passing that entry's child list as the place to nest the remaining sections.
 */
using Azure.Core;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using FFImageLoading;
using MetadataExtractor.Formats.Exif.Makernotes;
using DravaRen.Data;
using Microsoft.Maui.Platform;
using Newtonsoft.Json;
using SkiaSharp;
using Syncfusion.Maui.Toolkit.BottomSheet;
using System.Collections.ObjectModel;
using System.Diagnostics;
using static RensaTix.ViewModel.SelviMexContentViewModel;

namespace RensaTix.ViewModel
{
    public partial class SelviMexContentViewModel: ObservableObject, IDisposable
    {
        /// <summary>
        /// Rebuilds ToCList from SavedSelviMexContent: at most one "Home" entry from the title
        /// section, then section entries nested under it. ToCList is cleared first, so repeated
        /// calls never duplicate entries.
        /// </summary>
        private async Task UpdateToCList()
        {
            DataItem? b2 = SavedSelviMexContent;
            ToCList.Clear();

            // Only a title section creates the Home entry. For any other root, ToCList stays
            // empty.
            if (b2.Name == "TitleSection")
            {
                TitleText = b2.Properties.Get("Title.Text") as string;
                string strbg = b2.Properties.Get("Title.CoverImage") as string;
                string strbt = b2.Properties.Get("Title.Text") as string;

                Trace.WriteLine("coverimage=" + strbg + ", titletext=" + strbt);

                // Either value is enough. With a cover image but no title text, the entry still
                // appears, and its ItemName falls back to "".
                if (!string.IsNullOrEmpty(strbt) || !string.IsNullOrEmpty(strbg))
                {
                    var ttitem = new TableofContentItem("Home")
                    {
                        ItemName = strbt ?? "",
                        SubToCList = new ObservableCollection<TableofContentItem>(),
                        Guid = b2.Guid
                    };

                    ToCList.Add(ttitem);
                }
                else
                {
                    // When both the title text and the cover image are empty, the entry gets a
                    // fixed placeholder name, so a Home entry always exists for a title section.
                    var ttitem2 = new TableofContentItem("Home")
                    {
                        ItemName = "빈문서",
                        SubToCList = new ObservableCollection<TableofContentItem>(),
                        Guid = b2.Guid
                    };

                    ToCList.Add(ttitem2);
                }
            }

            // With no Home entry, FirstOrDefault yields null, so null is passed as the parent
            // list.
            await UpdateToCListNext(GetViewSection(b2), ToCList.FirstOrDefault()?.SubToCList);
        }

        public ObservableCollection<TableofContentItem> ToCList { get; set; }

        /// <summary>
        /// Numbers only BookChapterSection items, in list order, starting at 1. For example, the
        /// items [Title, Chapter, Text, Chapter] get chapter indices 1 and 2.
        /// </summary>
        private void UpdateChatperIndex()
        {
            int addcnt = 1;
            foreach (var item in SelviMexContentItems)
            {
                if (item.Name == "BookChapterSection")
                {
                    item.ChapterIndex = addcnt;
                    addcnt++;
                }
            }
        }
    }
}
