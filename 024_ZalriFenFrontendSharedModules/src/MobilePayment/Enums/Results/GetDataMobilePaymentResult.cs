/*
 * Lists data fetch outcomes; Unknown = 0 is what an unassigned value of this type holds.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results
{
    public enum GetDataMobilePaymentResult
    {
        Unknown,
        Success,
        InProgress,
        Cancelled,
        Error
    }
}
