/*
 * Returns a courier quote outcome: success flag, error text and a ViewProductListing.
 */
namespace MobileApp.BLL
{
    public class GetCourierQuoteResult
    {
        public bool IsSuccessfull { get; set; }
        public string ErrorMessage { get; set; }
        public ViewProductListing Product { get; set; }
    }
}
