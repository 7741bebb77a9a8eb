/*
 * The recorder and player live in fields across commands. StartRecording makes a new recorder,
 * restarts the stopwatch and starts a 200 ms dispatcher timer. Each tick adds a bar, updates the
 * elapsed time and asks the popup to scroll. StopRecording stops the timer, keeps the result in
 * RecordedAudio and enables playback, and PlayOrStop makes a fresh player on that recording each
 * time. "Apply", "GoBackward" and "Closed" all end an active recording first; messages go under
 * this instance's hash code.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Plugin.Maui.Audio;

namespace RensaTix.ViewModel;

/// <summary>
/// The voice recorder of PELTAVIATalkVoiceContentEditorPopup: "RecordOrStop" starts or ends a
/// recording (a bar is added to AudioDataList for every 200 ms recorded and the popup scrolls to
/// it), "PlayStop" plays the recording back, "Apply" closes the popup with the recording kept in
/// RecordedAudio, "GoBackward" closes it without.
/// </summary>
public partial class PELTAVIATalkVoiceContentEditorPopupViewModel : ObservableObject
{
    /// <summary>One bar of the recording's strip; Length is its height.</summary>
    public class AudioBar
    {
        public double Length { get; set; }
    }

    readonly IAudioManager _audioManager;
    IAudioRecorder _recorder;
    IAudioPlayer _player;
    IDispatcherTimer _timer;
    readonly Stopwatch _recordWatch = new Stopwatch();

    [ObservableProperty]
    private string _recordStopIcon = "record_r_100.png";

    [ObservableProperty]
    private string _playStopIcon = "play_b_100.png";

    [ObservableProperty]
    private bool _canPlay;

    [ObservableProperty]
    private string _progressTime = "00:00";

    public ObservableCollection<AudioBar> AudioDataList { get; } = new ObservableCollection<AudioBar>();

    /// <summary>The last finished recording (null before one is made).</summary>
    public IAudioSource RecordedAudio { get; private set; }

    public ICommand NavigateCommand { get; set; }

    /// <summary>
    /// Uses the shared AudioManager.Current.
    /// </summary>
    public PELTAVIATalkVoiceContentEditorPopupViewModel() : this(AudioManager.Current)
    {
    }

    public PELTAVIATalkVoiceContentEditorPopupViewModel(IAudioManager audioManager)
    {
        _audioManager = audioManager;

        NavigateCommand = new Command<string>(async (param) =>
        {
            switch (param)
            {
                case "RecordOrStop":
                    // One command toggles: it stops an active recording, or else starts a new one
                    // that replaces the previous recording once stopped.
                    if (_recorder?.IsRecording == true)
                        await StopRecording();
                    else
                        await StartRecording();
                    break;
                case "PlayStop":
                    PlayOrStop();
                    break;
                case "Apply":
                    if (_recorder?.IsRecording == true)
                        await StopRecording();
                    // With no recording, "Apply" sends nothing, so the popup stays open.
                    if (RecordedAudio != null)
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                    break;
                case "GoBackward":
                    if (_recorder?.IsRecording == true)
                        await StopRecording();
                    // Cleared so that whoever reads RecordedAudio after the popup closes finds no
                    // recording.
                    RecordedAudio = null;
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                    break;
                case "Closed":
                    if (_recorder?.IsRecording == true)
                        await StopRecording();
                    // Closing also stops playback.
                    _player?.Stop();
                    break;
            }
            Trace.WriteLine($"NavigateCommand = {param}");
        });
    }

    async Task StartRecording()
    {
        // Playback stops and the old strip is cleared before a new recording; CanPlay stays false
        // until it ends.
        _player?.Stop();
        AudioDataList.Clear();
        CanPlay = false;
        _recorder = _audioManager.CreateRecorder();
        await _recorder.StartAsync();
        _recordWatch.Restart();
        RecordStopIcon = "stop_r_100.png";

        // The timer is created once and reused; with no current Application there is no timer, so
        // no bars or time updates.
        _timer ??= Application.Current?.Dispatcher.CreateTimer();
        if (_timer != null)
        {
            _timer.Interval = TimeSpan.FromMilliseconds(200);
            // Removing before adding keeps exactly one handler across repeated recordings.
            _timer.Tick -= OnRecordTick;
            _timer.Tick += OnRecordTick;
            _timer.Start();
        }
    }

    void OnRecordTick(object sender, EventArgs e)
    {
        // Every bar has the same height; 3 s of recording gives about 15 bars.
        AudioDataList.Add(new AudioBar { Length = 24 });
        // Shown as minutes and seconds; 75 s elapsed gives "01:15".
        ProgressTime = _recordWatch.Elapsed.ToString(@"mm\:ss");
        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ScrollTo" }), this.GetHashCode().ToString());
    }

    async Task StopRecording()
    {
        _timer?.Stop();
        _recordWatch.Stop();
        RecordedAudio = await _recorder.StopAsync();
        ProgressTime = _recordWatch.Elapsed.ToString(@"mm\:ss");
        RecordStopIcon = "record_r_100.png";
        // Playback is allowed only when StopAsync returned a source.
        CanPlay = RecordedAudio != null;
    }

    void PlayOrStop()
    {
        // A second "PlayStop" during playback stops it and resets the icon.
        if (_player?.IsPlaying == true)
        {
            _player.Stop();
            PlayStopIcon = "play_b_100.png";
            return;
        }
        if (RecordedAudio == null)
            return;

        // The previous player is disposed before a new one is made on the recording's stream.
        _player?.Dispose();
        _player = _audioManager.CreatePlayer(RecordedAudio.GetAudioStream());
        // Resets the icon when playback ends on its own.
        _player.PlaybackEnded += (s, e) => PlayStopIcon = "play_b_100.png";
        PlayStopIcon = "stop_b_100.png";
        _player.Play();
    }
}
