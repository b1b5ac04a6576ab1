/*
 * Requests the PDF of one historical statement, picked by bank account number and HashedId.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Requests
{
    public class GetStatementsHistoryPdfRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }

        public string HashedId { get; set; }
    }
}
