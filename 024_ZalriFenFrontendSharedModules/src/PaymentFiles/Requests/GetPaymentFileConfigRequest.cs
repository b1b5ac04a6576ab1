/*
 * Request with no fields of its own, so only what RequestBase carries is sent.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests
{
    public class GetPaymentFileConfigRequest : RequestBase
    {
    }
}
