//using RensaTix.Common;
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

//        [ObservableProperty]
//        public DateTimeOffset? _Timestamp;

//        partial void OnTimestampChanged(DateTimeOffset? value)
//        {
//            // The value is captured into a local so the queued main-thread update formats this
//            // call's timestamp. UI-bound text is set on the main thread because the change may
//            // come from another thread.
//            var time = value;
//            MainThread.BeginInvokeOnMainThread(() =>
//            {
//                // A null timestamp shows a fixed placeholder here and empty text in the split
//                // fields. The "ddd" and "yy" parts follow the current culture.
//                TimeStamp = time == null ? "0000-00-00 00:00:00" : time.Value.DateTime.EasyFormat(DateTimeKind.Utc) + " " + time?.ToString("ddd");
//                YearText = time?.ToString("yy") ?? "";
//                DateText = time?.ToString("MM.dd") ?? "";
//                DayOfWeekText = time?.ToString("ddd") ?? "";
//                TimeText = time?.ToString("HH:mm") ?? "";
//            });
//        }
//        [RelayCommand]
//        public void VideoMediaEnded()
//        {
//        }
//        [RelayCommand]
//        public void VideoMediaOpended()
//        {
//        }
//        [RelayCommand]
//        public void StateChanged(CommunityToolkit.Maui.Core.MediaStateChangedEventArgs e)
//        {
//        }
        static int count = 0;
