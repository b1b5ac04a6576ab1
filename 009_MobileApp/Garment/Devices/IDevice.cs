using Devices.Media;

namespace Devices
{
    /// <summary>
    /// The phone the app runs on: storage that survives restarts, the camera and gallery, the platform's type number
    /// and the app's version.
    /// </summary>
    public interface IDevice
    {
        ISharedStorage SharedStorage { get; }

        IMediaPicker MediaManager { get; }

        int GetTypeNumber();

        string GetVersion();
    }

    /// <summary>
    /// Values kept by key across restarts of the app; a key never set, or set to null, reads as the default given.
    /// </summary>
    public interface ISharedStorage
    {
        T Get<T>(string key, T defaultValue = default(T));

        void Set<T>(T value, string key);
    }
}
