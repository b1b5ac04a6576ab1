/*
 * Response wrapping a list of Tax entries with message, status code and status text.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class TaxDataResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<Tax> ResponseData { get; set; }
    }
}
