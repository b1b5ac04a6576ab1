/*
 * Statement delivery modes; None is 0, so the default value means None.
 */
namespace ZalriFen.Frontend.Shared.Modules.Statements.Enums
{
    public enum StatementMode
    {
        None,
        Electronic,
        Conventional
    }
}
