/*
 * Describes one invoice line item as the app uses it in requests and responses, including
 * printing, refund and split-payment state. Name, category, quantity, printed quantity, amount,
 * food amount, item tax and discount use setters that turn null into string.Empty or 0, so those
 * never read as null. The remaining nullable amounts, the lists and ImagePath and Label are plain
 * auto-properties that stay null when unset. Nothing here computes amounts or quantities from each
 * other, so callers keep them consistent.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class Items
    {
        public int ItemId { get; set; }
        /// <summary>
        /// ItemName starts empty and turns null into string.Empty, so display code can use it
        /// without a null check.
        /// </summary>
        private string _ItemName = string.Empty;
        public string ItemName
        {
            get { return _ItemName; }
            set
            {
                if (value == null)
                {
                    _ItemName = string.Empty;
                    return;
                }
                _ItemName = value;
            }
        }
        /// <summary>
        /// Quantity starts at 0 and turns null into 0, so HasValue is always true; for example,
        /// assigning null to Quantity leaves 0.
        /// </summary>
        private Nullable<int> _Quantity = 0;
        public Nullable<int> Quantity
        {
            get { return _Quantity; }
            set
            {
                if (value == null)
                {
                    _Quantity = 0;
                    return;
                }
                _Quantity = value;
            }
        }
        /// <summary>
        /// PrintedItemQuantity follows the same null-to-zero rule and is not compared with Quantity
        /// here.
        /// </summary>
        private Nullable<int> _PrintedItemQuantity = 0;
        public Nullable<int> PrintedItemQuantity
        {
            get { return _PrintedItemQuantity; }
            set
            {
                if (value == null)
                {
                    _PrintedItemQuantity = 0;
                    return;
                }
                _PrintedItemQuantity = value;
            }
        }
        /// <summary>
        /// Amount turns null into 0, so a missing price and a real zero price look the same.
        /// </summary>
        private Nullable<double> _Amount = 0;
        public Nullable<double> Amount
        {
            get { return _Amount; }
            set
            {
                if (value == null)
                {
                    _Amount = 0;
                    return;
                }
                _Amount = value;
            }
        }
        private Nullable<double> _FoodAmount = 0;
        public Nullable<double> FoodAmount
        {
            get { return _FoodAmount; }
            set
            {
                if (value == null)
                {
                    _FoodAmount = 0;
                    return;
                }
                _FoodAmount = value;
            }
        }
        /// <summary>
        /// ItemTaxAmount is not computed from the ItemTax list; it holds only the assigned value,
        /// or 0.
        /// </summary>
        private Nullable<double> _ItemTaxAmount = 0;
        public Nullable<double> ItemTaxAmount
        {
            get { return _ItemTaxAmount; }
            set
            {
                if (value == null)
                {
                    _ItemTaxAmount = 0;
                    return;
                }
                _ItemTaxAmount = value;
            }
        }
        /// <summary>
        /// ItemODAmount is a plain double?, so unlike ItemTaxAmount it can read as null.
        /// </summary>
        public Nullable<double> ItemODAmount { get; set; }
        private bool _IsRefunded;
        /// <summary>
        /// The false branch stores false and any other value stores true, so the property keeps
        /// whatever was assigned.
        /// </summary>
        public bool IsRefunded
        {
            get { return _IsRefunded; }
            set
            {
                if (!value)
                {
                    _IsRefunded = false;
                    return;
                }
                _IsRefunded = value;
            }
        }
        private int _LeftQuantityAfterRefund;
        /// <summary>
        /// The zero branch and the general branch both store the incoming value; the quantity is
        /// not derived from Quantity or checked to be non-negative.
        /// </summary>
        public int LeftQuantityAfterRefund
        {
            get { return _LeftQuantityAfterRefund; }
            set
            {
                if (value == 0)
                {
                    _LeftQuantityAfterRefund = 0;
                    return;
                }
                _LeftQuantityAfterRefund = value;
            }
        }
        private string _Category = string.Empty;
        public string Category
        {
            get { return _Category; }
            set
            {
                if (value == null)
                {
                    _Category = string.Empty;
                    return;
                }
                _Category = value;
            }
        }
        public bool IsInventoryItem { get; set; }
        public int InventoryID { get; set; }
        public string ImagePath { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// Discount is decimal? and turns null into 0, while Amount is double?, so arithmetic
        /// between them needs a conversion.
        /// </summary>
        private Nullable<decimal> _Discount = 0;
        public Nullable<decimal> Discount
        {
            get { return _Discount; }
            set
            {
                if (value == null)
                {
                    _Discount = 0;
                    return;
                }
                _Discount = value;
            }
        }
        public List<ItemModifier> Modifiers { get; set; }
        public List<ItemDiscount> ItemDiscounts { get; set; }
        public List<ItemTax> ItemTax { get; set; }
        /// <summary>
        /// RemainingItemTaxAmount and RemainingItemODAmount are plain nullable values and can read
        /// as null, unlike ItemTaxAmount.
        /// </summary>
        public double? RemainingItemTaxAmount { get; set; }
        public double? RemainingItemODAmount { get; set; }
        /// <summary>
        /// LeftQuantityAfterSplit is a plain int and defaults to 0; it is kept apart from
        /// LeftQuantityAfterRefund.
        /// </summary>
        public int LeftQuantityAfterSplit { get; set; }
        public bool IsSplitItemPayment { get; set; }
        public bool IsDefaultTax { get; set; }
        public bool IsTaxable { get; set; }
        public double? PaidItemODAmount { get; set; }
        public double? PaidItemTaxAmount { get; set; }
    }
}
