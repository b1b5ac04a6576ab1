/*
 * Five recurring transfer actions, with implicit values in declaration order: Edit is 0.
 */
namespace MobileApp.Shared.Models.Accounts.Details.Actions.RecurringTransfers
{
    public enum RecurringTransferActionType
    {
        Edit, Delete, Pause, Resume, Create
    }
}
