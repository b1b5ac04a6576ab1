/*
 * Result codes for GetItsmeRegistrationCodes: Success is 0, the two refusal reasons are 3 and 4,
 * and UnknownError is last at 5.
 */
namespace ZalriFen.Frontend.Shared.Modules.Registration.Enums
{
    public enum GetItsmeRegistrationCodesResultCode
    {
        Success,
        ItsmeCancelled,
        ItsmeFailure,
        RegistrationRefusedUserIsNotClient,
        RegistrationRefusedClientInvalidStatus,
        UnknownError
    }
}
