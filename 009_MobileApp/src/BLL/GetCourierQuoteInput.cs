/*
 * Names the user and sale for which a courier quote is requested.
 */
namespace MobileApp.BLL
{
    public class GetCourierQuoteInput
    {
        public long UserId { get; set; }
        public long SaleId { get; set; }
    }
}
