/*
 * Two transfer target search modes: Name is 0, Account is 1.
 */
namespace MobileApp.Shared.Models.Transfer.To
{
    public enum SearchType
    {
        Name, Account
    }
}
