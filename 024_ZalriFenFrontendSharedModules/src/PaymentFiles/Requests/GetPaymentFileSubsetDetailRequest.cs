/*
 * Request that names one payment file, and one subset within it, by two hashed identifier strings.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests
{
    public class GetPaymentFileSubsetDetailRequest : RequestBase
    {
        public string HashedIdPaymentFile { get; set; }
        public string HashedIdPaymentFileSubset { get; set; }
    }
}
