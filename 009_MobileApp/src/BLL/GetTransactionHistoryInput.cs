/*
 * Identifies the user whose transaction history is requested.
 */
namespace MobileApp.BLL
{
    public class GetTransactionHistoryInput
    {
        public long UserId { get; set; }
    }
}
