// Stand-in for CommunityToolkit.Maui's MediaElement and MediaSource (a media player device: plain stand-in that keeps its state and raises its events, playing nothing).
using System.ComponentModel;
using System.Globalization;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Views;

public partial class MediaElement : View, IDisposable
{
    public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(MediaSource), typeof(MediaElement), propertyChanged: (b, _, n) => ((MediaElement)b).OnSourceChanged((MediaSource)n));
    public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(MediaElement), Aspect.AspectFit);
    public static readonly BindableProperty ShouldShowPlaybackControlsProperty = BindableProperty.Create(nameof(ShouldShowPlaybackControls), typeof(bool), typeof(MediaElement), true);
    public static readonly BindableProperty ShouldMuteProperty = BindableProperty.Create(nameof(ShouldMute), typeof(bool), typeof(MediaElement), false);
    public static readonly BindableProperty ShouldAutoPlayProperty = BindableProperty.Create(nameof(ShouldAutoPlay), typeof(bool), typeof(MediaElement), false);
    public static readonly BindableProperty ShouldLoopPlaybackProperty = BindableProperty.Create(nameof(ShouldLoopPlayback), typeof(bool), typeof(MediaElement), false);
    public static readonly BindableProperty CurrentStateProperty = BindableProperty.Create(nameof(CurrentState), typeof(MediaElementState), typeof(MediaElement), MediaElementState.None, propertyChanged: (b, o, n) => ((MediaElement)b).StateChanged?.Invoke(b, new MediaStateChangedEventArgs((MediaElementState)o, (MediaElementState)n)));
    public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(MediaElement), TimeSpan.Zero, propertyChanged: (b, _, n) => ((MediaElement)b).PositionChanged?.Invoke(b, new MediaPositionChangedEventArgs((TimeSpan)n)));

    public event EventHandler<MediaStateChangedEventArgs> StateChanged;
    public event EventHandler<MediaPositionChangedEventArgs> PositionChanged;
    public event EventHandler MediaOpened;
    /// <summary>
    /// MediaEnded and MediaFailed are never raised in this stub, which plays nothing. The toolkit
    /// raises them when playback reaches the end or when the media fails to load.
    /// </summary>
    public event EventHandler MediaEnded;
    public event EventHandler<MediaFailedEventArgs> MediaFailed;

    [TypeConverter(typeof(MediaSourceConverter))]
    public MediaSource Source { get => (MediaSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
    public bool ShouldShowPlaybackControls { get => (bool)GetValue(ShouldShowPlaybackControlsProperty); set => SetValue(ShouldShowPlaybackControlsProperty, value); }
    public bool ShouldMute { get => (bool)GetValue(ShouldMuteProperty); set => SetValue(ShouldMuteProperty, value); }
    public bool ShouldAutoPlay { get => (bool)GetValue(ShouldAutoPlayProperty); set => SetValue(ShouldAutoPlayProperty, value); }
    public bool ShouldLoopPlayback { get => (bool)GetValue(ShouldLoopPlaybackProperty); set => SetValue(ShouldLoopPlaybackProperty, value); }
    public MediaElementState CurrentState { get => (MediaElementState)GetValue(CurrentStateProperty); private set => SetValue(CurrentStateProperty, value); }
    public TimeSpan Position { get => (TimeSpan)GetValue(PositionProperty); private set => SetValue(PositionProperty, value); }
    /// <summary>
    /// Duration, MediaWidth and MediaHeight stay zero here, and ShouldLoopPlayback has no effect.
    /// The toolkit fills these values from the opened media.
    /// </summary>
    public TimeSpan Duration { get; private set; }
    public int MediaWidth { get; private set; }
    public int MediaHeight { get; private set; }

    public void Play()
    {
        if (Source is null)
        {
            return;
        }
        CurrentState = MediaElementState.Playing;
    }

    public void Pause()
    {
        if (CurrentState == MediaElementState.Playing)
        {
            CurrentState = MediaElementState.Paused;
        }
    }

    public void Stop()
    {
        if (CurrentState is MediaElementState.Playing or MediaElementState.Paused)
        {
            Position = TimeSpan.Zero;
            CurrentState = MediaElementState.Stopped;
        }
    }

    public Task SeekTo(TimeSpan position, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        // Position is set at once and clamped only below zero, not to Duration. The toolkit seeks
        // the platform player instead.
        Position = position < TimeSpan.Zero ? TimeSpan.Zero : position;
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        CurrentState = MediaElementState.None;
        Position = TimeSpan.Zero;
    }

    void OnSourceChanged(MediaSource source)
    {
        Position = TimeSpan.Zero;
        if (source is null)
        {
            CurrentState = MediaElementState.None;
            return;
        }
        CurrentState = MediaElementState.Opening;
        // MediaOpened is raised at once without loading anything. The toolkit raises it only after
        // the platform has opened the media.
        MediaOpened?.Invoke(this, EventArgs.Empty);
        CurrentState = MediaElementState.Stopped;
        if (ShouldAutoPlay)
        {
            Play();
        }
    }
}

[TypeConverter(typeof(MediaSourceConverter))]
public abstract partial class MediaSource : Element
{
    public static MediaSource FromUri(Uri uri) => uri is null ? null : new UriMediaSource { Uri = uri };

    public static MediaSource FromUri(string uri) => string.IsNullOrWhiteSpace(uri) ? null : FromUri(new Uri(uri, UriKind.RelativeOrAbsolute));

    public static MediaSource FromFile(string path) => new FileMediaSource { Path = path };

    public static implicit operator MediaSource(string source)
        => Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);

    public static implicit operator MediaSource(Uri uri) => FromUri(uri);
}

public partial class UriMediaSource : MediaSource
{
    public Uri Uri { get; set; }
    public override string ToString() => Uri?.ToString() ?? string.Empty;
}

public partial class FileMediaSource : MediaSource
{
    public string Path { get; set; }
    public override string ToString() => Path ?? string.Empty;
}

public partial class MediaSourceConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || sourceType == typeof(Uri);

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => value switch
    {
        string s when string.IsNullOrWhiteSpace(s) => null,
        string s => (MediaSource)s,
        Uri u => MediaSource.FromUri(u),
        _ => base.ConvertFrom(context, culture, value),
    };
}
