/*
 * Input naming a user and a parent user, with a Discount, an ActualDiscount and a flag for whether
 * to apply it.
 */
namespace MobileApp.Model
{
    public class DiscountOnCashRequest
    {
        public int UserID { get; set; }
        public string LoggedInUserName { get; set; }
        public double Discount { get; set; }
        public bool IsDiscountApply { get; set; }
        public double ActualDiscount { get; set; }
        public int ParentUserId { get; set; }
    }
}
