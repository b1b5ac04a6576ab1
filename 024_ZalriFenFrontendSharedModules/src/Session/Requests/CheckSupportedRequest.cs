/*
 * Asks whether this device and app are supported; DeviceInfo and AppInfo are both marked Required
 * for validation.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using QuaroNo.Mobile.Update;

namespace ZalriFen.Frontend.Shared.Modules.Session.Requests
{
    public class CheckSupportedRequest : RequestBase
    {
        [Required]
        public DeviceInfo DeviceInfo { get; set; }
        [Required]
        public AppInfo AppInfo { get; set; }
    }
}
