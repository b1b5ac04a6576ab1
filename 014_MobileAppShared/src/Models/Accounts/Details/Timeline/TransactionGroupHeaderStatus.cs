/*
 * Three timeline group header states, valued 0 to 2 in declaration order.
 */
namespace MobileApp.Shared.Models.Accounts.Details.Timeline
{
    public enum TransactionGroupHeaderStatus
    {
        Passed,
        Current,
        Pending,
    }
}
