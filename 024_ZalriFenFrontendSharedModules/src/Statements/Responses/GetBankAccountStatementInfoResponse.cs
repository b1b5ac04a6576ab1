/*
 * Returns a list of statement info models that answers the account numbers sent in
 * GetBankAccountStatementInfoRequest, plus a message and a GeneralResultCode.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Statements.Models;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Responses
{
    public class GetBankAccountStatementInfoResponse : ResponseBase<GeneralResultCode>
    {
        public List<BankAccountStatementInfoModel> BankAccountStatementsInfo { get; set; }

        public MessageModel Message { get; set; }
    }
}
