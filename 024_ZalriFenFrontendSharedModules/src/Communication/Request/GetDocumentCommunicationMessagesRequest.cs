/*
 * Adds no fields; the request type alone asks for the document messages.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Request
{
    public class GetDocumentCommunicationMessagesRequest : RequestBase
    {
    }
}
