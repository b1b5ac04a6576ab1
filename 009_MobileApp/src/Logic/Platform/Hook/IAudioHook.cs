// Port of the MAUI generation's PlatformsHooks/IAudioHook.cs for the Xamarin.Forms generation (Logic.Platform.Hook).
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using System;

namespace MobileApp.Logic.Platform.Hook
{
    /// <summary>
    /// Platform audio player; implementations are expected to raise AudioItemFinished when playback
    /// ends.
    /// </summary>
    public interface IAudioHook
    {
        /// <summary>
        /// This event is fired when an audio has finished
        /// </summary>
        event EventHandler AudioItemFinished;

        /// <summary>
        /// Plays the given audio filename. The search of the audio file name is as follows:
        /// <br />1) Lookup the given file name in internal storage.
        /// <br />2) Use an online url starting with http:// or https://.
        /// <br />Examples: '/android_asset/filenames/test.mp3' or 'http://remote/test.wav'
        /// </summary>
        /// <param name="filename">The filename in which to play.</param>
        /// <param name="extension">[Optional - if mime Content-Type not available], then used to help identify the file content.</param>
        /// <param name="loop">If true, then loop playback (default is false)</param>
        Task<AudioItem> PlayAsync(string filename, string extension = null, bool loop = false);

        /// <summary>
        /// Loads a media file, returning the loaded item or null.
        /// </summary>
        Task<AudioItem> SetMediaAsync(string filename);

        /// <summary>
        /// Moves playback to a position.
        /// </summary>
        Task GoToAsync(double position);

        /// <summary>
        /// Plays the audio.
        /// </summary>
        void Play();

        /// <summary>
        /// Stops playing audio.
        /// </summary>
        void Stop();

        /// <summary>
        /// Pauses playing the background audio.
        /// </summary>
        void Pause();

        /// <summary>
        /// Sets the volume.
        /// </summary>
        /// <value>The volume.</value>
        double Volume { get; set; }

        /// <summary>
        /// Current playback position.
        /// </summary>
        double CurrentTime { get; }

        /// <summary>
        /// True while audio is playing.
        /// </summary>
        bool IsPlaying { get; }

        /// <summary>
        /// Return the current Audio file loaded
        /// </summary>
        AudioItem CurrentItem { get; }
    }
}
