/*
 * Lists three mobile payment types, numbered implicitly P2P = 0, P2ME = 1 and P2MEDS = 2.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums
{
    public enum MobilePaymentType
    {
        P2P,
        P2ME,
        P2MEDS
    }
}
