/*
 * Lists KYC config status outcomes, with DescribesCopiedToAttributes naming
 * GetKycConfigStatusMessage; every value carries CopyTo.
 */
using QuaroNo.Copier;
using QuaroNo.Copier.Attributes;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums
{
    [DescribesCopiedToAttributes("GetKycConfigStatusMessage")]
    public enum GetKycConfigStatusResultCode
    {
        [CopyTo("GetKycConfigStatusMessage.SetKycConfigSuccessCode", true, CopyOption.Exception)] SetKycConfigSuccess,
        [CopyTo("GetKycConfigStatusMessage.SetKycConfigInProgressCode", true, CopyOption.Exception)] SetKycConfigInProgress,
        [CopyTo("GetKycConfigStatusMessage.SetKycConfigErrorCode", true, CopyOption.Exception)] SetKycConfigError,
        /// <summary>
        /// ErrorUnknown differs from the other three values: it passes false and gives no
        /// CopyOption.
        /// </summary>
        [CopyTo("GetKycConfigStatusMessage.ErrorUnknownCode", false)] ErrorUnknown
    }
}
