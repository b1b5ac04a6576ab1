/*
 * Inventory item row: an integer ItemId, text name, description, creator, image path and price
 * type, and optional decimal Amount, Cost and Quantity.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class GetAllInventory_Result
    {
        public int ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDesc { get; set; }
        public string CreatedBy { get; set; }
        public string ImagePath { get; set; }
        public string PriceType { get; set; }
        public Nullable<decimal> Amount { get; set; }
        public Nullable<decimal> Cost { get; set; }
        public Nullable<decimal> Quantity { get; set; }
    }
}
