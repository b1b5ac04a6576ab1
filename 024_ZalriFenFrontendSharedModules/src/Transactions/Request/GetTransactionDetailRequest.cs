using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Request
{
    /// <summary>
    /// Both fields must match a transaction in the list, since HashedId cannot be traced back to
    /// the original reference.
    /// </summary>
    public class GetTransactionDetailRequest : RequestBase
    {
        /// <summary>
        /// The account number of the transaction
        /// </summary>
        public string BankAccountNumber { get; set; }

        /// <summary>
        /// Hashed id returned in transaction JSON list of MakeTransactionRequest.
        /// </summary>
        public string TransactionHashedId { get; set; }
    }
}
