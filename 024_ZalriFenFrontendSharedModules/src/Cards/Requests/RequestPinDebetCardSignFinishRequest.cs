/*
 * Finish step carrying a Signature string and its AuthenticationMethod, the same shape as the
 * other debit finish requests.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestPinDebetCardSignFinishRequest : RequestBase
    {
        public string Signature { get; set; }
        public AuthenticationMethod AuthenticationMethod { get; set; }
    }
}
