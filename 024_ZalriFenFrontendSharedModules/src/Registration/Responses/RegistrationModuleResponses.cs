/*
 * Two registration responses. The first carries only a message; the second adds a URL string for a
 * biometrics FAQ.
 */
using ZalriFen.Frontend.Shared.Modules.Registration.Models;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Registration.Responses
{
    public class PostRegistrationCodesResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }

    public class StartRegistrationResponse : ResponseBase<GeneralResultCode>
    {
        public string UrlFaqBiometrics { get; set; }
        public MessageModel Message { get; set; }
    }
}
