/*
 * Customer row with an integer id, name, contact and billing address fields, and a parallel set of
 * Shipping address fields. It also carries notes, a tax exemption held as a string and a required
 * IsSameAddress flag. Nothing in this class copies billing values into the Shipping fields.
 */
namespace MobileApp.DAL
{
    public partial class GetAllCustomer_Result
    {
        public int customerid { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailId { get; set; }
        public string MobileNumber { get; set; }
        public string Address { get; set; }
        public string CompanyName { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string ShippingAddress { get; set; }
        public string ShippingCity { get; set; }
        public string ShippingCountry { get; set; }
        public string ShippingState { get; set; }
        public string ShippingZipCode { get; set; }
        public string Notes { get; set; }
        public bool IsSameAddress { get; set; }
        public string TaxExemption { get; set; }
    }
}
