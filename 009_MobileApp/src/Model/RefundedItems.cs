/*
 * Describes one item in a refund, with quantities, amounts, tax, discount and nested lists of
 * modifiers, discounts and taxes. The constructor sets each nullable amount to 0 and the two text
 * fields to empty, and each guarded setter maps null back to those same defaults, so the getters
 * for Quantity, Amount, FoodAmount, ItemTaxAmount and Discount never return null. ImagePath and
 * the three lists have no guard and remain null until assigned.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class RefundedItems
    {
        #region Private Members
        private int _ItemId;
        private string _ItemName;
        private int? _Quantity;
        /// <summary>
        /// The money amounts are double while Discount is decimal, so combining them needs an
        /// explicit cast; C# has no implicit conversion between the two.
        /// </summary>
        private double? _Amount;
        private double? _FoodAmount;
        private double? _ItemTaxAmount;
        private bool _IsRefunded;
        private int _RefundQuantity;
        private string _Category;
        private decimal? _Discount;
        #endregion

        /// <summary>
        /// Sets the defaults that the null guards fall back to; ItemId, RefundQuantity and
        /// IsRefunded keep the language defaults of 0 and false.
        /// </summary>
        public RefundedItems()
        {
            _ItemName = string.Empty;
            _Quantity = 0;
            _Amount = 0;
            _FoodAmount = 0;
            _ItemTaxAmount = 0;
            _Category = string.Empty;
            _Discount = 0;
        }
        public int ItemId
        {
            get
            {
                return _ItemId;
            }
            // Both branches store the value unchanged, so any int, including 0 or a negative
            // number, is kept exactly as given.
            set
            {
                if (value == 0)
                {
                    _ItemId = 0;
                }
                else
                {
                    _ItemId = value;
                }
            }
        }
        public string ItemName
        {
            get
            {
                return _ItemName;
            }
            set
            {
                if (value == null)
                {
                    _ItemName = string.Empty;
                }
                else
                {
                    _ItemName = value;
                }
            }
        }
        public int? Quantity
        {
            get
            {
                return _Quantity;
            }
            // A null quantity becomes 0, so assigning Quantity = null and reading it back gives 0
            // and HasValue stays true.
            set
            {
                if (value == null)
                {
                    _Quantity = 0;
                }
                else
                {
                    _Quantity = value;
                }
            }
        }

        public double? Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                if (value == null)
                {
                    _Amount = 0;
                }
                else
                {
                    _Amount = value;
                }
            }
        }

        public double? FoodAmount
        {
            get
            {
                return _FoodAmount;
            }
            set
            {
                if (value == null)
                {
                    _FoodAmount = 0;
                }
                else
                {
                    _FoodAmount = value;
                }
            }
        }

       
        public double? ItemTaxAmount
        {
            get
            {
                return _ItemTaxAmount;
            }
            set
            {
                if (value == null)
                {
                    _ItemTaxAmount = 0;
                }
                else
                {
                    _ItemTaxAmount = value;
                }
            }
        }
        public bool IsRefunded
        {
            get
            {
                return _IsRefunded;
            }
            // Every bool is stored as given; the false branch and the else branch end in the same
            // state.
            set
            {
                if (value == false)
                {
                    _IsRefunded = false;
                }
                else
                {
                    _IsRefunded = value;
                }
            }
        }

        public int RefundQuantity
        {
            get
            {
                return _RefundQuantity;
            }
            set
            {
                if (value == 0)
                {
                    _RefundQuantity = 0;
                }
                else
                {
                    _RefundQuantity = value;
                }
            }
        }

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

        /// <summary>
        /// IsInventoryItem and ImagePath are plain auto-properties, so ImagePath starts as null
        /// rather than as an empty string.
        /// </summary>
        public bool IsInventoryItem { get; set; }

        public string ImagePath { get; set; }

        /// <summary>
        /// Same null-to-zero rule as the double amounts, kept in decimal; a null assignment reads
        /// back as 0m.
        /// </summary>
        public decimal? Discount
        {
            get { return _Discount; }
            set
            {
                if (value == null)
                {
                    _Discount = 0;
                }
                else
                {
                    _Discount = value;
                }
            }
        }

        /// <summary>
        /// These lists are never created here, so code that adds to them must first assign a new
        /// list.
        /// </summary>
        public List<ItemModifier> Modifiers { get; set; }

        public List<ItemDiscount> ItemDiscounts { get; set; }

        public List<ItemTax> ItemTax { get; set; }
    }
}
