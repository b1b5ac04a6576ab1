using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Request
{
    /// <summary>
    /// Requests one page of transactions for one account.
    /// </summary>
    public class GetTransactionsRequest : RequestBase
    {
        /// <summary>
        /// The account number of which we want to retrieve the transactions
        /// </summary>
        public string BankAccountNumber { get; set; }

        /// <summary>
        /// Required position of the page
        /// </summary>
        public int PagePosition { get; set; }

        /// <summary>
        /// Filters to be applied when pagination
        /// </summary>
        public TransactionsFilterModel PagerFilter { get; set; }
    }
}
