/*
 * Records an invoice for a user, optionally tied to a product listing, with its number,
 * description, paid amount and success flag.
 */
namespace MobileApp.BLL
{
    public class Invoice
    {
        public long ID { get; set; }
        public long UserID { get; set; }
        /// <summary>
        /// May be null; the copy constructor carries null across unchanged.
        /// </summary>
        public long? ProductListingID { get; set; }
        public long InvoiceNumber { get; set; }
        public string Description { get; set; }
        public decimal PaidValue { get; set; }
        public bool IsSuccessfull { get; set; }
        public Invoice()
        {
        }

        /// <summary>
        /// Copies all seven properties from other, which must not be null.
        /// </summary>
        public Invoice(Invoice other)
        {
            this.ID = other.ID;
            this.UserID = other.UserID;
            this.ProductListingID = other.ProductListingID;
            this.InvoiceNumber = other.InvoiceNumber;
            this.Description = other.Description;
            this.PaidValue = other.PaidValue;
            this.IsSuccessfull = other.IsSuccessfull;
        }
    }
}
