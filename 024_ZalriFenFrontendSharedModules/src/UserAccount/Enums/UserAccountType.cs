/*
 * Distinguishes Private and Professional user accounts; an unset value defaults to Private.
 */
namespace ZalriFen.Frontend.Shared.Modules.UserAccount.Enums
{
    public enum UserAccountType
    {
        Private,
        Professional
    }
}
