/*
 * Starts a session by describing the device, the app and the platform, and by listing certificate
 * hashes as strings. ExtraInformation is the only member that validation leaves optional.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using QuaroNo.Mobile;
using QuaroNo.Mobile.Update;

namespace ZalriFen.Frontend.Shared.Modules.Session.Requests
{
    public class StartSessionRequest : RequestBase
    {
        public byte[] ExtraInformation { get; set; }

        [Required]
        public DeviceInfo DeviceInfo { get; set; }
        [Required]
        public AppInfo AppInfo { get; set; }
        [Required]
        public PlatformType PlatformType { get; set; }

        [Required]
        public List<string> CertificateHashes { get; set; }
    }
}
