/*
 * Scope of a direct debit change; None is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums
{
    public enum ModifyDirectDebitType
    {
        None,
        FirstIncoming,
        All
    }
}
