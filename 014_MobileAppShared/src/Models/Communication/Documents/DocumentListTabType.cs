/*
 * Explicit values keep Info at 0 and Sign at 1 whatever the order.
 */
namespace MobileApp.Shared.Models.Communication.Documents
{
    public enum DocumentListTabType
    {
        Info = 0,
        Sign = 1
    }
}
