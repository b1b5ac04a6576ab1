using System.Collections.Generic;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Request
{
    /// <summary>
    /// With <see cref="ForceRefresh"/>:
    ///		Flag to request an extra real-time update into the communicationqueue, so that the balance is refreshed if possible.
    /// </summary>
    public class GetInvestmentBankAccountBalanceRequest : RequestBase
    {
        /// <summary>
        /// Asks for a real-time update to be queued, so the balance is refreshed if possible.
        /// </summary>
        public bool ForceRefresh { get; set; }
        /// <summary>
        /// The accounts whose balances are wanted.
        /// </summary>
        public List<string> BankAccountNumbers { get; set; }
    }
}
