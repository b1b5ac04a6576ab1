/*
 * Response returning balance data for several investment bank accounts as
 * InvestmentBankAccountInfoModel items, plus a message and the base result code.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Response
{
    public class GetInvestmentBankAccountBalanceResponse : ResponseBase<GeneralResultCode>
    {
        public List<InvestmentBankAccountInfoModel> InvestmentBankAccounts { get; set; }
        public MessageModel Message { get; set; }
    }
}
