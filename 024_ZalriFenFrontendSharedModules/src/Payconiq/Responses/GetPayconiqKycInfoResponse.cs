/*
 * Two flags, KYC validity and whether enrollment is enabled, with a general result code and a
 * message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Payconiq.Responses
{
    public class GetPayconiqKycInfoResponse : ResponseBase<GeneralResultCode>
    {
        public bool IsKycValid { get; set; }
        public bool IsPayconiqEnrollmentEnabled { get; set; }
        public MessageModel Message { get; set; }
    }
}
