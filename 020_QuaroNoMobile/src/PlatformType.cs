/*
 * Lists the platforms a device can report through DeviceInfo.Platform.
 */
namespace QuaroNo.Mobile
{
  public enum PlatformType
  {
    Android,
    Ios,
    UniversalWindows,
    Windows
  }
}
