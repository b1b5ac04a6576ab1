/*
 * Declares Payconiq enrollment. KYC info and the bank accounts offered for enrollment are fetched
 * first, and enrollment is then signed in two steps.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Payconiq;
using MobileApp.Shared.Models.Startup;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Responses;

namespace MobileApp.Shared.Services;

public interface IPayconiqService
{
    Task<PayconiqKycInfo> GetPayconiqKycInfo();
    Task<ICollection<BankAccountModel>> GetPayconiqEnrollmentBankAccounts();
    Task<ControllerResult<PayconiqEnrollmentSignStartResponse>> PayconiqEnrollmentStartSign(BankAccountModel bankAccount, string installationFileName, byte[] installationFileByteArray);
    /// <summary>
    /// Takes the response of PayconiqEnrollmentStartSign, so that call must succeed first. Intent
    /// data may be null, and the PIN travels with the chosen authentication method.
    /// </summary>
    Task<ControllerResult<PayconiqEnrollmentSignFinishResponse>> PayconiqEnrollmentFinishSign(PayconiqEnrollmentSignStartResponse signStartResponse, PayconiqIntentDataModel? payconiqIntentData, string pin, AuthenticationMethod authenticationMethod);
}
