/*
 * Merchant id and user name for a category query; both are null until set.
 */
namespace MobileApp.Model
{
    public class InventoryCategoryRequest
    {
        public string MerchantId { get; set; }

        public string LoggedInUserName { get; set; }
    }
}
