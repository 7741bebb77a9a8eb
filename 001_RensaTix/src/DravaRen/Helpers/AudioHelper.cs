/*
 * Plays sounds and haptic feedback through one lazily created, process-wide instance.
 * PlaySystemAudio maps a kind name to an action: a haptic click, a cached click-button player, or
 * PlayAudio with a packaged sound file. PlayAudio runs on the thread pool and, under a one-slot
 * semaphore, replaces the previous player once it has stopped playing with a new one opened from
 * the app package.
 */
using Plugin.Maui.Audio;

namespace DravaRen.Helpers
{
    public class AudioHelper
    {
        private IAudioPlayer audioPlayer;
        private IAudioPlayer clickbuttonaudioPlayer;
        private IAudioPlayer TickSoundPlayer;
        /// <summary>
        /// An initial and maximum count of 1 makes this an awaitable mutex that lets only one
        /// PlayAudio task run at a time.
        /// </summary>
        private readonly SemaphoreSlim audioPlayerLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Lazy creates the instance thread-safely on the first read of Instance; the private
        /// constructor keeps it the only instance.
        /// </summary>
        private static readonly Lazy<AudioHelper> instanceHolder = new Lazy<AudioHelper>(() => new AudioHelper());
        public static AudioHelper Instance { get { return instanceHolder.Value; } }
        
        private AudioHelper() 
        {
           
        }

        public void PlayAudio(string file)
        {
            // Open audio file as stream

            Task.Run(async () =>
            {
                await audioPlayerLock.WaitAsync();
                try
                {
                    if (audioPlayer != null)
                    {
                        // A sound that is still playing wins: the new request is dropped and the
                        // current sound keeps running.
                        if (audioPlayer.IsPlaying == true) return;
                        audioPlayer.Volume = 1.0;
                        audioPlayer.Stop();
                        audioPlayer.Dispose();

                        GC.Collect();
                    }

                    var audioManager = AudioManager.Current;
                    var stream = await FileSystem.OpenAppPackageFileAsync(file);
                    audioPlayer = AudioManager.Current.CreatePlayer(stream);
                    audioPlayer.Volume = 1.0;

                    audioPlayer.Play();
                }
                catch (Exception ex)
                {
                    RensaTix.Helpers.LogHelper.CreateLogWithException("Error", GetType().Name, ex);
                }
                finally
                {
                    // Released in finally so an exception or the early return above cannot leave
                    // later calls waiting forever.
                    audioPlayerLock.Release();
                }

            });


        }

        public async void PlaySystemAudio(string kind)
        {
            try
            {
                switch (kind)
                {
                    case "Vibrate":
                        if (Microsoft.Maui.Devices.HapticFeedback.Default.IsSupported)
                        {
                            Microsoft.Maui.Devices.HapticFeedback.Default.Perform(Microsoft.Maui.Devices.HapticFeedbackType.Click);
                        }

                        break;
                    case "TickSound":
                        PlayAudio("tick.wav");
                        break;

                    case "Notification":
                        PlayAudio("notification.mp3");
                        break;

                    case "SysNotification":
                        PlayAudio("sysnotification.mp3");
                        break;

                    case "ClickButton":
                        // The first ClickButton request only creates and caches the player; later
                        // requests replay that same player, outside the semaphore.
                        if (clickbuttonaudioPlayer == null)
                        {
                            var audioManager = AudioManager.Current;
                            var stream = await FileSystem.OpenAppPackageFileAsync("clickbutton.mp3");
                            clickbuttonaudioPlayer = AudioManager.Current.CreatePlayer(stream);
                        }
                        else clickbuttonaudioPlayer.Play();
                        break;

                    case "MsgIncoming":
                        PlayAudio("msgincomin.mp3");
                        break; 
                }
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", GetType().Name, ex);
            }

        }

    }
}
