/*
 * Declares the beneficiary contract: fetching SEPA beneficiaries, validating one beneficiary with
 * a bool result, verifying by name and account number, and settable state such as the selected
 * beneficiary and the last validation response. ExecuteWithBeneficiaryVerificationWarning takes an
 * Action and optional verifications. Callers may omit the verifications, which then passes null.
 */
using MobileApp.Shared.Mvvm;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response;

namespace MobileApp.Shared.Managers;

public interface IBeneficiaryManager
    : IStatementManager
{
    /// <summary>
    /// Get-only, so callers can read this flag through the interface but cannot set it.
    /// </summary>
    bool IsVerificationOfPayeeEnabled { get; }
    bool CanManageBeneficiaries { get; set; }
    string LastVerifiedBeneficiary { get; set; }
    ValidateBeneficiaryResponse ValidateBeneficiaryResponse { get; set; }
    BeneficiaryModel SelectedBeneficiary { get; set; }
    BeneficiaryVerificationModel BeneficiaryVerification { get; set; }
    IInteraction OpenBeneficiaryVerificationWarningInteraction { get; set; }

    Task<List<BeneficiaryModel>> GetSepaBeneficiaries();
    Task<bool> ValidateBeneficiary(BeneficiaryModel beneficiary);
    Task VerifyBeneficiary(string name, string bankAccountNumber);

    void ExecuteWithBeneficiaryVerificationWarning(Action action, IEnumerable<BeneficiaryVerificationModel> verifications = null);
}
