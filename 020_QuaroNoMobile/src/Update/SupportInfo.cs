/*
 * Gives support status for a device and app version: whether each is supported, deprecated or
 * unsupported, and when deprecated support ends. It also gives the latest app version and the
 * minimum device version supported.
 */
using System;

using QuaroNo.Attributes;
using QuaroNo.Models;
using QuaroNo.Update;

namespace QuaroNo.Mobile.Update
{
  public enum VersionSupportStatus
  {
    Supported,
    Deprecated,
    Unsupported
  }

  public class SupportInfo : ModelBase
  {
    [Order(1)]
    public VersionSupportStatus DeviceStatus { get; set; }
    [Order(2)]
    public VersionSupportStatus AppStatus { get; set; }
    [Order(3)]
    public DateTime DeviceDeprecatedSupportEndDate { get; set; }
    [Order(4)]
    public DateTime AppDeprecatedSupportEndDate { get; set; }
    [Order(5)]
    public VersionNumber LatestAppVersion { get; set; }
    [Order(6)]
    public VersionNumber MinimumDeviceSupported { get; set; }
  }
}
