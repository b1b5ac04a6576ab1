using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;

namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses
{
    /// <summary>
    /// The transactions of the requested direct debit, and a message.
    /// </summary>
    public class GetTransactionsForDirectDebitResponse : ResponseBase<GeneralResultCode>
    {
        public List<TransactionBaseModel> Transactions { get; set; }

        public MessageModel Message { get; set; }
    }
}
