/*
 * Holds a parent user's id, user name, email, merchant name and merchant id as plain
 * auto-properties.
 */
using System.Web;

namespace MobileApp.Model
{
    public class ParentUserDetails
    {
        public string EmailId { get; set; }
        public int UserId { get; set; }
        public string MerchantBusinessName { get; set; }
        public string MerchantId { get; set; }        
        public string UserName { get; set; }
    }
}
