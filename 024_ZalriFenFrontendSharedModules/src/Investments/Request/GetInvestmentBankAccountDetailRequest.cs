/*
 * Request for the detail of one investment bank account, by its number.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Request
{
    public class GetInvestmentBankAccountDetailRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
    }
}
