// Stands in for the Plugin.Maui.Audio package: the audio manager the app registers as a service; no sound is played without a platform.
namespace Plugin.Maui.Audio
{
    public interface IAudioManager
    {
    }

    public class AudioManager : IAudioManager
    {
    }
}
