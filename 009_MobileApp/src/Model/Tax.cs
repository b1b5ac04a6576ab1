/*
 * One tax entry with id, name, optional percentage and several optional flags; the creation and
 * modification dates are text and the user fields are nullable ints.
 */
namespace MobileApp.Model
{
    public class Tax
    {
        public int TaxId { get; set; }
        public string TaxName { get; set; }
        public decimal? Percentage { get; set; }
        public bool? IsDefault { get; set; }
        public bool? IsActive { get; set; }
        public bool? IsDeleted { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
        public bool? IsGatewayTax { get; set; }
    }
}
