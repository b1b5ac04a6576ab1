/*
 * Response shape for in-progress transactions: a GeneralResultCode-based result, a MessageModel
 * and a list of TransactionInProgressModel items, all set by the caller.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Response
{
    public class GetTransactionsInProgressResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
        /// <summary>
        /// Paged List of transactions
        /// </summary>
        public List<TransactionInProgressModel> Transactions { get; set; }
    }
}
