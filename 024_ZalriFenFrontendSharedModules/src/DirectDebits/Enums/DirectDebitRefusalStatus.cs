/*
 * Refusal settings for a direct debit; None is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums
{
    public enum DirectDebitRefusalStatus
    {
        None,
        RefuseNextOnly,
        RefuseAll
    }
}
