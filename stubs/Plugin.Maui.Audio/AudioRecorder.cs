// Stand-in for Plugin.Maui.Audio's recorder (a microphone: plain stand-in). Nothing is heard here, so a
// recording holds silence (16-bit mono PCM WAV at 16 kHz) as long as the time it was recording.
namespace Plugin.Maui.Audio;

public partial interface IAudioManager
{
    IAudioRecorder CreateRecorder();
}

public partial class AudioManager
{
    public IAudioRecorder CreateRecorder() => new AudioRecorder();
}

public partial interface IAudioRecorder
{
    bool IsRecording { get; }
    Task StartAsync();
    Task<IAudioSource> StopAsync();
}

public partial interface IAudioSource
{
    Stream GetAudioStream();
}

public partial class AudioRecorder : IAudioRecorder
{
    const int SampleRate = 16000;
    DateTime started;

    public bool IsRecording { get; private set; }

    public Task StartAsync()
    {
        started = DateTime.UtcNow;
        IsRecording = true;
        return Task.CompletedTask;
    }

    public Task<IAudioSource> StopAsync()
    {
        IsRecording = false;
        int samples = (int)((DateTime.UtcNow - started).TotalSeconds * SampleRate);
        var data = new byte[samples * 2];
        var wav = new MemoryStream();
        using (var w = new BinaryWriter(wav, System.Text.Encoding.ASCII, leaveOpen: true))
        {
            w.Write("RIFF"u8.ToArray()); w.Write(36 + data.Length); w.Write("WAVE"u8.ToArray());
            w.Write("fmt "u8.ToArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(SampleRate); w.Write(SampleRate * 2); w.Write((short)2); w.Write((short)16);
            w.Write("data"u8.ToArray()); w.Write(data.Length); w.Write(data);
        }
        return Task.FromResult<IAudioSource>(new AudioSource(wav.ToArray()));
    }
}

public partial class AudioSource : IAudioSource
{
    readonly byte[] bytes;

    internal AudioSource(byte[] bytes) => this.bytes = bytes;

    public Stream GetAudioStream() => new MemoryStream(bytes, writable: false);
}
