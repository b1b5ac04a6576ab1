/*
 * Pairs CustomerId with a second integer customer id; neither can be null.
 */
namespace MobileApp.DAL
{
    public partial class GetCustomerReference_Result
    {
        public int CustomerId { get; set; }
        public int QuickBooksCustomerId { get; set; }
    }
}
