// Stand-in for the Plugin.Maui.Audio package (a sound device: plain stand-in; players keep their state, and Play lasts no time since nothing is heard).
namespace Plugin.Maui.Audio;

public partial interface IAudioManager
{
    IAudioPlayer CreatePlayer(Stream audioStream);
}

public partial interface IAudioPlayer : IDisposable
{
    double Volume { get; set; }
    bool IsPlaying { get; }
    void Play();
    void Stop();
    event EventHandler PlaybackEnded;
}

public partial class AudioManager : IAudioManager
{
    static readonly Lazy<AudioManager> current = new(() => new AudioManager());

    public static IAudioManager Current => current.Value;

    public IAudioPlayer CreatePlayer(Stream audioStream)
    {
        ArgumentNullException.ThrowIfNull(audioStream);
        return new AudioPlayer(audioStream);
    }
}

public partial class AudioPlayer : IAudioPlayer
{
    readonly Stream stream;
    double volume = 0.5;

    internal AudioPlayer(Stream stream) => this.stream = stream;

    public event EventHandler PlaybackEnded;

    public double Volume { get => volume; set => volume = Math.Clamp(value, 0, 1); }

    public bool IsPlaying { get; private set; }

    public void Play()
    {
        ObjectDisposedException.ThrowIf(Disposed, this);
        IsPlaying = true;
        // No sound device: playback ends at once.
        IsPlaying = false;
        PlaybackEnded?.Invoke(this, EventArgs.Empty);
    }

    public void Stop() => IsPlaying = false;

    bool Disposed { get; set; }

    public void Dispose()
    {
        IsPlaying = false;
        Disposed = true;
        stream.Dispose();
    }
}
