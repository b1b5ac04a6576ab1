/*
 * Describes one item within a split of an order: its quantity, amount, tax, discount and OD
 * amounts, what remains after the split or a refund, and its modifiers, discounts and taxes. Most
 * members are plain properties; FoodAmount and Category map null to 0.0 and string.Empty, while
 * IsRefunded and LeftQuantityAfterRefund store whatever they are given. The other nullable
 * amounts, such as Amount and ItemTaxAmount, can still be null, so arithmetic on them needs a null
 * check or default.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class SplitItems
    {
        public int SplitID { get; set; }
        public int ItemID { get; set; }
        public string ItemName { get; set; }
        public int? Quantity { get; set; }
        public double? Amount { get; set; }
        public double? ItemTaxAmount { get; set; }
        public double? Discount { get; set; }
        public double? ItemODAmount { get; set; }
        public int LeftQuantityAfterSplit { get; set; }
        public double LeftAmountAfterSplit { get; set; }
        public double RemainingItemTaxAmount { get; set; }
        public double RemainingItemDiscount { get; set; }
        public double RemainingItemODAmount { get; set; }
        /// <summary>
        /// Starts at 0.0 and a null assignment resets it to 0.0, so FoodAmount never reads back as
        /// null.
        /// </summary>
        double? _FoodAmount = 0.0;
        
        public double? FoodAmount
        {
            get
            {
                return _FoodAmount;
            }
            set
            {
                if (!value.HasValue)
                {
                    _FoodAmount = 0.0;
                }
                else
                {
                    _FoodAmount = value;
                }
            }
        }
        bool _IsRefunded = false;
        
        public bool IsRefunded
        {
            get
            {
                return _IsRefunded;
            }
            set
            {
                // Both branches end with the stored value equal to the input, so true and false
                // each pass through.
                if (!value)
                {
                    _IsRefunded = false;
                }
                else
                {
                    _IsRefunded = value;
                }
            }
        }
        int _LeftQuantityAfterRefund;
        
        public int LeftQuantityAfterRefund
        {
            get
            {
                return _LeftQuantityAfterRefund;
            }
            set
            {
                // Either branch stores the input, so 0 and any other int, including negatives,
                // pass through unchanged.
                if (value == 0)
                {
                    _LeftQuantityAfterRefund = 0;
                }
                else
                {
                    _LeftQuantityAfterRefund = value;
                }
            }
        }
        string _Category = string.Empty;
       
        public string Category
        {
            get
            {
                return _Category;
            }
            set
            {
                if (value == null)
                {
                    _Category = string.Empty;
                }
                else
                {
                    _Category = value;
                }
            }
        }
        public bool IsInventoryItem { get; set; }
        public string ImagePath { get; set; }
        public int QuantityRefunded { get; set; }
        /// <summary>
        /// These three lists stay null until assigned; nothing here creates them.
        /// </summary>
        public List<ItemModifier> Modifiers { get; set; }
        public List<ItemDiscount> ItemDiscounts { get; set; }
        public List<ItemTax> ItemTax { get; set; }
        public double? PaidODAmount { get; set; }
        public double? PaidTaxAmount { get; set; }
    }
}
