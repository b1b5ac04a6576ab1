/*
 * Holds a user's bank routing and account numbers with the merchant id.
 */
namespace MobileApp.DAL
{
    public class AchMerchantDetail
    {       
        public int UserId { get; set; }
        public string AccountNumber { get; set; }
        public string RoutingNumber { get; set; }
        public string Merchantid { get; set; }
    }
}
