using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Response
{
    /// <summary>
    /// One page of transactions; MoreAvailable tells whether to ask for a larger page.
    /// </summary>
    public class GetTransactionsResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Indicates more transactions are available for next call with increased pagesize.
        /// </summary>
        public bool MoreAvailable { get; set; }

        /// <summary>
        /// Paged List of transactions
        /// </summary>
        public List<TransactionBaseModel> Transactions { get; set; }

        /// <summary>
        /// Message to show the user about the list.
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
