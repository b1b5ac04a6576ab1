using QuaroNo.Mobile.Update;
using DeviceInfo = QuaroNo.Mobile.Update.DeviceInfo;
using AppInfo = QuaroNo.Mobile.Update.AppInfo;

namespace DrameLix.Update;

/// <summary>
/// Supplies device and app version details; device info is cached, so call RefreshDeviceInfo when
/// it may have changed.
/// </summary>
public interface IUpdateManager
{
    /// <summary>
    /// Returns the current version information about the device, operating system and manufacturer.
    /// </summary>
    DeviceInfo GetDeviceInfo();

    /// <summary>
    /// Returns the current version information about the application.
    /// </summary>
    AppInfo GetAppInfo();
    
    /// <summary>
    /// Refreshes the cached device info.
    /// </summary>
    void RefreshDeviceInfo();
}
