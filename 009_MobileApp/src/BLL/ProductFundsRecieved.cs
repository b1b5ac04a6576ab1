/*
 * Records an amount of funds tied to a product listing by its ID.
 */
namespace MobileApp.BLL
{
    public class ProductFundsRecieved
    {
        public long ID { get; set; }
        public long ProductListingID { get; set; }
        public decimal Value { get; set; }
        public ProductFundsRecieved()
        {
        }

        /// <summary>
        /// Copies ID, ProductListingID and Value from other.
        /// </summary>
        public ProductFundsRecieved(ProductFundsRecieved other)
        {
            this.ID = other.ID;
            this.ProductListingID = other.ProductListingID;
            this.Value = other.Value;
        }
    }
}
