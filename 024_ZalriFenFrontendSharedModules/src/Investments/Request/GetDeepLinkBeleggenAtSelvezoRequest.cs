/*
 * Request carrying an investment number and a bank account number to obtain a deep link.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Request
{
    public class GetDeepLinkBeleggenAtSelvezoRequest : RequestBase
    {
        public string InvestmentNumber { get; set; }
        public string BankAccountNumber { get; set; }
    }
}
