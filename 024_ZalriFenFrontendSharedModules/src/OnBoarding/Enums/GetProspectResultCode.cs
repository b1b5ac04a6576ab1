/*
 * Lists prospect status outcomes, with DescribesCopiedToAttributes naming GetProspectMessage. All
 * four values carry CopyTo with true and CopyOption.Exception, and each names its own Code member
 * of that message.
 */
using QuaroNo.Copier;
using QuaroNo.Copier.Attributes;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums
{
    [DescribesCopiedToAttributes("GetProspectMessage")]
    public enum GetProspectResultCode
    {
        /// <summary>
        /// Values run from ProspectCreationSuccess = 0 to ErrorUnknown = 3.
        /// </summary>
        [CopyTo("GetProspectMessage.ProspectCreationSuccessCode", true, CopyOption.Exception)] ProspectCreationSuccess,
        [CopyTo("GetProspectMessage.ProspectCreationInProgressCode", true, CopyOption.Exception)] ProspectCreationInProgress,
        [CopyTo("GetProspectMessage.ProspectCreationErrorCode", true, CopyOption.Exception)] ProspectCreationError,
        [CopyTo("GetProspectMessage.ErrorUnknownCode", true, CopyOption.Exception)] ErrorUnknown
    }
}
