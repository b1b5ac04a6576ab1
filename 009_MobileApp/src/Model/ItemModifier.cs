/*
 * Describes one modifier chosen for an item: its ids, name, price, group, quantity and the invoice
 * it belongs to.
 */
using System;

namespace MobileApp.Model
{
    public class ItemModifier
    {
        public Nullable<int> ID { get; set; }
        public Nullable<int> ModifierID { get; set; }
        public string Modifier { get; set; }
        public Nullable<decimal> Price { get; set; }
        public Nullable<int> ModifierGroupID { get; set; }
        /// <summary>
        /// Quantity is a non-nullable int, so an unset modifier quantity reads as 0, while Price
        /// and the ids may be null.
        /// </summary>
        public int Quantity { get; set; }

        public Nullable<int> InvoiceId { get; set; }

        public string ModifierGroupName { get; set; }
    }
}
