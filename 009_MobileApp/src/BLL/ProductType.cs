/*
 * Names a product type within a category, via ProductCatagoryID, and links it to its products.
 */
using System.Collections.Generic;

namespace MobileApp.BLL
{
    public class ProductType
    {
        public long ID { get; set; }
        public long ProductCatagoryID { get; set; }
        public string Name { get; set; }
        public List<Product> Products { get; set; }
        public ProductType()
        {
        }

        /// <summary>
        /// Copies ID, ProductCatagoryID and Name; Products stays null.
        /// </summary>
        public ProductType(ProductType other)
        {
            this.ID = other.ID;
            this.ProductCatagoryID = other.ProductCatagoryID;
            this.Name = other.Name;
        }
    }
}
