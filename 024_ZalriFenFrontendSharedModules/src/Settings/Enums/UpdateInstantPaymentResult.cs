/*
 * Instant payment update outcomes: Success is 0, NoSuccessAllowNewAttempt is 1 and
 * NoSuccessBlockInstallation is 2.
 */
namespace ZalriFen.Frontend.Shared.Modules.Settings.Enums
{
    public enum UpdateInstantPaymentResult
    {
        Success,
        NoSuccessAllowNewAttempt,
        NoSuccessBlockInstallation
    }
}
