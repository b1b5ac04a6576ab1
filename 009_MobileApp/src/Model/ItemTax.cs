/*
 * Describes one tax attached to an item: its ids, name, state flags, value, percentage and the
 * item and invoice it belongs to.
 */
using System;

namespace MobileApp.Model
{
   public class ItemTax
    {
        public int ID { get; set; }
        public Nullable<int> TaxId { get; set; }
        public string TaxName { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        public bool IsDeleated { get; set; }
        public bool IsGateWayTax { get; set; }
        public string ModifiedDate { get; set; }
        /// <summary>
        /// TaxValue is double? while Percentage is decimal?, so using them together needs a
        /// conversion; neither is derived from the other.
        /// </summary>
        public Nullable<double> TaxValue { get; set; }
        public Nullable<int> ItemId { get; set; }
        public Nullable<int> InvoiceId { get; set; }
        public Nullable<decimal> Percentage { get; set; }
        /// <summary>
        /// IsCheck starts as true, so a new tax entry counts as selected unless it is turned off.
        /// </summary>
        public bool IsCheck { get; set; } = true;
    }
}
