/*
 * Identifies the user whose transactions are requested.
 */
namespace MobileApp.BLL
{
    public class GetTransactionsInput
    {
        public long UserId { get; set; }
    }
}
