/*
 * Asks for one direct debit's transactions, naming the bank account and the direct debit by
 * HashedId.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Requests
{
    public class GetTransactionsForDirectDebitRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }

        public string HashedId { get; set; }
    }
}
