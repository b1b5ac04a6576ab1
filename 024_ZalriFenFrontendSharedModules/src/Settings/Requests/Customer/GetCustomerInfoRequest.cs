/*
 * Requests the customer info; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Customer
{
    public class GetCustomerInfoRequest : RequestBase
    {
    }
}
