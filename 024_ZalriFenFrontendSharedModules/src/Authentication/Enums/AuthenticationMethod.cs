/*
 * Sign methods, implicitly numbered 0 to 4, sent as AuthenticationMethod in sign start and finish
 * requests.
 */
namespace ZalriFen.Frontend.Shared.Modules.Authentication.Enums
{
    public enum AuthenticationMethod
    {
        Pin,
        Biometric,
        UcrM2,
        Itsme,
        SkipSigning
    }
}
