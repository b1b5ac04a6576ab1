/*
 * Lists outcomes of an itsme user info request, with DescribesCopiedToAttributes naming
 * GetItsMeUserInfoMessage. Six of the thirteen values carry CopyTo, each naming a member of that
 * message.
 */
using QuaroNo.Copier;
using QuaroNo.Copier.Attributes;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums
{
    [DescribesCopiedToAttributes("GetItsMeUserInfoMessage")]
    public enum GetItsMeUserInfoResultCode
    {
        Success,
        ItsmeCancelled,
        ItsmeFailure,
        /// <summary>
        /// These two refusals and UnknownError pass true and CopyOption.Exception, while the three
        /// UserIsAlreadyClient tags below pass only the target name.
        /// </summary>
        [CopyTo("GetItsMeUserInfoMessage.OnboardingRefusedUserIsNotAdult", true, CopyOption.Exception)]
        OnboardingRefusedUserIsNotAdult,
        [CopyTo("GetItsMeUserInfoMessage.OnboardingRefusedUserIsNotBelgian", true, CopyOption.Exception)]
        OnboardingRefusedUserIsNotBelgian,
        OnboardingRefusedUserHasNoBelgianDomicile,
        OnboardingRefusedEidValidityDateInvalid,
        UserIsAlreadyClientCanRegister,
        [CopyTo("GetItsMeUserInfoMessage.UserIsAlreadyClientCannotRegisterCode")] UserIsAlreadyClientCannotRegister,
        [CopyTo("GetItsMeUserInfoMessage.UserIsAlreadyClientReactivationRequiredCode")] UserIsAlreadyClientReactivationRequired,
        [CopyTo("GetItsMeUserInfoMessage.UserIsAlreadyClientRefusedCode")] UserIsAlreadyClientRefused,
        [CopyTo("GetItsMeUserInfoMessage.UnknownErrorCode", true, CopyOption.Exception)]
        UnknownError,
        /// <summary>
        /// Last in order, this value is 12, so any member inserted above it renumbers it.
        /// </summary>
        OnboardingRefusedUserItsmeInfoInvalid

    }
}
