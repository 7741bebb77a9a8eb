/*
 * Turns a timestamp into display strings, loads a data item's source text into HtmlText before
 * passing the item on to LoadCommonData, and switches video playback in the social feed list.
 * OnTimestampChanged posts every string update to the main thread, so the bound texts change after
 * the handler returns. VideoIndex counts only items in video play mode, so its argument is a
 * position among videos, not among all feed items.
 */
using RensaTix.Services;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DravaRen.Helpers;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Application = Microsoft.Maui.Controls.Application;

namespace RensaTix.Views.SelviMex
{

    public partial class SelviMexContentViewItemViewModel : ObservableObject, IDisposable
    {
        private static readonly Regex UrlRegex = new(
           @"(https?://[^\s]+)",
           RegexOptions.Compiled | RegexOptions.IgnoreCase);

        partial void OnTimestampChanged(DateTimeOffset? value)
        {
            var time = value;
            // The setters run later on the main thread, not inside this handler, so bindings see
            // the changes on the UI thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Null shows a fixed all-zero placeholder. Otherwise EasyFormat gets the DateTime
                // without its offset, tagged as UTC, and the abbreviated day name follows the
                // current culture.
                TimeStamp = time == null ? "0000-00-00 00:00:00" : DateTimeFormat.EasyFormat(time.Value.DateTime, DateTimeKind.Utc) + " " + time?.ToString("ddd");
                // A null time makes each split part an empty string; "yy" gives a two-digit year
                // and "MM.dd" gives month and day joined by a dot.
                YearText = time?.ToString("yy") ?? "";
                DateText = time?.ToString("MM.dd") ?? "";
                DayOfWeekText = time?.ToString("ddd") ?? "";
                TimeText = time?.ToString("HH:mm") ?? "";
            });
        }
        /// <summary>
        /// Static, so one value is shared by all instances.
        /// </summary>
        static int count = 0;

        public async Task LoadedData(DravaRen.Data.DataItem data, string editingmode, string blobcontainer, string option)
        {
            var kind = data.Properties.Get("Block.BlockKind");
            var image = data.Properties.Get("Block.CoverImage");
            // The as cast gives null when Block.Source is missing or is not a string.
            var text = data.Properties.Get("Block.Source") as string;

            HtmlText = DecodeUnicodeEscapeByCustom(text);
            switch (this.Locale)
            {
                case "en-US":
                    break;
                case "ko-KR":
                    break;
                case "ja-JP":
                    break;
                case "zh-CN":
                    break;
                case "zh-TW":
                    break;
                case "th-TH":
                    break;
                case "vi-VN":
                    break;
                case "in-ID":
                    break;
                case "it-IT":
                    break;
                case "es-ES":
                    break;
                case "fr-FR":
                    break;
                case "ru-RU":
                    break;
                case "de-DE":
                    break;
                case "default":
                    break;
            }

            LoadCommonData(data, editingmode, blobcontainer, option);
        }

        #region Carousel
        #endregion Carousel


        #region Feed

        [ObservableProperty]
        public ObservableCollection<RensaTix.ViewModel.PELTAVIASocialFeedDataItemViewModel>? _PELTAVIASocialFeedDataItemList;


        /// <summary>
        /// Example: for items video, image, video, video and index 1, the image is skipped, the
        /// first video stops, the second video (list position 2) plays and sets _lastVisibleIndex
        /// to 2, and the third stops. An index of -1 or a null list changes nothing.
        /// </summary>
        private void VideoIndex(int centervisibleitemindex)
        {
            if (centervisibleitemindex > -1 && PELTAVIASocialFeedDataItemList is not null)
            {
                var i = 0;
                foreach (var item in PELTAVIASocialFeedDataItemList)
                {
                    if (item.IsVideoPlayMode)
                    {
                        if (i == centervisibleitemindex)
                        {
                            // Repeated scroll events with the same centre item leave a video that
                            // is already playing untouched, and _lastVisibleIndex changes only
                            // when playback is switched on. It holds the video's position in the
                            // list, as SetVideoPlayState reads it.
                            if (!item.IsVideoPlay)
                            {
                                item.IsVideoPlay = true;
                                _lastVisibleIndex = PELTAVIASocialFeedDataItemList.IndexOf(item);
                            }
                        }
                        else
                        {
                            item.IsVideoPlay = false;
                        }
                        // Counts only video-mode items, which is why i can differ from the list
                        // position.
                        i++;
                    }
                }
            }
        }

        #endregion


        #region Slide

        /// <summary>
        /// The toolkit generates a LoadedCommand property for this method.
        /// </summary>
        [RelayCommand]
        async Task Loaded()
        {
            await LoadAsync();
        }
        #endregion

    }

}
