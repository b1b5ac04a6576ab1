/*
 * Status strings plus a list of DeviceDetails records; with no defaults, any member may be null.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class DeviceDetailsReponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<DeviceDetails> ResponseData { get; set; }
    }
}
