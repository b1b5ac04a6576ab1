/*
 * Lists mobile payment statuses, numbered implicitly from Unknown = 0 to PushStatusFinishedError =
 * 19.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums
{
    public enum MobilePaymentStatus
    {
        Unknown,
        /// <summary>
        /// Each operation gets a Requested, InProgress, Success and Error value in that order, so
        /// RetrieveRequested is 1 and CancelError is 12.
        /// </summary>
        RetrieveRequested,
        RetrieveInProgress,
        RetrieveSuccess,
        RetrieveError,
        InitiateRequested,
        InitiateInProgress,
        InitiateSuccess,
        InitiateError,
        CancelRequested,
        CancelInProgress,
        CancelSuccess,
        CancelError,
        SendAuthenticationResultRequested,
        SendAuthenticationResultInProgress,
        SendAuthenticationResultSuccess,
        SendAuthenticationResultError,
        /// <summary>
        /// Push status has no Requested value, only InProgress = 17, FinishedSuccess = 18 and
        /// FinishedError = 19.
        /// </summary>
        PushStatusInProgress,
        PushStatusFinishedSuccess,
        PushStatusFinishedError
    }
}
