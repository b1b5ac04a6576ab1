/*
 * Changes one customer profile attribute, chosen by the ProfileAttribute enum, to the given string
 * value.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Customer
{
    public class UpdateCustomerInfoRequest : RequestBase
    {
        public string Value { get; set; }
        public ProfileAttribute Attribute { get; set; }
    }
}
