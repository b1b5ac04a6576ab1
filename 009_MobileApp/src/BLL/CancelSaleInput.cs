/*
 * Identifies which user asks to cancel which sale, by their numeric IDs.
 */
namespace MobileApp.BLL
{
    public class CancelSaleInput
    {
        public long UserId { get; set; }
        public long SaleId { get; set; }
    }
}
