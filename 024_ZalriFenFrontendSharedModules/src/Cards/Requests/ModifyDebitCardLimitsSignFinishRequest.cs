/*
 * Finish step of a debit limit change, carrying a Signature string with its AuthenticationMethod;
 * the new-card, pin and renewal debit finish requests have the same shape.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class ModifyDebitCardLimitsSignFinishRequest : RequestBase
    {
        public string Signature { get; set; }
        public AuthenticationMethod AuthenticationMethod  { get; set; }
    }
}
