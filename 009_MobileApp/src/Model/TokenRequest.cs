/*
 * Sends a token to check, along with the merchant, the user name and a sub-user flag.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TokenRequest
    {
        public string Token { get; set; }
        public bool IsSubUser { get; set; }
        public string MerchantId { get; set; }
        public string UserName { get; set; }
    }
}
