/*
 * Requests statement info for several bank account numbers in one call.
 */
using System.Collections.Generic;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Requests
{
    public class GetBankAccountStatementInfoRequest : RequestBase
    {
        public List<string> BankAccountNumbers { get; set; }
    }
}
