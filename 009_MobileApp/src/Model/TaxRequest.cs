/*
 * Request describing a single tax, with the same fields as Tax except the modification fields,
 * plus the logged-in user name and parent user id.
 */
namespace MobileApp.Model
{
    public class TaxRequest
    {
        public int TaxId { get; set; }
        public string TaxName { get; set; }
        public decimal? Percentage { get; set; }
        public bool? IsDefault { get; set; }
        public string LoggedInUserName { get; set; }
        public bool? IsActive { get; set; }
        public bool? IsDeleted { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public bool? IsGatewayTax { get; set; }
        public int ParentUserId { get; set; }
    }
}
