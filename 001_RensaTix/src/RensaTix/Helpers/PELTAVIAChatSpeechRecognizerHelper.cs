/*
 * Wraps a speech recognizer that turns one Korean utterance from the microphone into text and
 * reports it through a callback. The shared Instance is built lazily. Its constructor starts
 * InitVoiceRecoginition without awaiting it; that method asks for microphone permission and, if
 * granted, builds the recognizer and wires its events. PeformVoiceRecoginition stores the caller's
 * callback, stops any running recognition, waits briefly and starts a single recognition. The
 * handlers report results as (true, text) and stopped or canceled sessions as (false, null). They
 * clear isTranscribing, the flag both public methods read to decide whether to stop first.
 */
using Microsoft.CognitiveServices.Speech;
using Microsoft.CognitiveServices.Speech.Audio;



namespace RensaTix.Helpers
{
    public  class PELTAVIAChatSpeechRecognizerHelper
    {
        SpeechRecognizer recognizer;
        /// <summary>
        /// Set after a recognition is started. It is cleared by the Recognized, SessionStopped and
        /// Canceled handlers and by the stop paths.
        /// </summary>
        bool isTranscribing = false;
        /// <summary>
        /// Lazy defers building the instance, and with it the permission prompt, until Instance is
        /// first read, and builds it only once.
        /// </summary>
        private static readonly Lazy<PELTAVIAChatSpeechRecognizerHelper> instanceHolder = new(() => new PELTAVIAChatSpeechRecognizerHelper());

        public static PELTAVIAChatSpeechRecognizerHelper Instance => instanceHolder.Value;

        public PELTAVIAChatSpeechRecognizerHelper()
        {
            // Not awaited, so the constructor returns before permission is known or the recognizer
            // exists.
            InitVoiceRecoginition();
            }

        private  async   void  InitVoiceRecoginition()
        {
            try
            {
                // Without microphone permission no recognizer is created at all; a later
                // PeformVoiceRecoginition call then fails on the null recognizer and reports it.
                if (await CheckAndRequestMicrophonePermission() != PermissionStatus.Granted)
                    return;
                // Keeps a second recognizer from being built and the handlers from being attached
                // twice.
                if (recognizer == null)
                {

                   

                    var config = SpeechConfig.FromSubscription("YOUR_SPEECH_SUBSCRIPTION_KEY", "koreacentral");

                    // Azure에서 아무 말대답을 하지 않아도 무음을 특정 시간 동안 기록하도록 해보세요
 
                    // 시간은 밀리초 단위
                    config.SetProperty(Microsoft.CognitiveServices.Speech.PropertyId.SpeechServiceConnection_InitialSilenceTimeoutMs, "5000");
                    // After speech has started, 3800 ms of silence ends the utterance; the 5000 ms
                    // above limits silence before any speech.
                    config.SetProperty(Microsoft.CognitiveServices.Speech.PropertyId.SpeechServiceConnection_EndSilenceTimeoutMs, "3800");
                    config.SetProperty(Microsoft.CognitiveServices.Speech.PropertyId.Speech_SegmentationSilenceTimeoutMs, "1500");   


 
                    using AudioConfig audioConfig = AudioConfig.FromDefaultMicrophoneInput();

                    // Recognizes Korean ("ko-kr") from the default microphone input.
                    recognizer = new SpeechRecognizer(config, "ko-kr", audioConfig);

                    System.Diagnostics.Trace.WriteLine("recognizer.SpeechRecognitionLanguage=" + recognizer.SpeechRecognitionLanguage);
                    // Logs only whether a token is present, never the token itself.
                    System.Diagnostics.Trace.WriteLine("recognizer.AuthorizationToken set=" + !string.IsNullOrEmpty(recognizer.AuthorizationToken));
                    System.Diagnostics.Trace.WriteLine($"recognizer.OutputFormat={recognizer.OutputFormat}");


                    recognizer.Recognizing += (obj, args) =>
                    {
                        System.Diagnostics.Trace.WriteLine("Recognizing args.Result.Text =" + args.Result.Text);
                         
                         
                    };
                    // Hands the final text to the caller as (true, text), then stops recognition
                    // and clears the flag.
                    recognizer.Recognized += async (obj, args) =>
                    {
                        System.Diagnostics.Trace.WriteLine("Recognized digits = " + args.Result.Text);
                        // 결과를 가져온다.


                        _function?.Invoke(true,args.Result.Text);
                      
                        // The stop path inside runs only while isTranscribing is still true, which
                        // is why the flag is cleared after this call rather than before.
                        await   CancelPeformVoiceRecoginition();
                        isTranscribing = false;
                    };

                   
                    recognizer.SpeechStartDetected +=(sender, e) => {
                
                        System.Diagnostics.Trace.WriteLine("SpeechStartDetected...");
                    };
                    recognizer.SpeechEndDetected += (sender, e) => {
                       
                        System.Diagnostics.Trace.WriteLine("SpeechEndDetected...");
                    };

                    // A stopped session reports (false, null), so a caller can also receive this
                    // after a (true, text) result.
                    recognizer.SessionStopped += (sender, e) => {
                        isTranscribing = false;
                        
                        System.Diagnostics.Trace.WriteLine("SessionStopped...");

                        _function?.Invoke(false, null);
                    };

                   
                    // Cancellation details are logged, and the caller gets the same (false, null)
                    // as for a stopped session.
                    recognizer.Canceled += (sender, e) =>
                    {
                        System.Diagnostics.Trace.WriteLine($"Error trying to recognize text: Reason = {e.Reason}, ErrorCode = {e.ErrorCode}, ErrorDetails = {e.ErrorDetails}");
                        isTranscribing = false;

                        _function?.Invoke(false, null);
                    };
                }
            }
            catch (PermissionException pEx)
            {
                 
                // This only asks for permission again; initialization is not retried here, so the
                // recognizer stays null.
                await CheckAndRequestMicrophonePermission();
            }
            System.Diagnostics.Trace.WriteLine("InitVoiceRecoginition end");
        }



