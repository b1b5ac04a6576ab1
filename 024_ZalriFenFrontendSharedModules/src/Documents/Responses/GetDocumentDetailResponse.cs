/*
 * Answers the detail request with a result code, the document with its attachments and request
 * details, and a message.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Responses
{
    public class GetDocumentDetailResponse : ResponseBase<GeneralResultCode>
    {
        public DocumentDetailInfoModel Document { get; set; }

        public MessageModel Message { get; set; }
    }
}
