/*
 * Returns an account's statement history as BankAccountStatementHistoryModel entries, whose
 * HashedId values match the field sent in GetStatementsHistoryPdfRequest.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Statements.Models;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Responses
{
    public class GetStatementsHistoryResponse : ResponseBase<GeneralResultCode>
    {
        public List<BankAccountStatementHistoryModel> BankAccountStatementHistory { get; set; }

        public MessageModel Message { get; set; }
    }
}
