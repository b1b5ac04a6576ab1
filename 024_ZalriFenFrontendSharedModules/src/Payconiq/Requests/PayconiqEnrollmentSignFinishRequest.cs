/*
 * Finishing step of enrollment signing: it sends back the signature, the authentication method
 * used and a state string.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Payconiq.Requests
{
    public class PayconiqEnrollmentSignFinishRequest : RequestBase
    {
        public string Signature { get; set; }
        public AuthenticationMethod AuthenticationMethod { get; set; }
        public string State { get; set; }
    }
}
