/*
 * Answers the history request with a general result code, the documents as plain list items and a
 * message.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Responses
{
    public class GetDocumentsHistoryResponse : ResponseBase<GeneralResultCode>
    {
        public List<DocumentInfoModel> Documents { get; set; }

        public MessageModel Message { get; set; }
    }
}
