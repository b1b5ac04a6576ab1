/*
 * Filters an item search by category, optional sub-category, price range, gender and test-account
 * flag, paging with Skip and Take.
 */
namespace MobileApp.BLL
{
    public class SearchItemsInput
    {
        public long CatagoryId { get; set; }
        public long? SubCatagoryId { get; set; }
        public decimal Min { get; set; }
        public decimal Max { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public bool IsTestAccount { get; set; }
        public int Gender { get; set; }
    }
}
