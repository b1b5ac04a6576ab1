/*
 * Returns the current statement as a StatementPdfInfoModel holding the PDF bytes, plus the file
 * name to use and a message.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Statements.Models;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Responses
{
    public class GetStatementsPdfResponse : ResponseBase<GeneralResultCode>
    {
        public StatementPdfInfoModel Statement { get; set; }

        public string PdfFileName { get; set; }

        public MessageModel Message { get; set; }
    }
}