//        [RelayCommand]
//        public async Task ImageListSwipe(string? direction)
//        {
//            // Yields so the caller's swipe handling returns before the position changes.
//            await Task.Yield();
//            switch (direction)
//            {
//                case "SwipeLeft":
//                    // Advances by one up to the last index. At the end, the current item is
//                    // reselected instead of moving.
//                    if (ImageListPosition < ImageListViewDetails?.Count - 1)
//                    {
//                        ImageListPosition = ImageListPosition + 1;
//                        SelectedSImageDetailsViewItem = ImageListViewDetails[ImageListPosition];
//                    }
//                    else
//                    {
//                        SelectedSImageDetailsViewItem = ImageListViewDetails[ImageListPosition];
//                        ImageListPosition = ImageListPosition;
//                    }
//                    break;
//
//                case "SwipeRight":
//                    // Steps back by one down to index zero. At zero, the current item is
//                    // reselected.
//                    if (ImageListPosition > 0)
//                    {
//                        ImageListPosition = ImageListPosition - 1;
//                        SelectedSImageDetailsViewItem = ImageListViewDetails[ImageListPosition];
//                    }
//                    else
//                    {
//                        SelectedSImageDetailsViewItem = ImageListViewDetails[ImageListPosition];
//                        ImageListPosition = ImageListPosition;
//                    }
//                    break;
//            }
//        }

        public async Task LoadedData(DravaRen.Data.DataItem data, string editingmode, string blobcontainer, string option)
        {
            var kind = data.Properties.Get("Block.BlockKind");
            var image = data.Properties.Get("Block.CoverImage");
            var text = data.Properties.Get("Block.Source") as string;

            // The HTML is decoded before the shared data load is awaited.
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
//        public static string DecodeUnicodeEscapeByCustom(string? input)
//        {
//            // Null and empty input both give an empty string, never null.
//            if (input.IsNullOrEmpty())
//                return string.Empty;
//
//
//            StringBuilder sb = new StringBuilder();
//            int i = 0;
//
//            while (i < input.Length)
//            {
//                // Needs six characters from i: the backslash, 'u' and four hex digits. Anything
//                // shorter, or with non-hex digits, falls through and is copied unchanged.
//                if (input[i] == '\\' && i + 5 < input.Length && input[i + 1] == 'u'
//                    && ushort.TryParse(input.Substring(i + 2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ushort unicodeValue))
//                {
//                    // Each escape becomes exactly one UTF-16 char. A surrogate pair written as two
//                    // escapes therefore comes out as one combined character in the string.
//                    char unicodeChar = (char)unicodeValue;
//                    sb.Append(unicodeChar);
//                    i += 6;
//                }
//                else
//                {
//                    sb.Append(input[i]);
//                    i++;
//                }
//            }
//
//            return sb.ToString();
//        }

//        public void Dispose()
//        {
//            IsDisposed = true;
//            Dispose(true);
//        }

        #region Carousel

//        [ObservableProperty]
//        ObservableCollection<SImageDetailsViewItem> _imageListViewDetails = new();

//        [ObservableProperty]
//        private SImageDetailsViewItem? _SelectedSImageDetailsViewItem;

        /// <summary>
        /// A position change also raises a change notification for the selected item, so bindings
        /// to either stay in step.
        /// </summary>
//        [ObservableProperty, NotifyPropertyChangedFor(nameof(SelectedSImageDetailsViewItem))]
//        private int _ImageListPosition;

        #endregion Carousel


        #region Feed

        [ObservableProperty]
        public ObservableCollection<RensaTix.ViewModel.PELTAVIASocialFeedDataItemViewModel>? _PELTAVIASocialFeedDataItemList;

//        [RelayCommand]
//        private async Task CarouselScrolled(Microsoft.Maui.Controls.ItemsViewScrolledEventArgs e)
//        {
//            var ctvi = e.CenterItemVisibleViewIndex;
//            VideoIndex(ctvi);
//        }
//        [RelayCommand]
//        private async Task Scrolled(Microsoft.Maui.Controls.ItemsViewScrolledEventArgs e)
//        {
//            var ctvi = e.CenterItemVisibleViewIndex;
//            VideoIndex(ctvi);
//        }

        private void VideoIndex(int centervisibleitemindex)
        {
            // A negative centre index means nothing is centred, so no play state changes.
            if (centervisibleitemindex > -1 && PELTAVIASocialFeedDataItemList is not null)
            {
                var i = 0;
                foreach (var item in PELTAVIASocialFeedDataItemList)
                {
                    // The index counts only items in video play mode, so the centre index is
                    // matched against that subset. Other items neither advance it nor change their
                    // play state.
                    if (item.IsVideoPlayMode)
                    {
                        if (i == centervisibleitemindex)
                        {
                            // Repeated scroll events with the same centre item leave a video that
                            // is already playing untouched, and _lastVisibleIndex changes only
                            // when playback is switched on.
                            if (!item.IsVideoPlay)
                            {
                                item.IsVideoPlay = true;
                                _lastVisibleIndex = i;
                            }
                        }
                        else
                        {
                            item.IsVideoPlay = false;
                        }
                        i++;
                    }
                }
            }
        }
//        [RelayCommand]
//        private async Task FeedSelectedIndexChanged(Syncfusion.Maui.Core.Rotator.SelectedIndexChangedEventArgs e)
//        {
//        }
//        [RelayCommand]
//        private void RotatorItemTapped(EventArgs e)
//        {
//        }

//        [RelayCommand]
//        public async Task MouseGesture(string? url)
//        {
//            if (url is null) return;
//
//            if (url.StartsWith("http://") && url.StartsWith("https://"))
//            {
//                if (UrlRegex.IsMatch("http://docs.microsoft.com/dotnet/maui/user-interface/handlers/customize?tabs=android#custom-handlers-in-net-maui"))
//                {
//                    PageNavigation.OpenWebPage(url);
//                }
//            }
//            else
//            {
//                PageNavigation.OpenWebPage(url);
//            }
//        }
        #endregion


        #region Slide

//        [RelayCommand]
//        public async Task GoPrevSlide() //페이지 넘어가기
//        {
//            try
//            {
//            }
//            catch (Exception ex)
//            {
//                "".Error("");
//            }
//        }

//        [RelayCommand]
//        public async Task GoNextSlide() //페이지 넘어가기
//        {
//            try
//            {
//                // Only the first window's page is checked. Any other page type ends the command
//                // quietly.
//                var contentview = Application.Current.Windows[0].Page as SelviMexContentView;
//                if (contentview == null) return;
//                var vm = contentview.BindingContext as SelviMexContentViewItemViewModel;
//            }
//            catch (Exception ex)
//            {
//                "".Error("");
//            }
//        }

//        [RelayCommand]
//        private async Task Unloaded()
//        {
//        }

        [RelayCommand]
        async Task Loaded()
        {
            await LoadAsync();
        }
        #endregion

    }

}
