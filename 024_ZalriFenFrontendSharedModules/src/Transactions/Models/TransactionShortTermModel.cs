/*
 * Short-term product transaction that extends TransactionBaseModel with the original amount and
 * currency, exchange rate text, the balance after the transaction, the credit party's account and
 * address, and cost details. The four cost fields are strings rather than decimals.
 */
namespace ZalriFen.Frontend.Shared.Modules.Transactions.Models
{
    public class TransactionShortTermModel : TransactionBaseModel
    {
        public decimal AmountOriginal { get; set; }

        public string CurrencyOriginal { get; set; }

        public string ExchangeRateInfo { get; set; }

        public decimal BalanceAfterTransaction { get; set; }

        public string CreditBankAccountNumber { get; set; }

        public string CreditName { get; set; }

        public string CreditAddress { get; set; }

        public string CreditPostalCode { get; set; }

        public string CreditCity { get; set; }

        public string CreditCountry { get; set; }

        public string CostsType { get; set; }

        public string CostsDomestic { get; set; }

        public string CostsForeign { get; set; }

        public string CostsTaxes { get; set; }
    }
}
