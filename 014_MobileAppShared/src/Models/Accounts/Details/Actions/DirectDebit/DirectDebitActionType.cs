/*
 * Two direct debit actions, with implicit values in declaration order: Refuse is 0.
 */
namespace MobileApp.Shared.Models.Accounts.Details.Actions.DirectDebit
{
    public enum DirectDebitActionType
    {
        Refuse,
        Reactivate
    }
}
