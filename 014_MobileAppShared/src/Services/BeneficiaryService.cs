/*
 * Passes the user's payee requests to the beneficiaries controller and shapes the answers. Plain
 * lookups return the raw response, a single model or null, while validate, create, modify and
 * delete are wrapped with CreateControllerResult. A lookup by IBAN loads the whole SEPA list and
 * compares account numbers in unformatted form. Creating or changing a payee sends the hashed id
 * of a verification along with the model.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using DrameLix.Util;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response;

namespace MobileApp.Shared.Services;

/// <summary>
/// The user's beneficiaries (payees) and the verification of a payee's name against the account.
/// </summary>
public class BeneficiaryService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IBeneficiariesController beneficiariesController) : BaseService(platform, logHandler, installationProcessor, securityApi), IBeneficiaryService
{
    public Task<GetBeneficiariesResponse> GetSepaBeneficiaries()
    {
        // Only the SEPA filter is ever requested here. The response is returned as is, so callers
        // must handle null or a failed result code themselves.
        return beneficiariesController.GetBeneficiaries(new GetBeneficiariesRequest { Filter = BeneficiariesFilter.Sepa });
    }

    public async Task<BeneficiaryModel> GetBeneficiaryByIban(string iban)
    {
        var response = await GetSepaBeneficiaries();
        // Both the wanted IBAN and each stored number go through UnformatIBAN, so how either is
        // formatted does not affect the match.
        var wanted = UtilFormatting.UnformatIBAN(iban);

        // A failure or a null response gives null, and so does a success with no matching payee.
        // With several matches, the first in the server's order wins.
        return response?.ResultCode == GeneralResultCode.Success
            ? response.Beneficiaries?.FirstOrDefault(beneficiary => UtilFormatting.UnformatIBAN(beneficiary.BankAccountNumber) == wanted)
            : null;
    }

    public async Task<BeneficiaryVerificationModel> VerifyBeneficiary(string name, string bankAccountNumber)
    {
        var response = await beneficiariesController.VerifyBeneficiary(new VerifyBeneficiaryRequest { Name = name, BankAccountNumber = bankAccountNumber });
        // Any failure collapses to null, so a caller cannot tell a failed call from a missing
        // verification result.
        return response?.ResultCode == GeneralResultCode.Success ? response.BeneficiaryVerificationInfo : null;
    }

    public async Task<ControllerResult<ValidateBeneficiaryResponse>> ValidateBeneficiary(BeneficiaryModel beneficiary)
    {
        var response = await beneficiariesController.ValidateBeneficiary(new ValidateBeneficiaryRequest { Beneficiary = beneficiary });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<CreateBeneficiaryResponse>> CreateBeneficiary(BeneficiaryModel beneficiary, string beneficiaryVerificationId)
    {
        // beneficiaryVerificationId goes out as BeneficiaryVerificationHashedId. Modify sends it
        // the same way.
        var response = await beneficiariesController.CreateBeneficiary(new CreateBeneficiaryRequest { Beneficiary = beneficiary, BeneficiaryVerificationHashedId = beneficiaryVerificationId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ModifyBeneficiaryResponse>> ModifyBeneficiary(BeneficiaryModel beneficiary, string beneficiaryVerificationId)
    {
        var response = await beneficiariesController.ModifyBeneficiary(new ModifyBeneficiaryRequest { Beneficiary = beneficiary, BeneficiaryVerificationHashedId = beneficiaryVerificationId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<DeleteBeneficiaryResponse>> DeleteBeneficiary(string iban)
    {
        // The iban is sent as given, without UnformatIBAN, unlike the lookup by IBAN.
        var response = await beneficiariesController.DeleteBeneficiary(new DeleteBeneficiaryRequest { BankAccountNumber = iban });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }
}
