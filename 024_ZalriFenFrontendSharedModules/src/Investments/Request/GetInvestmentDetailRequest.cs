using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Request
{
    /// <summary>
    /// Identifies one investment by its hashed id together with its account number.
    /// </summary>
    public class GetInvestmentDetailRequest : RequestBase
    {
        /// <summary>
        /// The hashedId of the investment model, the '+' must be encoded
        /// </summary>
        public string InvestmentHashedId { get; set; }
        public string BankAccountNumber { get; set; }
    }
}
