/*
 * Requests the instant payment limits; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment
{
    public class GetInstantPaymentLimitsRequest : RequestBase
    {
    }
}
