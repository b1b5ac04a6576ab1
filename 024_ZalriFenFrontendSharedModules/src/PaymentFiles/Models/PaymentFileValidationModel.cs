/*
 * One validation entry for a payment file: sequence number, code, description, validation type,
 * extra information and validation date.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models
{
    public class PaymentFileValidationModel
    {
        public int SequenceNumber { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public PaymentFileValidationType Type { get; set; }
        public string ExtraInformation { get; set; }
        public DateTime ValidationDate { get; set; }
    }
}
