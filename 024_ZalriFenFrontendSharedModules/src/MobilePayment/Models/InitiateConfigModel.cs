/*
 * Limits for starting a payment, kept separately for card and account: minimum and maximum amount,
 * a statement maximum length and a regex string. Nothing here checks them.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Models
{
    public class InitiateConfigModel
    {
        public decimal CardMinAmount { get; set; }
        public decimal CardMaxAmount { get; set; }
        public int CardStatementMaxLength { get; set; }
        public string CardStatementRegex { get; set; }
        public decimal AccountMinAmount { get; set; }
        public decimal AccountMaxAmount { get; set; }
        public int AccountStatementMaxLength { get; set; }
        public string AccountStatementRegex { get; set; }
    }
}
