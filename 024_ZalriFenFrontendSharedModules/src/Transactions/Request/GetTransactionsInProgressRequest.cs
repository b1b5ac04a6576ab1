using System;
using System.Collections.Generic;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Request
{
    /// <summary>
    /// Send BankAccountNumbers; BankAccountNumber is only kept for older clients.
    /// </summary>
    public class GetTransactionsInProgressRequest : RequestBase
    {
        /// <summary>
        /// Replaced by BankAccountNumbers, which can hold several accounts.
        /// </summary>
        [Obsolete("Use BankAccountNumbers")]
        public string BankAccountNumber { get; set; }

        /// <summary>
        /// One or multiple bank account numbers of which we want to retrieve the transactions
        /// </summary>
        public List<string> BankAccountNumbers { get; set; }
    }
}
