/*
 * Describes one invoice line item: quantity, amount, category, inventory link, discount, and its
 * modifier, discount and tax lists. As plain auto-properties with no defaults, nullable values and
 * lists stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class InvoiceItem
    {
        public int ItemId { get; set; }
        public string ItemName { get; set; }
        public Nullable<int> Quantity { get; set; }
        public Nullable<double> Amount { get; set; }
        public string Category { get; set; }
        public bool IsInventoryItem { get; set; }
        public int InventoryID { get; set; }
        /// <summary>
        /// Discount is decimal? while Amount is double?, so combining them needs an explicit
        /// conversion.
        /// </summary>
        public Nullable<decimal> Discount { get; set; }
        public List<ItemModifier> Modifiers { get; set; }
        public List<ItemDiscount> ItemDiscounts { get; set; }
        public List<ItemTax> ItemTax { get; set; }
        public bool IsSplitItemPayment { get; set; }
    }
}
