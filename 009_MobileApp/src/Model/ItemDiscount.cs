/*
 * Describes one discount applied to an item, with its price and amount, a custom flag and a
 * selection flag.
 */
using System;

namespace MobileApp.Model
{
   public class ItemDiscount
    {
        public int ID { get; set; }
        /// <summary>
        /// Discount is a string here while Price and Amount are decimal?, so any numeric use of
        /// Discount needs parsing.
        /// </summary>
        public string Discount { get; set; }
        public Nullable<decimal> Price { get; set; }
        public Nullable<decimal> Amount { get; set; }
        public bool DollarOrPercent { get; set; }
        public bool CustomDiscount { get; set; }
        public int DiscountID { get; set; }
        /// <summary>
        /// IsCheck starts as true through the initializer, so a new discount counts as selected
        /// unless set to false.
        /// </summary>
        public bool IsCheck { get; set; } = true;
    }
}
