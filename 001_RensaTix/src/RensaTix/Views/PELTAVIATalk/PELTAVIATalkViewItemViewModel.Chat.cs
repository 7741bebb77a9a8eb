using Plugin.Maui.Audio;

namespace RensaTix.Views.PELTAVIATalk
{
    /// <summary>
    /// What the chat view model asks of a bubble: its message name, a refresh of its bound text,
    /// its downloaded file, and playing an audio message.
    /// </summary>
    public partial class PELTAVIATalkViewItemViewModel
    {
        IAudioPlayer? _audioPlayer;

        /// <summary>The bubble's place in the shown list, as text (the chat page numbers the bubbles after scrolling).</summary>
        public string? Source { get; set; }

        /// <summary>The message's id (its DataItem Guid).</summary>
        public string? PELTAVIATalkGuid => Guid;

        /// <summary>
        /// Makes sure the bubble's contents are shown before the page scrolls to it.
        /// </summary>
        public Task ExpandAKContentsViewItemsIfRequired(bool expand)
        {
            if (expand && !MakeVisible)
            {
                MakeVisible = true;
            }
            return Task.CompletedTask;
        }

        /// <summary>The message DataItem's Name ("TalkData", "TalkDataTimestamp", "TalkDataExitGroupEvent" ...).</summary>
        public string? DataName => Data?.Name;

        /// <summary>
        /// Refreshes the bubble's bindings after its message changed: "UpdateTime" refreshes only
        /// the time text, any other kind every bound value.
        /// </summary>
        public void UpdateContent(string? kind, object? data = null)
        {
            if (kind == "UpdateTime")
            {
                OnPropertyChanged(nameof(EventTimeStamp));
                return;
            }
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// The local path of the message's first file, fetched first if it is not in the local
        /// chat folder yet; empty when the message has no file or the fetch failed.
        /// </summary>
        public async Task<string> GetDownloadableFile()
        {
            foreach (var item in FileItems())
            {
                var blob = Blob(item)!;
                var local = LocalPath(blob);
                if (!File.Exists(local))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(local)!);
                    await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.DownloadFileFromContainerAsync(local, blob,
                        VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.RensatixDataContainer, null);
                }
                return File.Exists(local) ? local : string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Plays the message's audio file, or stops it when it is playing.
        /// </summary>
        public async void PlayAndStopAduio()
        {
            try
            {
                if (_audioPlayer != null && _audioPlayer.IsPlaying)
                {
                    _audioPlayer.Stop();
                    return;
                }
                var file = await GetDownloadableFile();
                if (string.IsNullOrEmpty(file))
                {
                    return;
                }
                _audioPlayer?.Dispose();
                _audioPlayer = AudioManager.Current.CreatePlayer(File.OpenRead(file));
                _audioPlayer.Play();
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", GetType().Name + " PlayAndStopAduio", ex);
            }
        }
    }
}
