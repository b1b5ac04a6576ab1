/*
 * Pension fund transaction that adds a share count and the shares after the transaction to
 * TransactionBaseModel.
 */
namespace ZalriFen.Frontend.Shared.Modules.Transactions.Models
{
    public class TransactionPensionFundModel : TransactionBaseModel
    {
        public decimal Shares { get; set; }

        public decimal SharesAfterTransaction { get; set; }
    }
}
