/*
 * Searches YouTube by keyword through YoutubeExplode, wraps each result in an item view model and
 * lets one be picked. Search gives every item the selector's ItemCommand, which keeps at most one
 * item selected by comparing video ids. NavigateCommand runs the search and sends "Save" with the
 * picked video, or "ExitPage", as a ViewActionMessage under a token made from the selector's hash
 * code, so the page must listen on that same string.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using YoutubeExplode;
using YoutubeExplode.Common;
using YoutubeExplode.Search;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// One video found by the YouTube search.
    /// </summary>
    public partial class YoutubeInfoViewItemViewModel : ObservableObject
    {
        public VideoSearchResult Video { get; }

        [ObservableProperty]
        private bool _isSelected;

        public string Title => Video.Title;
        public string Author => Video.Author?.ChannelTitle;
        public string Duration => Video.Duration?.ToString();
        public ImageSource ThumbnailImage { get; }

        public ICommand Command { get; set; }
        public CommandParamData CommandParam { get; set; }
        public CommandParamData LongPressCommandParam { get; set; }
        public CommandParamData MoreMneuCommandParam { get; set; }

        public YoutubeInfoViewItemViewModel(VideoSearchResult video)
        {
            Video = video;
            // Picks the thumbnail with the largest pixel area, so a 1280x720 one wins over
            // 320x180; with no thumbnails the image stays null.
            var thumbnail = video.Thumbnails?.OrderByDescending(t => t.Resolution.Area).FirstOrDefault();
            if (thumbnail != null)
                ThumbnailImage = ImageSource.FromUri(new Uri(thumbnail.Url));
            CommandParam = new CommandParamData() { Guid = video.Id.Value, CommandParam = "Select" };
            // Both parameters carry the video id, and ItemCommand compares only that id, so a tap
            // and a long press select the item alike.
            LongPressCommandParam = new CommandParamData() { Guid = video.Id.Value, CommandParam = "LongPressSelect" };
        }
    }

    /// <summary>
    /// The YouTube video picker of the story editor: searches by keyword, lets one video be picked
    /// and hands it to the page ("Save" with the video as data), or leaves ("ExitPage").
    /// </summary>
    public partial class YoutubeVideoSelectorViewModel : ObservableObject
    {
        const int MaxResults = 30;

        [ObservableProperty]
        private string _keyword = string.Empty;

        [ObservableProperty]
        private bool _isBusy;

        public ObservableCollection<YoutubeInfoViewItemViewModel> Items { get; } = new();

        public ICommand NavigateCommand { get; }

        public ICommand ItemCommand { get; }

        public YoutubeVideoSelectorViewModel()
        {
            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "DoSearchKeyword":
                        await Search();
                        break;
                    case "SelectDone":
                        {
                            // With nothing selected, no message is sent and the page stays open.
                            var selected = Items.FirstOrDefault(item => item.IsSelected);
                            if (selected != null)
                                SendViewAction("Save", selected.Video);
                        }
                        break;
                    case "ExitPage":
                        SendViewAction("ExitPage", null);
                        break;
                }
            });
            ItemCommand = new Command<CommandParamData>((param) =>
            {
                foreach (var item in Items)
                    item.IsSelected = item.CommandParam.Guid == param?.Guid;
            });
        }

        void SendViewAction(string action, object data)
        {
            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = action, Data = data }), this.GetHashCode().ToString());
        }

        async Task Search()
        {
            var keyword = Keyword?.Trim();
            // A blank or whitespace-only keyword, or a search still running, makes this call do
            // nothing.
            if (string.IsNullOrEmpty(keyword) || IsBusy)
                return;
            IsBusy = true;
            try
            {
                // The old results are cleared before the request, so a search that fails leaves
                // the list empty.
                Items.Clear();
                var youtube = new YoutubeClient();
                // Takes at most MaxResults videos from the paged search results, so a popular
                // keyword gives 30 items.
                var videos = await youtube.Search.GetVideosAsync(keyword).CollectAsync(MaxResults);
                foreach (var video in videos)
                    Items.Add(new YoutubeInfoViewItemViewModel(video) { Command = ItemCommand });
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "YoutubeVideoSelectorViewModel.Search", ex);
            }
            finally
            {
                // Resetting here, even after a failure, lets the next search run.
                IsBusy = false;
            }
        }
    }
}
