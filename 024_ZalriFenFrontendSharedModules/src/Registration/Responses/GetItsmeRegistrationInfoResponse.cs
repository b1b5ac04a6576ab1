/*
 * Outcome of fetching registration info, coded by GetItsmeRegistrationCodesResultCode, with the
 * user's account number and the installation number including its check digit.
 */
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Registration.Responses
{
    public class GetItsmeRegistrationInfoResponse : ResponseWithMessageBase<GetItsmeRegistrationCodesResultCode>
    {
        public string UserAccountNumber { get; set; }
        public string InstallationNumberWithCheckDigit { get; set; }
    }
}
