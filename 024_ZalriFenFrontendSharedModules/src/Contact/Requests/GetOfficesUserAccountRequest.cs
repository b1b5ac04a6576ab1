/*
 * Empty request for the offices of the user account; it sends only RequestBase fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Contact.Requests
{
    public class GetOfficesUserAccountRequest : RequestBase
    {
    }
}
