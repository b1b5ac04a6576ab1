/*
 * Adds a PaymentHashedId to the sign-finish data of SignFinishInfoBase.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Models
{
    public class MobilePaymentSignFinishInfo : SignFinishInfoBase
    {
        public string PaymentHashedId { get; set; }
    }
}
