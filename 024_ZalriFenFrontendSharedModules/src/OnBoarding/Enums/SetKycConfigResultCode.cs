/*
 * Lists KYC config save outcomes. Success and ErrorValidation carry no CopyTo, ErrorSetKycConfig
 * passes true with CopyOption.Default, and ErrorUnknown passes false.
 */
using QuaroNo.Copier;
using QuaroNo.Copier.Attributes;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums
{
    [DescribesCopiedToAttributes("SetKycConfigMessage")]
    public enum SetKycConfigResultCode
    {
        Success,
        ErrorValidation,
        [CopyTo("SetKycConfigMessage.ErrorSetKycConfigCode", true, CopyOption.Default)] ErrorSetKycConfig,
        [CopyTo("SetKycConfigMessage.ErrorUnknownCode", false)] ErrorUnknown
    }
}
