/*
 * Names, by HashedId, the document to cancel.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Requests
{
    public class CancelDocumentRequest : RequestBase
    {
        public string HashedId { get; set; }
    }
}
