/*
 * Returns a card type code, the IsBelviriaGo flag and a maximum amount.
 */
namespace MobileApp.Model
{
    public class TransactionPermissionResponse
    {
        public int CardType { get; set; }
        public bool IsBelviriaGo { get; set; }
        public double MaxAmount { get; set; }
    }
}
