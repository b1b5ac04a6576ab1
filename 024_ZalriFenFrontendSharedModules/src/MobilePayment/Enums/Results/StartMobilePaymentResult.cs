/*
 * Lists the outcomes of a start check: Allowed = 1, or one of ten NotAllowed reasons numbered 2 to
 * 11.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results
{
    public enum StartMobilePaymentResult
    {
        /// <summary>
        /// Unknown = 0 is the default, so an unset result never reads as Allowed.
        /// </summary>
        Unknown,
        Allowed,
        NotAllowedRetrieveFeatureDisabled,
        NotAllowedInitiateFeatureDisabled,
        NotAllowedServiceUnavailable,
        NotAllowedUserNotApplicable,
        NotAllowedUserNotFound,
        NotAllowedDigitalPaymentsBlocked,
        NotAllowedNoEligibleCardsAvailable,
        NotAllowedNoEligibleBankAccountsAvailable,
        NotAllowedInstallationStatusInvalid,
        NotAllowedInstallationInvalid
    }
}
