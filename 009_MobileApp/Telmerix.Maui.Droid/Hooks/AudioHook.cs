/*
 * Plays one sound at a time through a single MediaPlayer, which is released and replaced for each
 * new file. The stored volume is applied to every new player, and the end of playback raises
 * AudioItemFinished.
 */
using Android.Media;
using MobileApp.Common.ApiContainer;
using MobileApp.PlatformsHooks;

namespace MobileApp.Platforms.Android.Hooks;

/// <summary>
/// IAudioHook of the Android head: the sound file (or http address) in Android's media player, one at a time.
/// </summary>
public class AudioHook : IAudioHook
{
    private MediaPlayer player;
    private double volume = 1;

    public event EventHandler AudioItemFinished;

    public double Volume
    {
        get => volume;
        set
        {
            volume = value;
            player?.SetVolume((float)value, (float)value);
        }
    }

    /// <summary>
    /// Milliseconds to seconds; 0 before any file is set.
    /// </summary>
    public double CurrentTime => player == null ? 0 : player.CurrentPosition / 1000.0;

    public bool IsPlaying => player?.IsPlaying == true;

    public AudioItem CurrentItem { get; private set; }

    public async Task<AudioItem> PlayAsync(string filename, string extension = null, bool loop = false)
    {
        // The file already loaded and paused goes on from where it paused.
        if (CurrentItem?.Filename != filename || player.IsPlaying || player.CurrentPosition == 0)
        {
            // Reloads when the file differs, when it is playing (so it restarts from the start),
            // or when it sits at position 0.
            await SetMediaAsync(filename);
        }

        player.Looping = loop;
        Play();
        return CurrentItem;
    }

    public Task<AudioItem> SetMediaAsync(string filename)
    {
        player?.Release();
        player = new MediaPlayer();
        player.SetDataSource(filename);
        // Prepare loads the media synchronously, so the call blocks and the returned task is
        // already complete.
        player.Prepare();
        player.SetVolume((float)volume, (float)volume);
        player.Completion += (sender, e) => AudioItemFinished?.Invoke(this, EventArgs.Empty);
        CurrentItem = new AudioItem { Filename = filename, Duration = TimeSpan.FromMilliseconds(player.Duration) };
        return Task.FromResult(CurrentItem);
    }

    public Task GoToAsync(double position)
    {
        // Seconds to milliseconds: 12.5 seeks to 12500.
        player?.SeekTo((int)(position * 1000));
        return Task.CompletedTask;
    }

    public void Play() => player?.Start();

    public void Stop() => player?.Stop();

    public void Pause() => player?.Pause();
}
