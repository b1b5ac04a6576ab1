/*
 * Result of a bill calculation: amount, optional period bounds, a measured flag and itemised
 * lines. The move-in and final-bill responses extend it.
 */
using System;
using System.Collections.Generic;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class BillCalculationResponse
    {
        public decimal Amount { get; set; }

        public DateTime? From { get; set; }

        public DateTime? To { get; set; }

        public bool IsMeasured { get; set; }

        public IEnumerable<BillItem> BillItems { get; set; }
    }
}
