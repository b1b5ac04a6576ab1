namespace MobileApp.Logic.Platform.Hook
{
    /// <summary>
    /// Hook to retrieve the orientation of the device
    /// </summary>
    public interface IDeviceOrientationHook
    {
        /// <summary>
        /// May return Undefined (0) when no orientation is known, so callers must handle that case.
        /// </summary>
        DeviceOrientations GetOrientation();
    }
}
