/*
 * Reports a customer deletion through IsDeleted and CustomerID, plus names, email, active flag and
 * creator and modifier ids. Dates are kept as strings.
 */
namespace MobileApp.Model
{
    public class DeleteCustomerResponse
    {
        public bool IsDeleted { get; set; }

        public int CustomerID { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool? IsActive { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedDate { get; set; }

        public int? ModifiedBy { get; set; }

        public string ModifiedDate { get; set; }

        public string EmailId { get; set; }
    }
}
