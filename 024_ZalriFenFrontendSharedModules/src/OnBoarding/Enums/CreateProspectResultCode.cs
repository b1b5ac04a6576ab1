/*
 * Lists prospect creation outcomes; the enum names CreateProspectMessage through
 * DescribesCopiedToAttributes.
 */
using QuaroNo.Copier;
using QuaroNo.Copier.Attributes;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums
{
    [DescribesCopiedToAttributes("CreateProspectMessage")]
    public enum CreateProspectResultCode
    {
        Success,
        ErrorValidation,
        /// <summary>
        /// The two tagged values differ only in their target member and in CopyOption, Default here
        /// and Exception below.
        /// </summary>
        [CopyTo("CreateProspectMessage.ErrorCreateProspectCode", true, CopyOption.Default)] ErrorCreateProspect,
        [CopyTo("CreateProspectMessage.UnknownErrorCode", true, CopyOption.Exception)] ErrorUnknown
    }
}
