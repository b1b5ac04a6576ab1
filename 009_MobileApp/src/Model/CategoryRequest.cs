/*
 * Request body carrying category fields plus the caller's user name, a start time string, a retail
 * flag and a parent user id. CategoryID is an int and reads 0 when not set.
 */
namespace MobileApp.Model
{
    public class CategoryRequest
    {
        public int CategoryID { get; set; }

        public string CategoryName { get; set; }

        public bool IsActive { get; set; }

        public string LoggedInUserName { get; set; }

        public int? CreatedBy { get; set; }

        public string CreatedDate { get; set; }

        public int? ModifiedBy { get; set; }

        public string ModifiedDate { get; set; }

        public string ColorCode { get; set; }

        public int? OrderId { get; set; }

        public string StartDateTime { get; set; }

        public bool IsRetail { get; set; }

        public int ParentUserId { get; set; }
    }
}
