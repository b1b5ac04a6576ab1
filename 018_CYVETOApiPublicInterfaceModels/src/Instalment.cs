/*
 * One instalment: its number, due date, amount, an optional discount expiry, the discount and the
 * amount due.
 */
using System;

namespace CYVETO.Api.PublicInterface.Models
{
    public class Instalment
    {
        public int Number { get; set; }
        public DateTime Due { get; set; }
        public decimal Amount { get; set; }
        public DateTime? DiscountExpiry { get; set; }
        public decimal Discount { get; set; }
        public decimal DueAmount { get; set; }
    }
}
