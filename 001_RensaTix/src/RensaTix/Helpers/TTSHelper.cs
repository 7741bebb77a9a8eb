/*
 * Speaks text aloud through the Azure Speech SDK using one synthesizer built in the constructor
 * from a subscription key, region and voice name. Instance creates the shared helper on first
 * access; StopSpeaking interrupts current speech, and SynthesisToSpeakerFromCSAsync plays the text
 * and then runs an optional callback whether synthesis completed or was canceled.
 */
using Microsoft.CognitiveServices.Speech;
using System.Diagnostics;

namespace RensaTix.Helpers
{
    public class TTSHelper
    {
        /// <summary>
        /// Lazy builds the helper once, on the first read of Instance, and is thread-safe by
        /// default.
        /// </summary>
        private static readonly Lazy<TTSHelper> instanceHolder = new(() => new TTSHelper());
        private SpeechSynthesizer _synthesizer;

        public static TTSHelper Instance => instanceHolder.Value;

        /// <summary>
        /// Being public, the constructor also allows separate instances, each with its own
        /// synthesizer.
        /// </summary>
        public TTSHelper()
        {
            var speechKey = "YOUR_SPEECH_KEY";
            var speechRegion = "koreacentral";
            var config = SpeechConfig.FromSubscription(speechKey, speechRegion);
            config.SpeechSynthesisVoiceName = "ko-KR-JiMinNeural";

            _synthesizer = new SpeechSynthesizer(config);
        }

        public async Task StopSpeaking()
        {
            if (_synthesizer != null)
            {
                await _synthesizer.StopSpeakingAsync();
            }
        }

        public async Task SynthesisToSpeakerFromCSAsync(string text, Action action = null)
        {
            if (_synthesizer != null)
            {
                using var result = await _synthesizer.SpeakTextAsync(text);

                // Results other than completed or canceled skip the callback entirely.
                if (result.Reason == ResultReason.SynthesizingAudioCompleted)
                {
                    Trace.WriteLine($"Speech synthesized to speaker for text [{text}]");

                    if (action != null)
                    {
                        action();
                    }

                }
                else if (result.Reason == ResultReason.Canceled)
                {
                    // Cancellation details are only logged, so the caller sees no exception and
                    // just gets the callback.
                    var cancellation = Microsoft.CognitiveServices.Speech.SpeechSynthesisCancellationDetails.FromResult(result);
                    Trace.WriteLine($"CANCELED: Reason={cancellation.Reason}");

                    if (action != null)
                    {
                        action();
                    }

                }
            }
        }
    }
}
