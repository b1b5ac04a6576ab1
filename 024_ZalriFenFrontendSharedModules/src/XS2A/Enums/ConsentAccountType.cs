/*
 * Lists the consent account scopes; an unset value defaults to None.
 */
namespace ZalriFen.Frontend.Shared.Modules.XS2A.Enums
{
    public enum ConsentAccountType
    {
        None,
        Accounts,
        Balances,
        Transactions
    }
}
