/*
 * Asks for one document's detail view by its HashedId.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Requests
{
    public class GetDocumentDetailRequest : RequestBase
    {
        public string HashedId { get; set; }
    }
}
