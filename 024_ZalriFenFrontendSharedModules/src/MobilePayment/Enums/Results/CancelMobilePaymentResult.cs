/*
 * Lists cancel outcomes; Unknown = 0 is the default of an unset value.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results
{
    public enum CancelMobilePaymentResult
    {
        Unknown,
        Cancelling,
        CancelError
    }
}
