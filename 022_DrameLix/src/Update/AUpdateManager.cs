/*
 * Abstract base for update managers: subclasses supply device and app info and device refresh, and
 * the protected fields give them somewhere to keep current values.
 */
using QuaroNo.Mobile.Update;
using DeviceInfo = QuaroNo.Mobile.Update.DeviceInfo;
using AppInfo = QuaroNo.Mobile.Update.AppInfo;

namespace DrameLix.Update;

public abstract class AUpdateManager : IUpdateManager
{
    protected DeviceInfo CurrentDeviceInfo;
    protected AppInfo CurrentAppInfo;

    public abstract DeviceInfo GetDeviceInfo();
    public abstract AppInfo GetAppInfo();
    public abstract void RefreshDeviceInfo();
}
