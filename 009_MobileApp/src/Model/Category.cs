/*
 * Holds one category record. ID is a plain int, while the audit ids, order id and item count are
 * nullable, and both dates are kept as strings.
 */
namespace MobileApp.Model
{
    public class Category
    {
        public int ID { get; set; }
        public string CategoryName { get; set; }
        public bool IsActive { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
        public string ColorCode { get; set; }
        public int? OrderId { get; set; }
        public int? ItemCount { get; set; }
    }
}
