/*
 * Request sending a list of TaxDetail entries with country name and code, an optional user id,
 * default-tax and sub-user flags, logged-in user name and parent user id.
 */
using System.Collections.Generic;
namespace MobileApp.Model
{
    public class TaxDetailRequest {
        public List<TaxDetail> TaxDetail { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
        public int? UserId { get; set; }
        public bool IsDefaultTax { get; set; }
        public bool IsSubUser { get; set; }
        public string LoggedInUserName { get; set; }
        public int ParentUserId { get; set; }
    }
}
