/*
 * Change password outcomes; Success is zero, so an unset result reads as Success.
 */
namespace ZalriFen.Frontend.Shared.Modules.ChangePassword.Enums
{
    public enum ChangePasswordResult
    {
        Success,
        NoSuccessAllowNewAttempt,
        NoSuccessBlockInstallation
    }
}