        public async Task CancelPeformVoiceRecoginition()
        {
            // Does nothing when no recognition is running, so a second call has no effect.
            if (isTranscribing)
            {

                try
                {
                    await recognizer.StopContinuousRecognitionAsync();

                    // The flag is cleared only if stopping succeeds; an exception is logged and
                    // leaves the flag set.
                    isTranscribing = false;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("ex.Message ="+ ex.Message);
                }
                    
                System.Diagnostics.Trace.WriteLine("StopContinuousRecognitionAsync...");
            }
            
        }
        /// <summary>
        /// Holds the last callback passed to PeformVoiceRecoginition. Each call replaces it, so
        /// events from an earlier run reach the newest caller.
        /// </summary>
        Action<bool, string> _function;
        public async Task PeformVoiceRecoginition(Action<bool, string> function)
        {
            try
            {

                // Stored first so that every failure path below can report through the new
                // callback.
                _function = function;
                if (isTranscribing)
                {
                    //재검색의 경우 현재 말하는걸 멈춘다
                    try
                    {
                        await recognizer.StopContinuousRecognitionAsync();
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("ex.Message =" + ex.Message);
                    }
                        
                    // Cleared even if stopping threw, unlike in CancelPeformVoiceRecoginition.
                    isTranscribing = false;
                    System.Diagnostics.Trace.WriteLine("StopContinuousRecognitionAsync...");


                }

               

                 await Task.Delay(200);


                try
                {
                    // The returned result is not read here; the text arrives through the
                    // Recognized handler.
                    await recognizer.RecognizeOnceAsync();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("ex.Message =" + ex.Message);
                    // No recognizer (no permission, or not set up yet): the caller hears the failure.
                    _function?.Invoke(false, null);
                }
                isTranscribing = true;
                   

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("PeformVoiceRecoginition = " + ex.Message);
            }
           
              

        }

        public async Task<PermissionStatus> CheckAndRequestMicrophonePermission()
        {
            // Checks first so that an already granted permission returns without prompting.
            var status = await Permissions.CheckStatusAsync<Permissions.Microphone>();
            if (status == PermissionStatus.Granted)
                return status;

            // On iOS once a permission has been denied it may not be requested again from the application
            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }

            Permissions.ShouldShowRationale<Permissions.Microphone>();

            // Shows the system prompt and returns the answer, which InitVoiceRecoginition compares
            // with Granted.
            status = await Permissions.RequestAsync<Permissions.Microphone>();

            return status;
        }
    }
}
