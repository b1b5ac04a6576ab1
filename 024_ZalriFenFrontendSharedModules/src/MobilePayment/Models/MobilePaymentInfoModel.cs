/*
 * Data for one mobile payment. PaymentType and PaymentDate are nullable, while PaymentStatus is a
 * plain enum that reads as its zero value when unset.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Models
{
    public class MobilePaymentInfoModel
    {
        public string PaymentHashedId { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
        public string PayeeName { get; set; }
        public DateTime? PaymentDate { get; set; }
        public MobilePaymentType? PaymentType { get; set; }
        public MobilePaymentStatus PaymentStatus { get; set; }
    }
}
