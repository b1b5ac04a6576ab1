/*
 * Request that names one payment file by its hashed identifier string.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests
{
    public class GetPaymentFileDetailRequest : RequestBase
    {
        public string HashedIdPaymentFile { get; set; }
    }
}
