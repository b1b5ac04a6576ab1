/*
 * Direct debit kinds; Belgian is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums
{
    public enum DirectDebitType
    {
        Belgian,
        European
    }
}
