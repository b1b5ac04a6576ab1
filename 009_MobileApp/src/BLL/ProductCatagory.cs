/*
 * Names a product category and links it to its product types and products.
 */
using System.Collections.Generic;

namespace MobileApp.BLL
{
    public class ProductCatagory
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public List<ProductType> ProductTypes { get; set; }
        public List<Product> Products { get; set; }
        public ProductCatagory()
        {
        }

        /// <summary>
        /// Copies ID and Name only; both lists stay null on the copy.
        /// </summary>
        public ProductCatagory(ProductCatagory other)
        {
            this.ID = other.ID;
            this.Name = other.Name;
        }
    }
}
