/*
 * Follow-up actions after biometric verification; None is 0 and so is the default value.
 */
namespace ZalriFen.Frontend.Shared.Modules.Settings.Enums
{
    public enum BiometricAuthenticationVerifyAction
    {
        None,
        SignDisplayRetry,
        LogOutToManyPswAttempts
    }
}
