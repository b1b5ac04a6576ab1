/*
 * Finish step for a debit renewal, carrying a Signature string and its AuthenticationMethod like
 * the other debit finish requests.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestRenewDebetCardSignFinishRequest : RequestBase
    {
        public string Signature { get; set; }
        public AuthenticationMethod AuthenticationMethod  { get; set; }
    }
}
