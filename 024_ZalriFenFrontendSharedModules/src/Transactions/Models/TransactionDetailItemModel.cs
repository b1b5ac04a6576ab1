/*
 * One label and value pair, both strings, for a transaction detail.
 */
namespace ZalriFen.Frontend.Shared.Modules.Transactions.Models
{
    public class TransactionDetailItemModel
    {
        public string Label { get; set; }
        public string Value { get; set; }
    }
}
