/*
 * Merchant summary row: login name, integer UserId, credit merchant id, first and last name,
 * business name and address. Every field except UserId is text.
 */
namespace MobileApp.DAL
{
    public partial class getBelviriaMerchantDetails_Result
    {
        public string UserName { get; set; }
        public int UserId { get; set; }
        public string CreditMerchantID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string BusinessName { get; set; }
        public string Address { get; set; }
    }
}
