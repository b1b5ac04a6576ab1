/*
 * Empty request for fetching all offices; it adds no fields to RequestBase.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Contact.Requests
{
    public class GetAllOfficesRequest : RequestBase
    {
    }
}
