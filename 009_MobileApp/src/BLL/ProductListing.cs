/*
 * Represents one listing of a product, repeating the product's pricing, size and rent-or-sale
 * fields alongside payment and courier references, a current state ID and an optional POD date.
 * The child lists link invoices, courier history snapshots, received funds and state history
 * entries to the listing. The copy constructor copies the 24 scalar fields and leaves all four
 * lists null.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.BLL
{
    public class ProductListing
    {
        public long ID { get; set; }
        /// <summary>
        /// Nullable here, while Product.UserID is not, so a listing can exist without a user ID.
        /// </summary>
        public long? UserID { get; set; }
        public long ProductID { get; set; }
        public DateTime SaleDate { get; set; }
        public string PaygateReference { get; set; }
        public string CourierQReference { get; set; }
        public string CourierCReference { get; set; }
        public string ServiceJson { get; set; }
        public string ServiceKey { get; set; }
        public string WaybillNumber { get; set; }
        public decimal Deposit { get; set; }
        public decimal Price { get; set; }
        public decimal ServiceFee { get; set; }
        public decimal CourierPrice { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Refers to a State by ID; StateHistory entries also carry a StateID.
        /// </summary>
        public long StateID { get; set; }
        public string BustSize { get; set; }
        public string WasteSize { get; set; }
        public decimal ItemValue { get; set; }
        public decimal AdminFee { get; set; }
        public bool Gender { get; set; }
        /// <summary>
        /// Nullable date; stays null until set, and the copy constructor carries null across.
        /// </summary>
        public DateTime? POD { get; set; }
        /// <summary>
        /// Product.IsRent treats 1 as rent; this class has no such helper, so callers compare the
        /// integer themselves.
        /// </summary>
        public int IsRentOrSale { get; set; }
        public bool IsTestAccount { get; set; }
        public List<Invoice> Invoices { get; set; }
        public List<ProductCourierHistory> ProductCourierHistory { get; set; }
        public List<ProductFundsRecieved> ProductFundsRecieved { get; set; }
        public List<StateHistory> StateHistory { get; set; }

        public ProductListing()
        {
        }

        /// <summary>
        /// Copies field by field; a new scalar property needs its own line here or copies keep its
        /// default.
        /// </summary>
        public ProductListing(ProductListing other)
        {
            this.ID = other.ID;
            this.UserID = other.UserID;
            this.ProductID = other.ProductID;
            this.SaleDate = other.SaleDate;
            this.PaygateReference = other.PaygateReference;
            this.CourierQReference = other.CourierQReference;
            this.CourierCReference = other.CourierCReference;
            this.ServiceJson = other.ServiceJson;
            this.ServiceKey = other.ServiceKey;
            this.WaybillNumber = other.WaybillNumber;
            this.Deposit = other.Deposit;
            this.Price = other.Price;
            this.ServiceFee = other.ServiceFee;
            this.CourierPrice = other.CourierPrice;
            this.IsActive = other.IsActive;
            this.StateID = other.StateID;
            this.BustSize = other.BustSize;
            this.WasteSize = other.WasteSize;
            this.ItemValue = other.ItemValue;
            this.AdminFee = other.AdminFee;
            this.Gender = other.Gender;
            this.POD = other.POD;
            this.IsRentOrSale = other.IsRentOrSale;
            this.IsTestAccount = other.IsTestAccount;
        }
    }
}
