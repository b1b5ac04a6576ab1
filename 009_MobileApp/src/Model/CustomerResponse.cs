/*
 * Status strings plus a list of Customer records; every member stays null until assigned.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class CustomerResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<Customer> ResponseData { get; set; }
    }
}
