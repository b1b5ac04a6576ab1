/*
 * Disables instant payment; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment
{
    public class DisableInstantPaymentRequest : RequestBase
    {

    }
}
