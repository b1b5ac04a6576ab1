/*
 * Plain model with a decimal amount, an account number and a statement, carried by both QR
 * generation requests.
 */
namespace ZalriFen.Frontend.Shared.Modules.Qr.Models
{
    public class QrEpcGenerationModel
    {
        public decimal Amount { get; set; }
        public string BankAccountNumber { get; set; }
        public string Statement { get; set; }
    }
}
