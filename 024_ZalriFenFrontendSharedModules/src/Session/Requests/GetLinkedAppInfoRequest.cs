/*
 * Asks for linked app information for the device described by the required DeviceInfo.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using QuaroNo.Mobile.Update;

namespace ZalriFen.Frontend.Shared.Modules.Session.Requests
{
    public class GetLinkedAppInfoRequest : RequestBase
    {
        [Required]
        public DeviceInfo DeviceInfo { get; set; }
    }
}
