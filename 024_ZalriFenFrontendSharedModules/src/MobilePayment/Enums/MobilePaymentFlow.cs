/*
 * Distinguishes two mobile payment flows, Retrieve = 0 and Initiate = 1.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums
{
    public enum MobilePaymentFlow
    {
        Retrieve,
        Initiate
    }
}
