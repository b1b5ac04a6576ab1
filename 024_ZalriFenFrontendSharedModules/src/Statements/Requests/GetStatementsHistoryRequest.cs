/*
 * Requests the statement history list for one bank account number.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Requests
{
    public class GetStatementsHistoryRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
    }
}
