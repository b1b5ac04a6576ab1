/*
 * Biometric update outcomes, with the same three members and values as UpdateInstantPaymentResult.
 */
namespace ZalriFen.Frontend.Shared.Modules.Settings.Enums
{
    public enum UpdateBiometricAuthenticationResult
    {
        Success,
        NoSuccessAllowNewAttempt,
        NoSuccessBlockInstallation
    }
}
