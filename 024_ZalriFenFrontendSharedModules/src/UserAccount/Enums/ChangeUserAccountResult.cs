/*
 * Enumerates the outcomes a user-account change can report; an unset value defaults to Success.
 */
namespace ZalriFen.Frontend.Shared.Modules.UserAccount.Enums
{
    public enum ChangeUserAccountResult
    {
        Success,
        NotChanged,
        ErrorAllowNewAttempt,
        ErrorLogout,
        ErrorBlockInstallation
    }
}
