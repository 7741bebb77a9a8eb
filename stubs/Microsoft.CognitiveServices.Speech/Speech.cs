// Stand-in for the Microsoft.CognitiveServices.Speech package (speech service, microphone and speaker: plain stand-in; with no service reachable, every recognition and synthesis ends Canceled with an error).
using Microsoft.CognitiveServices.Speech.Audio;

namespace Microsoft.CognitiveServices.Speech
{
    public enum PropertyId
    {
        SpeechServiceConnection_InitialSilenceTimeoutMs,
        SpeechServiceConnection_EndSilenceTimeoutMs,
        Speech_SegmentationSilenceTimeoutMs
    }

    public enum OutputFormat
    {
        Simple,
        Detailed
    }

    public enum ResultReason
    {
        NoMatch,
        Canceled,
        RecognizingSpeech,
        RecognizedSpeech,
        SynthesizingAudio,
        SynthesizingAudioCompleted
    }

    public enum CancellationReason
    {
        Error = 1,
        EndOfStream = 2,
        CancelledByUser = 3
    }

    public enum CancellationErrorCode
    {
        NoError,
        ConnectionFailure = 4,
        ServiceUnavailable = 8
    }

    public partial class SpeechConfig
    {
        readonly Dictionary<PropertyId, string> properties = new();

        SpeechConfig(string subscriptionKey, string region)
        {
            SubscriptionKey = subscriptionKey;
            Region = region;
        }

        public string SubscriptionKey { get; }
        public string Region { get; }
        public string SpeechRecognitionLanguage { get; set; } = "en-US";
        public string SpeechSynthesisVoiceName { get; set; }
        public OutputFormat OutputFormat { get; set; } = OutputFormat.Simple;

        public static SpeechConfig FromSubscription(string subscriptionKey, string region) => new(subscriptionKey, region);

        public void SetProperty(PropertyId id, string value) => properties[id] = value;

        public string GetProperty(PropertyId id) => properties.TryGetValue(id, out var value) ? value : string.Empty;
    }

    public partial class RecognitionResult
    {
        internal RecognitionResult(ResultReason reason, string text)
        {
            Reason = reason;
            Text = text;
        }

        public ResultReason Reason { get; }
        public string Text { get; }
    }

    public partial class SpeechRecognitionResult : RecognitionResult
    {
        internal SpeechRecognitionResult(ResultReason reason, string text) : base(reason, text) { }
    }

    public partial class SessionEventArgs : EventArgs
    {
        public string SessionId { get; init; } = Guid.NewGuid().ToString("N");
    }

    public partial class RecognitionEventArgs : SessionEventArgs
    {
        public ulong Offset { get; init; }
    }

    public partial class SpeechRecognitionEventArgs : RecognitionEventArgs
    {
        public SpeechRecognitionResult Result { get; init; }
    }

    public partial class SpeechRecognitionCanceledEventArgs : SpeechRecognitionEventArgs
    {
        public CancellationReason Reason { get; init; }
        public CancellationErrorCode ErrorCode { get; init; }
        public string ErrorDetails { get; init; }
    }

    public partial class SpeechRecognizer : IDisposable
    {
        const string NoService = "No speech service is reachable from this machine.";
        readonly SpeechConfig config;

        public SpeechRecognizer(SpeechConfig speechConfig, string language, AudioConfig audioConfig)
        {
            config = speechConfig ?? throw new ArgumentNullException(nameof(speechConfig));
            SpeechRecognitionLanguage = language;
        }

        public event EventHandler<SpeechRecognitionEventArgs> Recognizing;
        public event EventHandler<SpeechRecognitionEventArgs> Recognized;
        public event EventHandler<RecognitionEventArgs> SpeechStartDetected;
        public event EventHandler<RecognitionEventArgs> SpeechEndDetected;
        public event EventHandler<SessionEventArgs> SessionStarted;
        public event EventHandler<SessionEventArgs> SessionStopped;
        public event EventHandler<SpeechRecognitionCanceledEventArgs> Canceled;

        public string SpeechRecognitionLanguage { get; }
        public string AuthorizationToken { get; set; }
        public OutputFormat OutputFormat => config.OutputFormat;

        public Task<SpeechRecognitionResult> RecognizeOnceAsync()
        {
            var result = new SpeechRecognitionResult(ResultReason.Canceled, string.Empty);
            SessionStarted?.Invoke(this, new SessionEventArgs());
            // Nothing reaches a speech service, and the AudioConfig is ignored. Every call raises
            // SessionStarted, then Canceled, then SessionStopped before returning, and the result
            // is always Canceled with empty text. The SDK would recognize the captured audio.
            Canceled?.Invoke(this, new SpeechRecognitionCanceledEventArgs { Result = result, Reason = CancellationReason.Error, ErrorCode = CancellationErrorCode.ConnectionFailure, ErrorDetails = NoService });
            SessionStopped?.Invoke(this, new SessionEventArgs());
            return Task.FromResult(result);
        }

        /// <summary>
        /// This runs one canceled pass instead of listening until StopContinuousRecognitionAsync,
        /// so Recognizing, Recognized and the speech start and end events are never raised here.
        /// </summary>
        public Task StartContinuousRecognitionAsync() => RecognizeOnceAsync();

        public Task StopContinuousRecognitionAsync() => Task.CompletedTask;

        public void Dispose()
        {
        }
    }

    public partial class SpeechSynthesisResult : IDisposable
    {
        internal SpeechSynthesisResult(ResultReason reason, string errorDetails)
        {
            Reason = reason;
            ErrorDetails = errorDetails;
        }

        public ResultReason Reason { get; }
        internal string ErrorDetails { get; }
        public byte[] AudioData { get; } = Array.Empty<byte>();

        public void Dispose()
        {
        }
    }

    public partial class SpeechSynthesisCancellationDetails
    {
        SpeechSynthesisCancellationDetails(SpeechSynthesisResult result)
        {
            // Reason and ErrorCode are fixed to Error and ConnectionFailure whatever the result
            // holds, while the SDK reads them from the result.
            Reason = CancellationReason.Error;
            ErrorCode = CancellationErrorCode.ConnectionFailure;
            ErrorDetails = result.ErrorDetails;
        }

        public CancellationReason Reason { get; }
        public CancellationErrorCode ErrorCode { get; }
        public string ErrorDetails { get; }

        public static SpeechSynthesisCancellationDetails FromResult(SpeechSynthesisResult result) => new(result ?? throw new ArgumentNullException(nameof(result)));
    }

    public partial class SpeechSynthesizer : IDisposable
    {
        public SpeechSynthesizer(SpeechConfig speechConfig, AudioConfig audioConfig = null)
        {
            ArgumentNullException.ThrowIfNull(speechConfig);
        }

        public Task<SpeechSynthesisResult> SpeakTextAsync(string text)
            => Task.FromResult(new SpeechSynthesisResult(ResultReason.Canceled, "No speech service is reachable from this machine."));

        public Task StopSpeakingAsync() => Task.CompletedTask;

        public void Dispose()
        {
        }
    }
}

namespace Microsoft.CognitiveServices.Speech.Audio
{
    public partial class AudioConfig : IDisposable
    {
        AudioConfig()
        {
        }

        public static AudioConfig FromDefaultMicrophoneInput() => new();

        public static AudioConfig FromDefaultSpeakerOutput() => new();

        public void Dispose()
        {
        }
    }
}
