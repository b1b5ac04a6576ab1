/*
 * Response returning a consent's integer id and ConsentType; that id is what GetAisInfoRequest and
 * GetPisInfoRequest take.
 */
using ZalriFen.Frontend.Shared.Modules.XS2A.Enums;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Responses
{
    public class GetConsentInfoResponse : ResponseBase<GeneralResultCode>
    {
        public int ConsentId { get; set; }
        public ConsentType ConsentType { get; set; }
        public MessageModel Message { get; set; }
    }
}
