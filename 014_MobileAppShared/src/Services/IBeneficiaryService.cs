using System.Threading.Tasks;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response;

namespace MobileApp.Shared.Services
{
    /// <summary>
    /// Service to handle beneficiaries
    /// </summary>
    public interface IBeneficiaryService
    {
        /// <summary>
        /// Get available (SEPA) beneficiaries.
        /// </summary>
        Task<GetBeneficiariesResponse> GetSepaBeneficiaries();

        /// <summary>
        /// Get an available beneficiary by IBAN.
        /// </summary>
        /// <param name="iban">IBAN</param>
        Task<BeneficiaryModel> GetBeneficiaryByIban(string iban);

        /// <summary>
        /// Gets a verification of a beneficiary by using the name and account number
        /// </summary>
        Task<BeneficiaryVerificationModel> VerifyBeneficiary(string name, string bankAccountNumber);

        /// <summary>
        /// Validate a beneficiary.
        /// </summary>
        Task<ControllerResult<ValidateBeneficiaryResponse>> ValidateBeneficiary(BeneficiaryModel beneficiary);

        /// <summary>
        /// Create a beneficiary.
        /// </summary>
        /// <param name="beneficiary">Beneficiary</param>
        /// <param name="beneficiaryVerificationId">Beneficiary verification Id (returned by ValidateBeneficiary).</param>
        Task<ControllerResult<CreateBeneficiaryResponse>> CreateBeneficiary(BeneficiaryModel beneficiary, string beneficiaryVerificationId);

        /// <summary>
        /// Modify a beneficiary.
        /// </summary>
        /// <param name="beneficiary">Beneficiary</param>
        /// <param name="beneficiaryVerificationId">Beneficiary verification Id (returned by ValidateBeneficiary).</param>
        Task<ControllerResult<ModifyBeneficiaryResponse>> ModifyBeneficiary(BeneficiaryModel beneficiary, string beneficiaryVerificationId);

        /// <summary>
        /// Delete a beneficiary.
        /// </summary>
        /// <param name="iban">IBAN</param>
        Task<ControllerResult<DeleteBeneficiaryResponse>> DeleteBeneficiary(string iban);
    }
}
