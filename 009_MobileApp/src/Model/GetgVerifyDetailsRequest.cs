/*
 * Account, routing and check amount for a verification lookup; CheckAmount is a decimal and
 * defaults to 0.
 */
namespace MobileApp.Model
{
    public class GetgVerifyDetailsRequest
    {       
        public bool GVerifyEnabled { get; set; }

        public string AccountNumber { get; set; }

        public string RoutingNumber { get; set; }

        public decimal CheckAmount { get; set; }
    }
}
