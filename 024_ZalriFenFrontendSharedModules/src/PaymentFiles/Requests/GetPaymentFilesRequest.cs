/*
 * Filter request for payment files. It holds a name string, a date range whose two ends are both
 * nullable, and a list of statuses.
 */
using System;
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests
{
    public class GetPaymentFilesRequest : RequestBase
    {
        public string Name { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public List<PaymentFileStatus> StatusList { get; set; }
    }
}
