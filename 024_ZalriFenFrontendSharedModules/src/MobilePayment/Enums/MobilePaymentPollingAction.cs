/*
 * Lists five polling actions, numbered implicitly from RetrievePayment = 0 to GetPushStatusPayment
 * = 4.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums
{
    public enum MobilePaymentPollingAction
    {
        RetrievePayment,
        InitiatePayment,
        CancelPayment,
        SignPayment,
        GetPushStatusPayment
    }
}
