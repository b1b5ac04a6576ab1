/*
 * Carries a sale request's user and sale IDs, status, chosen service and its price, with a success
 * flag and error message.
 */
namespace MobileApp.BLL
{
    public class SaleRequest
    {
        public long UserId { get; set; }
        public long SaleId { get; set; }
        public bool IsSuccessfull { get; set; }
        public string Status { get; set; }
        public string ErrorMessage { get; set; }
        public string Service { get; set; }
        public decimal ServicePrice { get; set; }
    }
}
