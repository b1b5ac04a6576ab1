/*
 * Itsme outcome carried in ItsmeSignFinishResponseParameters, implicitly numbered 0 to 3.
 */
namespace ZalriFen.Frontend.Shared.Modules.Authentication.Enums
{
    public enum AuthenticationItsmeStatus
    {
        Success,
        Cancelled,
        Timeout,
        Error
    }
}
