/*
 * Empty request for the document history; it sends only RequestBase fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Requests
{
    public class GetDocumentsHistoryRequest : RequestBase
    {
    }
}
