/*
 * Reports delivery of a statement by its id, with a flag for whether printing succeeded.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Requests
{
    public class ConfirmStatementDeliveredRequest : RequestBase
    {
        public string StatementId { get; set; }

        public bool PrintSuccessful { get; set; }
    }
}
