/*
 * Describes an item a user puts up for rent or sale: category, type and condition IDs, pricing
 * fields, photo flags and image references, measurements, and publish and active flags. IsRent
 * derives the rent-or-sale choice from the integer IsRentOrSale field. The copy constructor takes
 * every scalar value across but leaves ProductListings null.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.BLL
{
    public class Product
    {
        /// <summary>
        /// True only when IsRentOrSale is exactly 1; 0, 2 or any other value reads as not rent.
        /// </summary>
        public bool IsRent => IsRentOrSale == 1;
        public long ID { get; set; }
        public string Description { get; set; }
        public long Weight { get; set; }
        public long ProductCatagoryID { get; set; }
        /// <summary>
        /// Nullable, unlike ProductCatagoryID, so a product can carry a category without a type ID.
        /// </summary>
        public long? ProductTypeID { get; set; }
        public long ConditionID { get; set; }
        public decimal Deposit { get; set; }
        public decimal Price { get; set; }
        public decimal ServiceFee { get; set; }
        public bool Front { get; set; }
        public bool Back { get; set; }
        public bool Side { get; set; }
        public long UserID { get; set; }
        public int IsRentOrSale { get; set; }
        public DateTime AddDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public bool IsActive { get; set; }
        public string BustSize { get; set; }
        public string WasteSize { get; set; }
        public decimal ItemValue { get; set; }
        public decimal AdminFee { get; set; }
        public bool Gender { get; set; }
        public bool IsPublished { get; set; }
        public bool IsTestAccount { get; set; }
        public string FrontImg { get; set; }
        public string BackImg { get; set; }
        public string SideImg { get; set; }
        public List<ProductListing> ProductListings { get; set; }

        public Product()
        {
        }

        /// <summary>
        /// Copies 27 properties one by one; a property added above needs its own line here, or
        /// copies keep its default value.
        /// </summary>
        public Product(Product other)
        {
            this.ID = other.ID;
            this.Description = other.Description;
            this.Weight = other.Weight;
            this.ProductCatagoryID = other.ProductCatagoryID;
            this.ProductTypeID = other.ProductTypeID;
            this.ConditionID = other.ConditionID;
            this.Deposit = other.Deposit;
            this.Price = other.Price;
            this.ServiceFee = other.ServiceFee;
            this.Front = other.Front;
            this.Back = other.Back;
            this.Side = other.Side;
            this.UserID = other.UserID;
            this.IsRentOrSale = other.IsRentOrSale;
            this.AddDate = other.AddDate;
            this.UpdateDate = other.UpdateDate;
            this.IsActive = other.IsActive;
            this.BustSize = other.BustSize;
            this.WasteSize = other.WasteSize;
            this.ItemValue = other.ItemValue;
            this.AdminFee = other.AdminFee;
            this.Gender = other.Gender;
            this.IsPublished = other.IsPublished;
            this.IsTestAccount = other.IsTestAccount;
            this.FrontImg = other.FrontImg;
            this.BackImg = other.BackImg;
            this.SideImg = other.SideImg;
        }
    }
}
