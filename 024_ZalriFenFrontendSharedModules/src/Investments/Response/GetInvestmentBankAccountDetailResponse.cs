/*
 * Response for one investment bank account's detail: the account model, a third-party clause model
 * from the BankAccount module and a message, alongside the base result code.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Response
{
    public class GetInvestmentBankAccountDetailResponse : ResponseBase<GeneralResultCode>
    {
        public InvestmentBankAccountInfoModel InvestmentBankAccount { get; set; }
        public BankAccountThirdPartyClauseModel ThirdPartyClause { get; set; }
        public MessageModel Message { get; set; }
    }
}
