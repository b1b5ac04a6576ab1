/*
 * Returns a SetKycConfigResultCode and a hashed id, the key a later status poll can use.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses
{
    public class SetKycConfigResponse : ResponseWithMessageBase<SetKycConfigResultCode>
    {
        public string HashedId { get; set; }
    }
}
