/*
 * Status strings plus a list of DiscountDetails records; members stay null until assigned.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class DiscountDataResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<DiscountDetails> ResponseData { get; set; }
    }
}
