/*
 * Answer to a cancel request: a general result code and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Responses
{
    public class CancelDocumentResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
