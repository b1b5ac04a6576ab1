/*
 * Carries user and sale IDs with a status string for a return request, plus a success flag and
 * error message for its result.
 */
namespace MobileApp.BLL
{
    public class ReturnToSender
    {
        public long UserId { get; set; }
        public long SaleId { get; set; }
        public string Status { get; set; } 
        public bool IsSuccessfull { get; set; }
        public string ErrorMessage { get; set; }
    }
}
