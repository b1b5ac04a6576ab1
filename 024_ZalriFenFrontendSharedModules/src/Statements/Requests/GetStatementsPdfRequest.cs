/*
 * Requests the current statement PDF for one bank account number.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Requests
{
    public class GetStatementsPdfRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
    }
}
