/*
 * Returns a historical statement as raw bytes with its file name, a flag telling the client to
 * refresh statement counters, and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Responses
{
    public class GetStatementsHistoryPdfResponse : ResponseBase<GeneralResultCode>
    {
        public byte[] StatementByteArray { get; set; }

        public string FileName { get; set; }

        public bool RefreshStatementCounters { get; set; }

        public MessageModel Message { get; set; }
    }
}
